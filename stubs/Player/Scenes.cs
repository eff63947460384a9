// Stand-in for the Unity player: the build settings' scene list, the Resources folders and the blank placeholder art.
using UnityEngine;

public static class Scenes
{
    public static readonly string[] Icons = { "Crown", "Sword", "Coin", "Heart", "Tree", "Skull" };
    public static readonly string[] Styles = { "Paper", "Stone", "Wood" };

    public static void Register()
    {
        UnityHost.AddScene("Boot", BootScene.Build);
        UnityHost.AddScene("LogInScreen", LogInScene.Build);
        UnityHost.AddScene("StartScreen", StartScene.Build);
        UnityHost.AddScene("Editor", EditorScene.Build);
        UnityHost.AddScene("Test_Till", () => PlayScene.Build(false));
        UnityHost.AddScene("Test_Sam", () => PlayScene.Build(true));
        CommonPrefabs.Register();
        EditorPrefabs.Register();
        PlayPrefabs.Register();
        Art();
    }

    static void Art()
    {
        foreach (var n in Icons)
            UnityHost.AddResource("Icons/" + n, Blank(n));
        foreach (var n in Styles)
            UnityHost.AddResource("Styles/" + n, Blank(n));
        // A one-channel clip of 4410 samples at 44100 Hz, so a tenth of a second long, with no
        // sample data set.
        UnityHost.AddResource("Audio/Click", AudioClip.Create("Click", 4410, 1, 44100, false));
    }

    static Sprite Blank(string name)
    {
        var s = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
        s.name = name;
        return s;
    }
}
