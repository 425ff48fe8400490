// Stand-in for the game's time server: it answers this machine's clock (UTC), a moment after it is asked.
using System;
using UnityEngine;

public static class TimeServer
{
    /// <summary>Host-side (tests): how far the server's clock runs ahead of this machine's, to let days pass.</summary>
    public static TimeSpan Ahead;

    public static void RequestTime(Action<DateTime> answer) => Engine.Later(0.5f, () => answer(DateTime.UtcNow + Ahead));
}
