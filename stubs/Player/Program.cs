// The Player: does Unity's part. It lays out the scene (a Main Camera tagged MainCamera and the GameManager object
// with its GameManager component), runs frames at the game's 30 a second until the application quits or the
// seconds given as the first argument have passed (default 5), then prints the active UI objects with their texts.
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

static class Program
{
    static int Main(string[] args)
    {
        float seconds = args.Length > 0 ? float.Parse(args[0], CultureInfo.InvariantCulture) : 5f;
        GameObject camera = new GameObject("Main Camera");
        Host.SetTag(camera, "MainCamera");
        camera.AddComponent<Camera>();
        new GameObject("GameManager").AddComponent<GameManager>();

        for (float t = 0; t < seconds && !Host.QuitRequested; t += 1f / 30)
            Host.Frame(1f / 30);

        foreach (GameObject root in Host.Roots)
            Print(root.transform, 0);
        return Host.Errors.Count == 0 ? 0 : 1;
    }

    static void Print(Transform t, int depth)
    {
        if (!t.gameObject.activeInHierarchy)
            return;
        Text text = t.GetComponent<Text>();
        Console.WriteLine(new string(' ', depth * 2) + t.name + (text != null && text.text != "" ? ": \"" + text.text + "\"" : ""));
        foreach (Transform child in Host.Children(t))
            Print(child, depth + 1);
    }
}
