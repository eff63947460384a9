// Stand-in for the Unity player: scene 3 "Editor" (EditorHandler and its menu, chapter, deck and card views, settings with the side menu, story list).
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using B = Build;

public static class EditorScene
{
    public static void Build()
    {
        B.Obj("Main Camera", null, "MainCamera").AddComponent<Camera>();
        // GameManager finds the editor by this tag; CardView.Close repaints the EditorContainers below it.
        var root = B.Obj("EditorHandler", null, "CardEditor");
        // Only a Canvas is added here, while a canvas made in Unity's editor also gets a
        // CanvasScaler and a GraphicRaycaster.
        root.AddComponent<Canvas>();
        var r = root.transform;
        var h = root.AddComponent<EditorHandler>();
        var editor = root.AddComponent<CGD4EEditor>();
        var settings = root.AddComponent<Settings>();
        var styles = root.AddComponent<EditorStyleManager>();
        h.editor = editor;
        h.settings = settings;
        h.viewHighlightColor = new Color(1f, 0.8f, 0.3f, 1f);
        styles.styleNames = new List<string>(Scenes.Styles);
        styles.currentStyleNameFront = styles.currentStyleNameBack = Scenes.Styles[0];
        settings.styleManager = styles;

        // Header: story and chapter titles.
        var header = B.Obj("Header", r).transform;
        settings.projectNameText = B.Label(header, "ProjectName");
        settings.chapterNameText = B.Label(header, "ChapterName");
        settings.currentCardNameText = B.Label(header, "CardName");

        // Menu: Save and Search get their listeners from EditorHandler.Start.
        var menu = B.Obj("MenuBar", r).transform;
        h.saveButton = Tip(B.Button(menu, "Save", "Save"), "Save the story (Ctrl+S).", "");
        h.searchStoryButton = Tip(B.Button(menu, "Search", "Search"), "Search the stories in the cloud.", "");
        h.basicModeButton = Tip(B.Button(menu, "Mode", "Random", h.SetBasicMode), "Switch between random and story mode.",
            "Random mode draws the cards of one deck at random. Story mode adds chapters and key steps that are played in order.");
        B.Button(menu, "Menu", "Menu", h.LoadMenu);
        Tip(B.Button(menu, "Undo", "Undo", () => editor.Redundo(true)), "Take back the card just added or deleted.", "");
        Tip(B.Button(menu, "Redo", "Redo", () => editor.Redundo(false)), "Do again what Undo took back.", "");
        h.openChapterViewBtn = B.Button(menu, "OpenChapterView", "Chapters", h.OpenChapterView).GetComponent<Image>();
        h.openDeckViewBtn = B.Button(menu, "OpenDeckView", "Deck", h.OpenDeckView).GetComponent<Image>();
        h.openCardViewBtn = B.Button(menu, "OpenCardView", "Card view", h.OpenCardView).GetComponent<Image>();
        Tip(B.Button(menu, "ShowSettings", "Settings", h.ShowSettings), "Story settings, resources, flags and styles.", "");
        h.autoSaveDropdown = B.Dropdown(menu, "AutoSave", "Autosave every 5 minutes", "Autosave every 10 minutes", "Autosave every 30 minutes");

        // Chapter view.
        var chapterView = B.Obj("ChapterView", r);
        h.chapterContainer = chapterView;
        var chapters = B.Obj("Chapters", chapterView.transform).AddComponent<EditorChapterContainer>();
        chapters.container = chapters.transform;
        chapters.addButton = B.Button(chapters.transform, "AddChapter", "Add chapter");
        chapters.itemRange = 20;
        h.chapterCardsContainer = chapters;

        // Deck view: key steps, random cards, end cards.
        var deckView = B.Obj("DeckView", r);
        h.cardContainer = deckView;
        var d = deckView.transform;
        // Shown once a chapter is opened (story mode).
        h.backButton = B.Button(d, "Back", "Back to chapters", h.OpenChapterView).gameObject;
        h.backButton.SetActive(false);
        // The containers destroy every child but their add button, so the headers stay outside.
        B.Label(d, "KeyStepsHeader", "Key steps");
        var keySteps = B.Obj("KeySteps", d).AddComponent<EditorStepContainer>();
        keySteps.container = keySteps.transform;
        keySteps.addButton = Tip(B.Button(keySteps.transform, "AddStep", "Add step"), "Add a key step.", "Key steps are played in order; each holds key cards, of which one is picked.");
        keySteps.cardType = CardType.Key;
        keySteps.itemRange = 10;
        h.keyStepContainer = keySteps;
        h.keyCardsTuttarget = keySteps.GetComponent<RectTransform>();
        B.Label(d, "RandomCardsHeader", "Random cards");
        h.randomCardsContainer = EditorPrefabs.CardContainer(d, "RandomCards", "AddCard", "Add card", CardType.Normal, 100);
        h.randomCardsTuttarget = h.randomCardsContainer.GetComponent<RectTransform>();
        var resizer = h.randomCardsContainer.gameObject.AddComponent<SimpleModeResizer>();
        resizer.width = 1600;
        resizer.heigth = 900;
        B.Label(d, "EndCardsHeader", "End cards");
        h.endCardsContainer = EditorPrefabs.CardContainer(d, "EndCards", "AddEndCard", "Add end card", CardType.End, 20);
        h.endCardsTuttarget = h.endCardsContainer.GetComponent<RectTransform>();

        BuildCardView(r, h);
        BuildSettings(r, h, settings);

        // Story list: local and cloud stories, and New (its listener comes from EditorHandler.Start),
        // which closes it; like a load, New is reached once per visit of the editor.
        var list = B.Obj("StoryList", r);
        var s = list.AddComponent<StorySelection>();
        B.Label(list.transform, "StoryListTitle", "Your stories");
        h.newStoryButton = Tip(B.Button(list.transform, "New", "New"), "Start a new story.", "A new story has one chapter with a START and an END card and starts in random mode.");
        s.buttonContainer = B.Obj("Stories", list.transform).transform;
        s.buttonPrefab = EditorPrefabs.StoryButton;
        s.infoText = B.Label(list.transform, "NoStories", "No saved stories yet.").gameObject;
        s.infoText.SetActive(false);
        B.Button(list.transform, "BackToMenu", "Back to menu", s.GoToMenu);
        h.storySelection = s;
        h.loadStoryButtonPrefab = EditorPrefabs.StoryButton;
        h.loadStoryButtonsContainer = s.buttonContainer;
        h.newStoryButton.onClick.AddListener(() => s.Show(false));

        var loading = B.Obj("Loading", r);
        B.Label(loading.transform, "LoadingText", "Loading...");
        loading.SetActive(false);
        h.loadingScreen = loading;
    }

