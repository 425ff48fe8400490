// The start: does the Unity player's part (see Player.cs), reading typed commands one a line until
// `quit` or the end of input.
using System;

public static class Program
{
    public static void Main(string[] args)
    {
        Player.Start();
        string line;
        while ((line = System.Console.ReadLine()) != null)
        {
            if (System.Console.IsInputRedirected) System.Console.WriteLine("> " + line);
            if (!Player.Execute(line)) return;
        }
        Player.Execute("quit");
    }
}
