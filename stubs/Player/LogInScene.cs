// Stand-in for the Unity player: scene 1 "LogInScreen" (its camera and backdrop; the log-in panels live on the persistent GSparks canvas).
using UnityEngine;

public static class LogInScene
{
    public static void Build()
    {
        global::Build.Obj("Main Camera", null, "MainCamera").AddComponent<Camera>();
        var canvas = global::Build.Obj("Canvas");
        canvas.AddComponent<Canvas>();
        global::Build.Image(canvas.transform, "Background");
    }
}
