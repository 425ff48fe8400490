// The Unity player's part: registers the scene builders, loads "Loading" as at launch, and turns
// typed commands into a person's input (click, tap, type, key escape, wait, screen, pause, resume, quit).
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Player
{
    public static void Start()
    {
        Engine.Reset();
        RedeemCodeServer.Start();
        Engine.RegisterScene("Loading", LoadingScene.Build);
        Engine.RegisterScene(LevelManager.mainSceneName ?? "Main", MainScene.Build);
        LevelScene.RegisterAll();
        SceneManager.LoadSceneAsync("Loading");
        Engine.RunFrames(2);
    }

    /// <summary>Runs one typed command; false once the game has quit.</summary>
    public static bool Execute(string line)
    {
        var parts = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length == 0) return true;
        switch (parts[0])
        {
            case "click": Click(parts[1], parts.Length > 2 ? parts[2] : null); Engine.RunFrames(1); break;
            case "tap": Engine.Tap(); Engine.RunFrames(2); break;
            case "type": TypeText(line.Trim().Substring(4).Trim()); Engine.RunFrames(1); break;
            case "key": Engine.PressKey(KeyCode.Escape); Engine.RunFrames(2); break;
            case "wait": Engine.RunSeconds(float.Parse(parts[1], CultureInfo.InvariantCulture)); break;
            case "screen": System.Console.Write(Screen()); break;
            case "pause": Engine.SetApplicationPaused(true); Engine.RunFrames(1); break;
            case "resume": Engine.SetApplicationPaused(false); Engine.RunFrames(1); break;
            case "quit": Engine.QuitApplication(); PlayerPrefs.Save(); return false;
            default: System.Console.WriteLine("commands: click Type.Method [arg] | tap | type TEXT | key escape | wait S | screen | pause | resume | quit"); break;
        }
        return !Engine.QuitRequested;
    }

    /// <summary>What a person types into the input field on screen.</summary>
    static void TypeText(string text)
    {
        var field = UnityEngine.Object.FindObjectOfType<InputField>();
        if (field != null) field.text = text;
    }

    /// <summary>What a Button wired to Type.Method in the scene does: calls it on the active instance.</summary>
    static void Click(string target, string arg)
    {
        int dot = target.LastIndexOf('.');
        var type = typeof(GameManager).Assembly.GetType(target.Substring(0, dot));
        var method = type?.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static)
            .Where(m => m.Name == target.Substring(dot + 1) && m.GetParameters().Length == (arg == null ? 0 : 1)).FirstOrDefault();
        if (method == null) { System.Console.WriteLine("no such handler: " + target); return; }
        var instance = method.IsStatic ? null : UnityEngine.Object.FindObjectOfType(type);
        if (!method.IsStatic && instance == null) { System.Console.WriteLine("not on screen: " + type.Name); return; }
        var args = arg == null ? null : new[] { Convert(arg, method.GetParameters()[0].ParameterType) };
        try { method.Invoke(instance, args); }
        catch (TargetInvocationException ex) { System.Console.WriteLine("Exception: " + ex.InnerException); }
    }

    static object Convert(string arg, Type type) =>
        type.IsEnum ? Enum.Parse(type, arg, true)
        : type == typeof(string) ? arg
        : System.Convert.ChangeType(arg, type, CultureInfo.InvariantCulture);

    /// <summary>The board shown and the text of each active Text and TextMesh: the stand-in for looking.</summary>
    public static string Screen()
    {
        var s = "board: " + (BoardManager.Instance != null ? BoardManager.Instance.currentBoard.ToString() : "none") + "\n";
        foreach (var t in UnityEngine.Object.FindObjectsOfType<Text>().Where(t => t.enabled && t.text.Length > 0))
            s += "  " + t.name + ": " + t.text.Replace("\n", " / ") + "\n";
        foreach (var t in UnityEngine.Object.FindObjectsOfType<TextMesh>().Where(t => t.text.Length > 0))
            s += "  " + t.name + ": " + t.text.Replace("\n", " / ") + "\n";
        return s;
    }
}
