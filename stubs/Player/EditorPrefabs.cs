// Stand-in for the Unity player: the editor's prefabs (Resources/EditorPrefabs/Card, Step, Chapter, Requirement, Resolution, and the prefabs held in the editor's fields).
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class EditorPrefabs
{
    public static GameObject SideMenuButton, SettingsTab, ResourcesTab, StylesTab, ResourceRow, FlagRow, StoryButton, IconButton;

    public static void Register()
    {
        UnityHost.AddResource("EditorPrefabs/Card", UnityHost.Prefab("Card", go =>
        {
            var c = go.AddComponent<RectTransform>().gameObject.AddComponent<EditorCard>();
            // The edit button's caption is the card's title.
            c.editButton = Build.Button(go.transform, "Edit");
            c.cardTitle = Build.Label(c.editButton.transform, "Title");
            c.maintextPreview = Build.Label(go.transform, "Text");
            c.leftResolutionText = Build.Label(go.transform, "Left");
            c.rightResolutionText = Build.Label(go.transform, "Right");
            c.cloneButton = Build.Button(go.transform, "CloneCard", "Clone");
            c.deleteButton = Build.Button(go.transform, "RemoveCard", "Delete");
        }));

        UnityHost.AddResource("EditorPrefabs/Step", UnityHost.Prefab("Step", go =>
        {
            go.AddComponent<RectTransform>();
            var s = go.AddComponent<EditorStep>();
            s.idText = Build.Label(go.transform, "Id", "STEP");
            s.deleteButton = Build.Button(go.transform, "DeleteStep", "Delete step");
            s.editorCardContainer = CardContainer(go.transform, "KeyCards", "AddKeyCard", "Add key card", CardType.Key, 10);
        }));

        UnityHost.AddResource("EditorPrefabs/Chapter", UnityHost.Prefab("Chapter", go =>
        {
            go.AddComponent<RectTransform>();
            go.AddComponent<Image>();
            go.AddComponent<Button>();
            var c = go.AddComponent<EditorChapter>();
            c.title = Build.Field(go.transform, "ChapterTitle");
            c.editButton = Build.Button(go.transform, "Open", "Open");
            c.deleteButton = Build.Button(go.transform, "DeleteChapter", "Delete chapter");
        }));

        UnityHost.AddResource("EditorPrefabs/Requirement", UnityHost.Prefab("Requirement", go =>
        {
            var r = go.AddComponent<RectTransform>().gameObject.AddComponent<RequirementOptionElement>();
            Option(r, Enum.GetNames(typeof(Requirement.RequirementType)));
            var t = r.resourceContainer.transform;
            r.inbetweenFieldContainer = Build.Obj("Between", t);
            r.inbetweenLeft = Build.Field(r.inbetweenFieldContainer.transform, "Min");
            r.inbetweenRight = Build.Field(r.inbetweenFieldContainer.transform, "Max");
            r.inbetweenFieldContainer.SetActive(false);
        }));

        UnityHost.AddResource("EditorPrefabs/Resolution", UnityHost.Prefab("Resolution", go =>
        {
            Option(go.AddComponent<RectTransform>().gameObject.AddComponent<ResolutionOptionElement>(), Enum.GetNames(typeof(OperatorType)));
        }));

        SideMenuButton = UnityHost.Prefab("TabButton", go =>
        {
            go.AddComponent<RectTransform>();
            go.AddComponent<Image>();
            go.AddComponent<Button>();
            Build.Label(go.transform, "Text");
            go.AddComponent<EditorSideMenuButton>();
        });

        SettingsTab = UnityHost.Prefab("SettingsTab", go =>
        {
            var t = Tab<EditorSettingsTab>(go);
            t.storyName = Build.Field(go.transform, "StoryTitle");
            t.description = Build.Field(go.transform, "Description");
            t.credits = Build.Field(go.transform, "Credits");
            t.genre = Build.Dropdown(go.transform, "Category");
            t.isEditable = Build.Toggle(go.transform, "Editable", true);
            Build.Label(t.isEditable.transform, "Text", "Others may edit");
        });

        ResourcesTab = UnityHost.Prefab("ResourcesTab", go =>
        {
            var t = Tab<EditorResourcesTab>(go);
            Build.Label(go.transform, "ResourcesHeader", "Resources: name, public, delete, min, max, start");
            t.resourceContainer = Build.Obj("Resources", go.transform).GetComponent<RectTransform>();
            t.addResourceButton = Build.Button(go.transform, "AddResource", "Add resource");
            Build.Label(go.transform, "FlagsHeader", "Flags: name, public, delete");
            t.flagContainer = Build.Obj("Flags", go.transform).GetComponent<RectTransform>();
            t.addFlagButton = Build.Button(go.transform, "AddFlag", "Add flag");
        });

        StylesTab = UnityHost.Prefab("StylesTab", go =>
        {
            var t = Tab<EditorStylesTab>(go);
            t.cardStyleDropdownFront = Build.Dropdown(go.transform, "FrontStyle", Scenes.Styles);
            t.cardStylePreviewFront = Build.Image(go.transform, "FrontPreview");
            t.cardStylePreviewFront.sprite = EditorStyleManager.GetStyle(Scenes.Styles[0]);
            t.cardStyleDropdownBack = Build.Dropdown(go.transform, "BackStyle", Scenes.Styles);
            t.cardStylePreviewBack = Build.Image(go.transform, "BackPreview");
            t.cardStylePreviewBack.sprite = EditorStyleManager.GetStyle(Scenes.Styles[0]);
            t.textSizeSlider = Build.Slider(go.transform, "TextSize", 10, 60, 30);
            t.textSizeSlider.wholeNumbers = true;
            t.textSizePreview = Build.Label(go.transform, "TextSizePreview", "Sample card text");
            t.textSizePreview.fontSize = 30;
        });

        // A story of the editor's list: pressing the title opens it.
        StoryButton = UnityHost.Prefab("StoryButton", go =>
        {
            var b = go.AddComponent<RectTransform>().gameObject.AddComponent<LoadStoryButton>();
            b.loadButton = Build.Button(go.transform, "Open");
            b.titleText = Build.Label(b.loadButton.transform, "Title");
            b.authorText = Build.Label(go.transform, "Author");
            b.descriptionText = Build.Label(go.transform, "Description");
            b.copyButton = Build.Button(go.transform, "CopyStory", "Copy");
            b.deleteButton = Build.Button(go.transform, "DeleteStory", "Delete");
        });

        // IconsView builds one per pictogram and names it after the icon.
        IconButton = UnityHost.Prefab("IconButton", go =>
        {
            go.AddComponent<RectTransform>();
            go.AddComponent<Image>();
            go.AddComponent<Button>();
        });

        // Settings.NewRessource reads the children by index: 0 name, 1 public, 2 delete, 3 min, 4 max, 5 start.
        ResourceRow = UnityHost.Prefab("ResourceRow", go =>
        {
            var t = go.AddComponent<RectTransform>().transform;
            Build.Field(t, "ResourceName");
            Build.Toggle(t, "Public", true);
            Build.Button(t, "DeleteResource", "Delete");
            Build.Field(t, "Min");
            Build.Field(t, "Max");
            Build.Field(t, "Start");
        });

        // Settings.NewFlag: 0 name, 1 public, 2 delete.
        FlagRow = UnityHost.Prefab("FlagRow", go =>
        {
            var t = go.AddComponent<RectTransform>().transform;
            Build.Field(t, "FlagName");
            Build.Toggle(t, "Public");
            Build.Button(t, "DeleteFlag", "Delete");
        });
    }

    public static EditorCardContainer CardContainer(Transform parent, string name, string addName, string addLabel, CardType type, int range)
    {
        var c = Build.Obj(name, parent).AddComponent<EditorCardContainer>();
        c.container = c.transform;
        c.addButton = Build.Button(c.transform, addName, addLabel);
        c.cardType = type;
        c.itemRange = range;
        return c;
    }

    static T Tab<T>(GameObject go) where T : EditorTabContent
    {
        go.AddComponent<RectTransform>();
        go.AddComponent<Animator>();
        return go.AddComponent<T>();
    }

    // A condition or effect row: source type (Resource, Flag), name, then the resource part (action, value) or the flag part (public).
    static void Option(OptionElement o, string[] actions)
    {
        var t = o.transform;
        o.typeDropdown = Build.Dropdown(t, "Source", Enum.GetNames(typeof(OptionElement.SourceType)));
        o.valueName = Build.Dropdown(t, "Name");
        o.resourceContainer = Build.Obj("ResourcePart", t);
        o.actionDropdown = Build.Dropdown(o.resourceContainer.transform, "Action", actions);
        o.standartFieldContainer = Build.Obj("Single", o.resourceContainer.transform);
        o.resourceValueField = Build.Field(o.standartFieldContainer.transform, "Value");
        o.flagContainer = Build.Obj("FlagPart", t);
        o.flagIsPublicDropdown = Build.Dropdown(o.flagContainer.transform, "Visibility", "Public", "Private");
        o.flagContainer.SetActive(false);
        o.deleteButton = Build.Button(t, "Remove", "Remove");
    }
}
