// Stand-in for the Unity player: scenes 4 "Test_Till" (play) and 5 "Test_Sam" (test play from the editor), the game board with its story list, counters, two cards and exit.
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using B = Build;

public static class PlayScene
{
    public static void Build(bool testSam)
    {
        B.Obj("Main Camera", null, "MainCamera").AddComponent<Camera>();
        var board = B.Obj("GameBoard");
        board.AddComponent<Canvas>();
        var ui = board.AddComponent<UIResolutionHandler>();
        var pmm = board.AddComponent<PlayModeManager>();
        var t = board.transform;

        // The story list: StorySelection fills Stories with one button per story.
        var panel = B.Obj("SaveGamesPanel", t);
        panel.AddComponent<Image>();
        var ss = panel.AddComponent<StorySelection>();
        pmm.storySelection = ss;
        B.Label(panel.transform, "Heading", "Choose a story");
        var sort = B.Obj("Sort", panel.transform).transform;
        SortButton(sort, ss, SaveSort.Author, "Sort by author");
        SortButton(sort, ss, SaveSort.Editable, "Sort by editable");
        SortButton(sort, ss, SaveSort.Played, "Sort by played");
        SortButton(sort, ss, SaveSort.Title, "Sort by title");
        ss.buttonContainer = B.Obj("Stories", panel.transform).transform;
        ss.buttonPrefab = PlayPrefabs.StoryButton;
        ss.infoText = B.Label(panel.transform, "NoStories", "No stories yet").gameObject;
        ss.infoText.SetActive(false);
        var back = B.Button(panel.transform, "Back", "Back to menu");
        var toMenu = back.gameObject.AddComponent<ActionButton>();
        toMenu.buttonType = ActionButton.ButtonType.BackToMenu;
        back.onClick.AddListener(toMenu.DoAction);

        // Card_Manager puts one ResourceTextView per public resource under the first child.
        var resources = B.Obj("ResourcesView", t);
        B.Obj("Counters", resources.transform);

        // The cards fall towards FallPoint (mirrored for a left swipe); it sits outside the
        // container, whose only children are the two cards.
        var fallPoint = B.Obj("FallPoint", t).transform;
        fallPoint.position = new Vector3(1500f, -400f, 0f);
        var cards = B.Obj("CardContainer", t);
        Card(cards.transform, "CardA", fallPoint);
        Card(cards.transform, "CardB", fallPoint);

        var exit = B.Button(t, "Exit", "Exit", pmm.ShowAlert);
        if (testSam)
            exit.gameObject.tag = "PlayModeExit";

        Reference(ui, "SaveGamesPanel", panel);
        Reference(ui, "ResourcesView", resources);
        Reference(ui, "CardContainer", cards);
        Reference(ui, "Exit", exit.gameObject);
    }

    static void SortButton(Transform parent, StorySelection ss, SaveSort by, string label)
    {
        B.Button(parent, "Sort" + by, label, () => ss.SortSaveGames((int)by));
    }

    static void Reference(UIResolutionHandler ui, string name, GameObject go)
    {
        ui.references.Add(new UIReference() { name = name, gameObject = go });
    }

    static void Card(Transform parent, string name, Transform fallPoint)
    {
        var go = B.Obj(name, parent);
        go.AddComponent<Image>();
        var vc = go.AddComponent<VisualCard>();
        var ff = go.AddComponent<FollowFinger>();
        var t = go.transform;
        vc.title = B.Label(t, "Title");
        vc.piktogram = B.Image(t, "Piktogram");
        vc.mainText = B.Label(t, "MainText");
        var left = B.Image(t, "LeftChoice");
        vc.leftResolutionContainer = left.gameObject;
        vc.leftText = B.Label(left.transform, "LeftText");
        var right = B.Image(t, "RightChoice");
        vc.rightResolutionContainer = right.gameObject;
        vc.rightText = B.Label(right.transform, "RightText");

        ff.fallPoint = fallPoint;
        ff.leftImage = left;
        ff.rightImage = right;
        ff.colorLeft = Color.white;
        ff.colorRight = Color.white;

        var trigger = go.AddComponent<EventTrigger>();
        On(trigger, EventTriggerType.Drag, ff.Drag);
        On(trigger, EventTriggerType.EndDrag, ff.OnDragEnd);
        On(trigger, EventTriggerType.PointerUp, ff.PointerUp);
    }

    static void On(EventTrigger trigger, EventTriggerType id, System.Action call)
    {
        var entry = new EventTrigger.Entry() { eventID = id };
        entry.callback.AddListener(d => call());
        trigger.triggers.Add(entry);
    }
}
