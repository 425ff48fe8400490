// Stand-in for the redeem-code server: on 127.0.0.1 it answers GET ?code=X with the profile stored under
// the code in codes.json ({"profile": ...}) the first time and {"error":"DATAPOINT_ALREADY_READ"} after;
// an unknown code gets {"error":"DATAPOINT_ID_INCORRECT"}. Used codes are kept in memory while it runs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading;

public static class RedeemCodeServer
{
    public const string Url = "http://127.0.0.1:47831/redeem/";
    static HttpListener listener;
    static readonly HashSet<string> used = new HashSet<string>();

    /// <summary>Starts serving (once per process); the player and the tests call it.</summary>
    public static void Start()
    {
        if (listener != null) return;
        listener = new HttpListener();
        listener.Prefixes.Add(Url);
        try { listener.Start(); }
        catch (HttpListenerException ex) { System.Console.WriteLine("RedeemCodeServer: " + ex.Message); listener = null; return; }
        new Thread(Serve) { IsBackground = true }.Start();
    }

    static void Serve()
    {
        while (true)
        {
            var context = listener.GetContext();
            var body = Encoding.UTF8.GetBytes(Answer(context.Request.QueryString["code"] ?? ""));
            context.Response.ContentType = "application/json";
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }
    }

    static string Answer(string code)
    {
        using (var codes = JsonDocument.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "RedeemCodeServer", "codes.json"))))
        {
            if (!codes.RootElement.TryGetProperty(code, out var profile)) return "{\"error\":\"DATAPOINT_ID_INCORRECT\"}";
            lock (used)
                if (!used.Add(code)) return "{\"error\":\"DATAPOINT_ALREADY_READ\"}";
            return "{\"profile\":" + profile.GetRawText() + "}";
        }
    }
}
