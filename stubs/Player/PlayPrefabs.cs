// Stand-in for the Unity player: the play prefabs (ResourceTextView, PlayModeDebug under Resources; the story button and debug text row held in fields).
using UnityEngine;
using UnityEngine.UI;

public static class PlayPrefabs
{
    public static GameObject StoryButton;
    public static GameObject DebugText;

    public static void Register()
    {
        StoryButton = UnityHost.Prefab("StoryButton", go =>
        {
            go.AddComponent<RectTransform>();
            var b = go.AddComponent<LoadStoryButton>();
            var t = go.transform;
            b.loadButton = Build.Button(t, "Load", "");
            b.titleText = b.loadButton.transform.GetChild(0).GetComponent<Text>();
            b.authorText = Build.Label(t, "Author");
            b.descriptionText = Build.Label(t, "Description");
            b.copyButton = Build.Button(t, "Copy", "Copy");
            b.deleteButton = Build.Button(t, "Delete", "Delete");
        });

        DebugText = UnityHost.Prefab("DebugText", go =>
        {
            go.AddComponent<RectTransform>();
            go.AddComponent<Text>();
        });

        UnityHost.AddResource("ResourceTextView", UnityHost.Prefab("ResourceTextView", go =>
        {
            go.AddComponent<RectTransform>();
            var c = go.AddComponent<ResourceCounter>();
            c.nameText = Build.Label(go.transform, "Name");
            c.valueText = Build.Label(go.transform, "Value");
        }));

        // Instantiated as a root of its own over the play board; the log panel (the parent of
        // LogRows) is what the Log button shows and hides.
        UnityHost.AddResource("PlayModeDebug", UnityHost.Prefab("PlayModeDebug", go =>
        {
            go.AddComponent<RectTransform>();
            go.AddComponent<Canvas>();
            var d = go.AddComponent<PlayModeDebug>();
            var t = go.transform;
            d.textPrefab = DebugText;
            d.textContainer = Build.Obj("DebugResources", t).transform;
            var log = Build.Obj("DebugLog", t);
            log.AddComponent<Image>();
            d.infoTextContainer = Build.Obj("LogRows", log.transform).transform;
            d.onOff = Build.Button(t, "LogOnOff", "Debug log");
            d.backButton = Build.Button(t, "BackToEditor", "Back to editor");
        }));
    }
}
