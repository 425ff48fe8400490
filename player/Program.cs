// The start: registers the scene builders, loads "Loading" as the Unity player does at launch, then
// runs frames and turns typed commands into a person's input (see README).
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        Engine.RunFrames(1);
    }
}