    static void BuildCardView(Transform r, EditorHandler h)
    {
        var go = B.Obj("CardView", r);
        var v = go.AddComponent<CardView>();
        h.cardView = v;
        v.maxTextLength = 100;
        var w = B.Obj("Window", go.transform).transform;
        v.window = w.gameObject;
        v.cardTypeDropdown = B.Dropdown(w, "CardType");
        v.piktogramImage = B.Image(w, "Piktogram");

        // The condition section holds the card's title and text; its toggle enables the right choice.
        var q = new RequirementView();
        q.titleField = B.Field(w, "CardTitle");
        q.textField = B.Field(w, "CardText");
        q.choices = B.Toggle(w, "Choices", true);
        B.Label(q.choices.transform, "Text", "Two choices");
        v.choicesToggle = q.choices;
        B.Label(w, "ConditionsHeader", "Conditions");
        q.optionsContainer = B.Obj("Conditions", w).gameObject;
        q.addButton = B.Button(w, "AddCondition", "Add condition");
        v.requirement = q;

        v.leftResolution = Side(w, "Left", out v.thisHappensTextLeft);
        v.rightResolution = Side(w, "Right", out v.thisHappensTextRight);

        // CardView's delete handler hides this panel by its name.
        var buttons = B.Obj("OptionButons", go.transform).transform;
        v.buttonPanel = buttons.gameObject;
        v.saveCardButton = B.Button(buttons, "SaveCard", "Save card");
        v.deleteButton = B.Button(buttons, "DeleteCard", "Delete card");
        B.Button(buttons, "CancelCard", "Cancel", v.CloseUnsaved);

        var icons = B.Obj("Icons", w);
        v.iconsView = h.iconsView = Icons(icons);
    }

    static ResolutionView Side(Transform w, string side, out GameObject thisHappens)
    {
        var s = new ResolutionView();
        s.titleField = B.Field(w, side + "Title");
        s.textField = B.Field(w, side + "Text");
        thisHappens = B.Label(w, "ThisHappens" + side, "This happens (" + side.ToLower() + "):").gameObject;
        s.optionsContainer = B.Obj(side + "Effects", w).gameObject;
        s.addButton = B.Button(w, "Add" + side + "Effect", "Add " + side.ToLower() + " effect");
        return s;
    }

    static IconsView Icons(GameObject go)
    {
        var icons = go.AddComponent<IconsView>();
        icons.icons = System.Array.ConvertAll(Scenes.Icons, n => Resources.Load<Sprite>("Icons/" + n));
        icons.iconsContainer = go.transform;
        icons.iconButtonPrefab = EditorPrefabs.IconButton;
        return icons;
    }

    static void BuildSettings(Transform r, EditorHandler h, Settings settings)
    {
        var panel = B.Obj("SettingsPanel", r);
        panel.AddComponent<SettingsPanel>();
        settings.anim = panel.AddComponent<Animator>();
        settings.settingsPanel = panel;
        settings.playModeDebug = (GameObject)Resources.Load("PlayModeDebug");
        settings.ressourceFieldPREFAB = EditorPrefabs.ResourceRow;
        settings.flagFieldPREFAB = EditorPrefabs.FlagRow;
        var p = panel.transform;
        B.Button(p, "Upload", "Upload", settings.UploadStory);
        B.Button(p, "Play", "Play", settings.PlayStory);
        B.Button(p, "CloseSettings", "Close settings", h.ShowSettings);
        // Settings.BuildSideMenu builds one button and one tab per category; GetField finds the tabs by these titles.
        var side = B.Obj("SideMenu", p).AddComponent<EditorSideMenu>();
        side.container = side.transform;
        side.foldoutButtonPrefab = EditorPrefabs.SideMenuButton;
        side.categories = new List<string> { "Settings", "Resources & Flags", "Styles" };
        side.content = new List<GameObject> { EditorPrefabs.SettingsTab, EditorPrefabs.ResourcesTab, EditorPrefabs.StylesTab };
        settings.sideMenu = side;
        panel.SetActive(false);
    }

    static Button Tip(Button b, string message, string more)
    {
        var t = b.gameObject.AddComponent<StaticTooltip>();
        t.orientation = TipOrientation.DownEdge;
        t.message = message;
        t.advancedMessage = more;
        t.spacing = 10;
        t.delay = 0.5f;
        return b;
    }
}
