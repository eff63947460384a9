// Stand-in for the Unity player: the shared prefabs under Resources (Prefabs/AlertMobile, Prefabs/Tooltip, Prefabs/StaticTooltip, InfoText).
using UnityEngine;
using UnityEngine.UI;

public static class CommonPrefabs
{
    public static GameObject AlertButton;
    public static GameObject SearchResult;

    public static void Register()
    {
        AlertButton = UnityHost.Prefab("AlertButton", go =>
        {
            go.AddComponent<RectTransform>();
            go.AddComponent<Image>();
            go.AddComponent<Button>();
            Build.Label(go.transform, "Text");
        });

        SearchResult = UnityHost.Prefab("SearchResult", go =>
        {
            go.AddComponent<RectTransform>();
            go.AddComponent<Image>();
            go.AddComponent<Button>();
            Build.Label(go.transform, "Text");
        });

        UnityHost.AddResource("Prefabs/AlertMobile", UnityHost.Prefab("AlertMobile", go =>
        {
            go.AddComponent<RectTransform>();
            var a = go.AddComponent<AlertUtility>();
            Build.Image(go.transform, "Spinner");
            var content = Build.Obj("Content", go.transform);
            content.AddComponent<Image>();
            a.panel = content;
            a.message = Build.Label(content.transform, "Message");
            a.buttonsContainer = Build.Obj("Buttons", content.transform).transform;
            a.buttonPrefab = AlertButton;
            a.infoText = Build.Label(go.transform, "InfoText");
            a.infoText.enabled = false;
            Build.Defaults(go);
        }));

        UnityHost.AddResource("Prefabs/Tooltip", UnityHost.Prefab("Tooltip", go =>
        {
            go.AddComponent<RectTransform>();
            go.AddComponent<Image>();
            var w = go.AddComponent<DynamicTooltipWindow>();
            w.title = Build.Label(go.transform, "Title");
            w.text = Build.Label(go.transform, "Text");
            w.button = Build.Button(go.transform, "Button", "");
            w.buttonText = w.button.transform.GetChild(0).GetComponent<Text>();
            Build.Defaults(go);
        }));

        UnityHost.AddResource("Prefabs/StaticTooltip", UnityHost.Prefab("StaticTooltip", go =>
        {
            go.AddComponent<RectTransform>();
            var c = go.AddComponent<StaticTooltipContainer>();
            c.panel = go.AddComponent<Image>();
            c.simpleText = Build.Label(go.transform, "SimpleText");
            c.advancedText = Build.Label(go.transform, "AdvancedText");
            c.expandButton = Build.Button(go.transform, "Expand", "More", c.Expand);
            c.closeButton = Build.Button(go.transform, "Close", "Less", c.Expand);
            Build.Defaults(go);
        }));

        UnityHost.AddResource("InfoText", UnityHost.Prefab("InfoText", go =>
        {
            go.AddComponent<RectTransform>();
            go.AddComponent<Text>();
        }));
    }
}
