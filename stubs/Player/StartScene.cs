// Stand-in for the Unity player: scene 2 "StartScreen" (Play, Editor, Account and Delete account).
using UnityEngine;

public static class StartScene
{
    public static void Build()
    {
        global::Build.Obj("Main Camera", null, "MainCamera").AddComponent<Camera>();
        var canvas = global::Build.Obj("Canvas");
        canvas.AddComponent<Canvas>();
        var t = canvas.transform;
        // GameManager and GSparks live in Boot and are kept across loads, so the buttons reach them through Instance.
        var play = global::Build.Button(t, "Play", "Play");
        var goToPlay = play.gameObject.AddComponent<ActionButton>();
        goToPlay.buttonType = ActionButton.ButtonType.GoToPlay;
        play.onClick.AddListener(() => GameManager.Instance.SetStatePlay());
        play.onClick.AddListener(goToPlay.DoAction);
        var editor = global::Build.Button(t, "Editor", "Editor");
        var goToEditor = editor.gameObject.AddComponent<ActionButton>();
        goToEditor.buttonType = ActionButton.ButtonType.GoToEditor;
        editor.onClick.AddListener(() => GameManager.Instance.SetStateEdit());
        editor.onClick.AddListener(goToEditor.DoAction);
        global::Build.Button(t, "Account", "Account", () => GSparks.Instance.OpenChangeAccountInfos(true));
        global::Build.Button(t, "DeleteAccount", "Delete account", () => GameManager.Instance.GSparkDeletePlayer());
    }
}
