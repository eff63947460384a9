/*
 * Drives the editor by console command lines to check what a person can do in it. Do runs each
 * line through player.Run and joins the outputs with newlines, so a test can assert on everything
 * printed at once. NewStory and SetUp build the starting state, and the Story and Chapter
 * properties read the live model from EditorHandler.Instance, so assertions check the data as well
 * as the printed UI. The tests cover the new-story layout, mode switching, chapters, steps, the
 * card view with its conditions and effects, cloning and deleting, settings checks and autofix,
 * styles reaching play, and the side-menu tabs.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Editor jobs, run through the console as a person does.
public class EditorTests : GameTest
{
    // Runs console lines one after another; answers all they printed.
    string Do(params string[] lines)
    {
        // Concat enumerates in order, so the lines run one after another; ending each output with
        // a newline keeps per-line EndsWith checks working.
        return string.Concat(lines.Select(l => player.Run(l) + "\n"));
    }

    // A new player who opens the editor and starts a new story.
    void NewStory()
    {
        SignUpAndLogIn();
        Do("click Editor", "click New");
    }

    // Settings with a title, the resource Gold (0 to 100, start 50) and the flag Key; the panel closes.
    void SetUp()
    {
        NewStory();
        Do("click ShowSettings", "type StoryTitle Tale", "click AddResource", "type ResourceName Gold",
            "type Max 100", "type Start 50", "click AddFlag", "type FlagName Key", "click CloseSettings");
    }

    /// <summary>
    /// Read again on every use, so after a load or a return from play it gives the story now in the
    /// editor.
    /// </summary>
    static Story Story { get { return EditorHandler.Instance.GetStory(); } }
    static Chapter Chapter { get { return Story.GetCurrentChapter(); } }

    [Fact]
    public void NewStoryHasOneChapterWithStartAndEndCardsInRandomMode()
    {
        NewStory();
        var shown = player.Show();
        // New stands on the story list, which it closes, so it builds the views once per visit.
        Assert.DoesNotContain("[button] \"New\"", shown);
        Assert.Contains("MenuBar/Mode [button] \"Random\"", shown);
        Assert.Contains("[button] \"START\"", shown);
        Assert.Contains("[button] \"END\"", shown);
        Assert.True(Story.basicMode);
        var chapter = Assert.Single(Story.chapters);
        // Each key step holds exactly one card, START in the first and END in the last.
        Assert.Equal(new[] { "START", "END" }, chapter.keySteps.Select(s => Assert.Single(s).title));
        Assert.Empty(chapter.normalDeck.cards);
    }

    [Fact]
    public void ModeSwitchAsksAndRandomModeKeepsOnlyStartAndEndSteps()
    {
        NewStory();
        // The flag is made public before the switch so the check below covers public flags too.
        Do("click ShowSettings", "type StoryTitle Tale", "click AddFlag", "toggle FlagRow(Clone)/Public", "click CloseSettings");
        Assert.Contains("\"Switch to story mode?\"", Do("click Mode", "show"));
        // "No" keeps random mode.
        Do("click No");
        Assert.True(Story.basicMode);
        Do("click Mode", "click Yes", "click AddStep", "click AddStep");
        // A switch drops the flags, public ones too.
        Assert.Empty(EditorHandler.Instance.settings.publicFlags);
        Assert.Contains("Mode [button] \"Story\"", player.Show());
        // START, the two added steps and END make four key steps.
        Assert.Equal(4, Chapter.keySteps.Count);
        Assert.Contains("\"Are you sure to switch to the random mode? Your steps will be deleted.\"", Do("click Mode", "show"));
        var shown = Do("click Yes", "show");
        Assert.Contains("Mode [button] \"Random\"", shown);
        Assert.DoesNotContain("STEP", shown);
        Assert.DoesNotContain("AddStep", shown);
        // Going back to random mode keeps only the START and END steps.
        Assert.Equal(new[] { "START", "END" }, Chapter.keySteps.Select(s => Assert.Single(s).title));
    }

    [Fact]
    public void ChaptersAreAddedRenamedOpenedAndDeleted()
    {
        NewStory();
        Do("click Mode", "click Yes", "click OpenChapterView", "click AddChapter");
        Assert.Equal(2, Story.chapters.Count);
        // Each chapter row has its own delete button, two rows here.
        Assert.Equal(2, Do("show").Split('\n').Count(l => l.EndsWith("/DeleteChapter [button] \"Delete chapter\"")));
        var first = Story.chapters[0];
        // The typed title goes to the first chapter's row, and Open makes that chapter the current
        // one.
        var shown = Do("type ChapterTitle Cave", "click Open", "show");
        Assert.Contains("Header/ChapterName \"Cave\"", shown);
        Assert.Contains("DeckView/KeySteps/AddStep [button]", shown);
        Assert.Equal("Cave", first.title);
        Assert.Same(first, Chapter);
        Assert.Contains("\"Delete chapter?\"", Do("click OpenChapterView", "click DeleteChapter", "show"));
        Do("click Delete");
        // Confirming removes that very chapter, leaving one row.
        Assert.DoesNotContain(first, Story.chapters);
        Assert.Single(Story.chapters);
        Assert.Single(Do("show").Split('\n'), l => l.EndsWith("/DeleteChapter [button] \"Delete chapter\""));
    }

    [Fact]
    public void DeletingAStepAsksRemovesItAndRenumbersTheRest()
    {
        NewStory();
        // Three added steps give five key steps; each new one holds a "Default" card.
        Do("click Mode", "click Yes", "click AddStep", "click AddStep", "click AddStep");
        Assert.Contains("\"STEP 3\"", player.Show());
        Assert.Equal("Default", Assert.Single(Chapter.keySteps[1]).title);
        var second = Chapter.keySteps[2];
        // The first DeleteStep button belongs to step 1, so that step goes and the old step 2
        // takes its place and label.
        Assert.Contains("\"Delete Step?\"", Do("click DeleteStep", "show"));
        var shown = Do("click Delete", "show");
        Assert.Contains("\"STEP 1\"", shown);
        Assert.Contains("\"STEP 2\"", shown);
        Assert.DoesNotContain("\"STEP 3\"", shown);
        Assert.Equal(4, Chapter.keySteps.Count);
        Assert.Same(second, Chapter.keySteps[1]);

        // A series step without a default card gets one in its own list, not in a key step.
        var series = new List<Card>();
        Story.seriesSteps.Add(series);
        // Called directly for a series list with container index 0; the default card goes into
        // that list and START stays alone.
        EditorHandler.Instance.editor.CreateStep(series, EditorHandler.Instance.keyStepContainer, 0, CardType.Series);
        Assert.True(Assert.Single(series).isDefaultCard);
        Assert.Equal("START", Assert.Single(Chapter.keySteps[0]).title);
    }

    [Fact]
    public void CardEditedInTheCardViewIsSavedWithItsConditionsAndEffects()
    {
        SetUp();
        Do("click AddCard", "click RandomCards/Card(Clone)/Edit",
            "type CardTitle Merchant", "type CardText \"A merchant offers a key.\"", "toggle Choices",
            "type LeftTitle Buy", "type LeftText \"You buy it.\"", "type RightTitle Leave", "type RightText \"You leave.\"",
            "click Icons/Sword", "choose CardType 1",
            // A flag condition, then one of each requirement type; earlier rows hide or fill the fields a later row would share.
            "click AddCondition", "choose Source 1",
            "click AddCondition", "choose MATCH 3", "type Min 10", "type Max 90",
            "click AddCondition", "choose MATCH 1", "type Value 20",
            "click AddCondition", "choose MATCH 2", "type \"\" 80",
            "click AddCondition", "type \"\" 50",
            "click AddLeftEffect", "choose LeftEffects/Resolution(Clone)/ResourcePart/Action 1", "type LeftEffects/Resolution(Clone)/ResourcePart/Single/Value 5",
            "click AddRightEffect", "choose RightEffects/Resolution(Clone)/Source 1", "choose RightEffects/Resolution(Clone)/FlagPart/Visibility 1",
            "click SaveCard");
        var shown = player.Show();
        Assert.Contains("RandomCards/Card(Clone)/Edit [button] \"Merchant\"", shown);
        Assert.Contains("RandomCards/Card(Clone)/Text \"A merchant offers a key.\"", shown);
        Assert.Contains("RandomCards/Card(Clone)/Left \"Buy\"", shown);
        Assert.Contains("RandomCards/Card(Clone)/Right \"Leave\"", shown);
        Assert.DoesNotContain("CardView/Window", shown);

        var card = Assert.Single(Chapter.normalDeck.cards);
        // Card type choice 1 is saved as CardType.Key.
        Assert.Equal(("Merchant", "A merchant offers a key.", true, "Sword", CardType.Key), (card.title, card.Text, card.enableChoices, card.piktogram, card.type));
        Assert.Equal(("Buy", "You buy it.", "Leave", "You leave."), (card.leftResolution.title, card.leftResolution.text, card.rightResolution.title, card.rightResolution.text));
        var flag = Assert.Single(card.requiredFlags);
        Assert.Equal(("Key", true), (flag.name, flag.isPublic));
        Assert.Equal(new[] { "BRACKET 10-90", "MINIMUM 20", "MAXIMUM 80", "MATCH 50" },
            card.resourceRequirements.Select(r => r.name == "Gold" ? r.type + (r.type == Requirement.RequirementType.BRACKET ? " " + r.MinValue + "-" + r.MaxValue : " " + r.Value) : "?"));
        var effect = Assert.Single(card.leftResolution.resourceChange);
        // Action choice 1 saves the effect as Minus with the value 5.
        Assert.Equal(("Gold", 5f, OperatorType.Minus), (effect.name, effect.Value, effect.operatorType));
        Assert.Empty(card.leftResolution.flagChange);
        var raised = Assert.Single(card.rightResolution.flagChange);
        // Visibility choice 1 saves the flag change as not public.
        Assert.Equal(("Key", false), (raised.name, raised.isPublic));

        // Opened again, the card view shows what was saved.
        shown = Do("click RandomCards/Card(Clone)/Edit", "show");
        Assert.Contains("CardView/Window/CardTitle [field] \"Merchant\"", shown);
        Assert.Contains("Conditions/Requirement(Clone)/ResourcePart/Between/Min [field] \"10\"", shown);
        Assert.Contains("LeftEffects/Resolution(Clone)/ResourcePart/Action [dropdown] 1 \"Minus\"", shown);

        // A fresh row set to its first source, resources, lists them.
        var row = ((GameObject)Object.Instantiate(Resources.Load("EditorPrefabs/Resolution"))).GetComponent<ResolutionOptionElement>();
        // Initialise must run before the source is set; the name then falls to the first resource,
        // Gold.
        row.Initialise();
        row.SetSourceType(OptionElement.SourceType.Resource);
        Assert.Equal("Gold", row.GetName());
    }

    [Fact]
    public void CardViewWarnsOfLongTextMissingResolutionAndEndCardsWithoutConditions()
    {
        SetUp();
        Do("click AddCard", "click RandomCards/Card(Clone)/Edit");
        var text = new string('a', 100);
        // 103 characters are typed, but the field keeps only the first 100 and warns.
        var shown = Do("type CardText " + text + "xyz", "show");
        Assert.Contains("\"Text too long! 100 characters maximum\"", shown);
        Assert.Contains("CardView/Window/CardText [field] \"" + text + "\"", shown);
        // Alerts are dismissed until none is left, however many the long text raised.
        while (player.Show().Contains("[button] \"Okay\""))
            Do("click Okay");

        Assert.Contains("\"Please insert at least one resolution!\"", Do("click SaveCard", "show"));
        Do("click Okay.");
        // Text typed in the card view reaches the card only on a save that succeeds, so the
        // refused save leaves it empty.
        Assert.Equal("", Assert.Single(Chapter.normalDeck.cards).Text);
        // Left text counts as a resolution, so this save goes through with the 100-character text.
        Do("type LeftText Onwards", "click SaveCard");
        Assert.Equal(text, Chapter.normalDeck.cards[0].Text);

        Do("click AddEndCard", "click EndCards/Card(Clone)/Edit", "type CardTitle Doom");
        Assert.Contains("\"End Cards without conditions will ALWAYS be picked immediately!\\nYou should probably add conditions.\"", Do("click SaveCard", "show"));
        Do("click Cancel");
        // Cancel on the warning leaves the end card unsaved, with its title still empty.
        Assert.Equal("", Assert.Single(Story.endCards).title);
        // Okay on the warning saves anyway, with the end type kept.
        Do("click SaveCard", "click Okay");
        Assert.Equal("Doom", Story.endCards[0].title);
        Assert.Equal(CardType.End, Story.endCards[0].type);
        Assert.Contains("EndCards/Card(Clone)/Edit [button] \"Doom\"", player.Show());

        // With a condition the end card saves at once.
        Do("click EndCards/Card(Clone)/Edit", "click AddCondition", "type Value 3", "click SaveCard");
        Assert.Equal(3f, Assert.Single(Story.endCards[0].resourceRequirements).Value);
        Assert.DoesNotContain("CardView/Window", player.Show());

        // The second of two resources picked, then the source turned to the one flag.
        Do("click ShowSettings", "click AddResource", "click CloseSettings", "click RandomCards/Card(Clone)/Edit",
            "click AddCondition", "choose Name 1", "choose Source 1", "click SaveCard");
        Assert.Equal("Key", Assert.Single(Chapter.normalDeck.cards[0].requiredFlags).name);
    }

    [Fact]
    public void CloneCopiesTheEffectsAndDeleteAsksButRefusesDefaultCards()
    {
        SetUp();
        Do("click AddCard", "click RandomCards/Card(Clone)/Edit", "type CardTitle Well", "type LeftTitle Drink",
            "click AddLeftEffect", "type Value 4", "click AddRightEffect", "choose RightEffects/Resolution(Clone)/Source 1",
            "click Icons/Coin", "click AddCondition", "choose MATCH 3", "type Min 5", "type Max 60", "click SaveCard", "click CloneCard");
        var shown = player.Show();
        Assert.Equal(2, shown.Split('\n').Count(l => l.EndsWith("RandomCards/Card(Clone)/Edit [button] \"Well\"")));
        Assert.Equal(2, Chapter.normalDeck.cards.Count);
        Card a = Chapter.normalDeck.cards[0], b = Chapter.normalDeck.cards[1];
        Assert.NotSame(a, b);
        Assert.Equal(("Well", "Drink"), (b.title, b.leftResolution.title));
        // The effect lists and their entries are new objects, so changing the clone's value leaves
        // the original at 4.
        Assert.NotSame(a.leftResolution.resourceChange, b.leftResolution.resourceChange);
        Assert.NotSame(a.leftResolution.resourceChange[0], b.leftResolution.resourceChange[0]);
        Assert.Equal(("Gold", 4f), (b.leftResolution.resourceChange[0].name, b.leftResolution.resourceChange[0].Value));
        Assert.NotSame(a.rightResolution.flagChange[0], b.rightResolution.flagChange[0]);
        Assert.Equal("Key", b.rightResolution.flagChange[0].name);
        var bounds = Assert.Single(b.resourceRequirements);
        Assert.Equal((Requirement.RequirementType.BRACKET, 5f, 60f, "Coin"), (bounds.type, bounds.MinValue, bounds.MaxValue, b.piktogram));
        b.leftResolution.resourceChange[0].Value = 9;
        Assert.Equal(4f, a.leftResolution.resourceChange[0].Value);
        // The copy kept for Undo has lists of its own, and a one-choice card's two sides stay apart.
        var copy = EditorHandler.Instance.editor.CloneCardInstance(a);
        copy.leftResolution.resourceChange.Clear();
        copy.rightResolution.title = "Leave";
        Assert.Single(a.leftResolution.resourceChange);
        Assert.Equal("Drink", copy.leftResolution.title);

        // The first RemoveCard belongs to the original card, so after the confirmed delete only
        // the clone remains.
        Assert.Contains("\"Delete this card?\"", Do("click RemoveCard", "show"));
        Do("click Cancel");
        Assert.Equal(2, Chapter.normalDeck.cards.Count);
        Do("click RemoveCard", "click Delete");
        Assert.Same(b, Assert.Single(Chapter.normalDeck.cards));
        Assert.Single(player.Show().Split('\n'), l => l.EndsWith("RandomCards/Card(Clone)/Edit [button] \"Well\""));

        // A key step's default card stays; a key card added beside it can go.
        Do("click Mode", "click Yes", "click AddStep", "click AddKeyCard");
        // The step holds its default card and the added key card.
        Assert.Equal(2, Chapter.keySteps[1].Count);
        // The first key card tile is the default card, which cannot be deleted.
        Assert.Contains("\"You can't delete a default card.\"", Do("click KeyCards/Card(Clone)/RemoveCard", "show"));
        Do("click Okay");
        Assert.Equal(2, Chapter.keySteps[1].Count);
        // The added key card still reads "No Title"; deleting it from the card view leaves only
        // the default.
        Assert.Contains("\"Delete this card?\"", Do("click \"No Title\"", "click DeleteCard", "show"));
        Do("click Delete");
        Assert.Equal("Default", Assert.Single(Chapter.keySteps[1]).title);

        // A series step's card is cloned into and removed from its step.
        var bridge = EditorHandler.Instance.editor.CreateCardInstance(CardType.Series, "Bridge", "", "", "");
        Story.seriesSteps.Add(new List<Card> { bridge });
        var tile = EditorHandler.Instance.editor.CreateCard(bridge, EditorHandler.Instance.randomCardsContainer);
        // Cloning then removing the original tile of a series card leaves only the copy in its
        // series step.
        tile.Clone();
        tile.Remove();
        Assert.NotSame(bridge, Assert.Single(Story.seriesSteps[0]));
    }

    [Fact]
    public void SettingsReachTheStoryAndTheTitleIsNeeded()
    {
        NewStory();
        Do("click ShowSettings", "type Description Desc");
        // Closing without a title is refused and the panel stays open.
        Assert.Contains("\"Please insert a game name!\"", Do("click CloseSettings", "show"));
        Assert.Contains("SettingsPanel/CloseSettings", Do("click Okay.", "show"));
        Do("type StoryTitle \"A/B\"", "type Credits Me", "choose Category 2", "toggle Editable", "click CloseSettings");
        // The slash in the title becomes an underscore, category choice 2 is Mystery, and the
        // toggle turns editable off.
        Assert.Equal(("A_B", "Desc", "Me", "Mystery", false), (Story.title, Story.description, Story.credits, Story.category, Story.editable));
        var shown = player.Show();
        Assert.Contains("Header/ProjectName \"A_B\"", shown);
        Assert.DoesNotContain("SettingsPanel", shown);
    }

    [Fact]
    public void ResourcesAreCheckedFixedAndDeletedAndFlagsToggled()
    {
        NewStory();
        Do("click ShowSettings", "type StoryTitle Tale", "click AddResource", "click AddResource", "click AddResource", "click AddResource");
        // A fifth public resource is refused.
        Assert.Contains("\"You can only add four resources.\"", Do("click AddResource", "show"));
        Do("click Okay");
        var settings = EditorHandler.Instance.settings;
        Assert.Equal(4, settings.resources.Count);
        // A private resource does not count towards the four.
        Do("toggle Public", "click AddResource");
        Assert.Equal(5, settings.resources.Count);
        Assert.Equal(4, settings.publicRessources.Count);
        Assert.False(settings.resources[0].isPublic());

        Assert.Contains("\"Delete Resource?\"", Do("click DeleteResource", "show"));
        // Each DeleteResource asks, and each confirm removes one; four deletes leave a single
        // resource.
        Do("click \"Delete resource?\"", "click DeleteResource", "click \"Delete resource?\"", "click DeleteResource", "click \"Delete resource?\"", "click DeleteResource", "click \"Delete resource?\"");
        var gold = Assert.Single(settings.resources);
        Do("type ResourceName Gold", "type Min 10", "type Max 5", "type Start 7");
        // Min 10 above Max 5 is caught on closing.
        Assert.Contains("\"Minimum should be less than maximum value\"", Do("click CloseSettings", "show"));
        // Autofix turns 10 to 5 into -5 to 5, after which start 7 lies outside and is reported.
        var shown = Do("click Autofix", "click ShowSettings", "show");
        Assert.Contains("ResourceRow(Clone)/Min [field] \"-5\"", shown);
        Assert.Contains("ResourceRow(Clone)/Max [field] \"5\"", shown);
        Assert.Contains("\"Start value must be between maximum and minimum!\"", shown);
        // The second fix puts the start at -4, inside the new range.
        Assert.Contains("ResourceRow(Clone)/Start [field] \"-4\"", Do("click \"Auto fix\"", "show"));
        Do("click CloseSettings");
        Assert.Equal(("Gold", -5f, 5f, -4f), (gold.resource.name, gold.resource.MinValue, gold.resource.MaxValue, gold.resource.Value));
        Assert.DoesNotContain("Start value", player.Show());

        Do("click ShowSettings", "click AddFlag", "type FlagName Key", "toggle FlagRow(Clone)/Public");
        Assert.True(Assert.Single(settings.flags).isPublic());
        Assert.Contains("\"Delete Flag?\"", Do("click DeleteFlag", "show"));
        Do("click Delete");
        Assert.Empty(settings.flags);
        Assert.DoesNotContain("FlagRow", player.Show());
        Do("click AddFlag", "type FlagName Gate", "click CloseSettings");
        // GetFlags gives the flag names.
        Assert.Equal(new[] { "Gate" }, settings.GetFlags());
        Do("click Save");
        var file = File.ReadAllText(Path.Combine(dataPath, "Tale.txt"));
        // The save writes the flag and the fixed resource as JSON.
        Assert.Contains("\"flags\":[{\"name\":\"Gate\",\"isPublic\":false", file);
        Assert.Contains("\"resources\":[{\"name\":\"Gold\",\"value\":-4,\"maxValue\":5,\"minValue\":-5,\"isPublic\":true}]", file);
    }

    [Fact]
    public void StylesChangeTheirPreviewsAndTheTextSizeReachesPlay()
    {
        SetUp();
        // Text size 44, front style 2 and back style 1, shown at once in the previews as Wood and
        // Stone.
        Do("click ShowSettings", "choose TextSize 44", "choose FrontStyle 2", "choose BackStyle 1");
        var tab = Object.FindObjectOfType<EditorStylesTab>();
        Assert.Equal(44, tab.textSizePreview.fontSize);
        Assert.Equal("Wood", tab.cardStylePreviewFront.sprite.name);
        Assert.Equal("Stone", tab.cardStylePreviewBack.sprite.name);
        Assert.Equal(("Wood", "Stone"), (EditorHandler.Instance.settings.GetCardStyleFront(), EditorHandler.Instance.settings.GetCardStyleBack()));
        Do("click CloseSettings");
        // The size reaches the story only when the panel closes.
        Assert.Equal(44, Story.fontSize);
        Do("click Save");
        Assert.Contains("\"fontSize\":44", File.ReadAllText(Path.Combine(dataPath, "Tale.txt")));

        Do("click ShowSettings", "click Play", "click Okay");
        Assert.Equal("Test_Sam", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        var cards = Object.FindObjectsOfType<VisualCard>();
        // Both cards in the play scene use the chosen size for their main text.
        Assert.Equal(2, cards.Length);
        Assert.All(cards, c => Assert.Equal(44, c.mainText.fontSize));
        // Back in the editor the loaded story shows its size again.
        Assert.Contains("StylesTab(Clone)/TextSize [slider] 44", Do("click \"Back to editor\"", "click ShowSettings", "show"));
        Assert.Equal(44, Object.FindObjectOfType<EditorStylesTab>().textSizePreview.fontSize);
    }

    [Fact]
    public void SideMenuTabsToggleAndTheSettingsPanelOpensAndCloses()
    {
        NewStory();
        Assert.DoesNotContain("SettingsPanel", player.Show());
        var shown = Do("click ShowSettings", "show");
        Assert.Contains("SettingsTab(Clone)/StoryTitle", shown);
        Assert.Contains("StylesTab(Clone)/TextSize", shown);
        // Pressing an open tab closes just that one.
        shown = Do("click Styles", "show");
        Assert.DoesNotContain("StylesTab(Clone)", shown);
        Assert.Contains("SettingsTab(Clone)/StoryTitle", shown);
        Assert.Contains("ResourcesTab(Clone)/AddResource", shown);
        // Opening a tab closes the others.
        shown = Do("click Styles", "show");
        Assert.Contains("StylesTab(Clone)/TextSize", shown);
        Assert.DoesNotContain("SettingsTab(Clone)", shown);
        Assert.DoesNotContain("ResourcesTab(Clone)", shown);
        shown = Do("click \"Resources & Flags\"", "show");
        Assert.Contains("ResourcesTab(Clone)/AddResource", shown);
        Assert.DoesNotContain("StylesTab(Clone)", shown);
        // The first tab button brings back the settings tab, where the title is typed.
        shown = Do("click SideMenu/TabButton(Clone)", "type StoryTitle Tale", "click CloseSettings", "show");
        Assert.DoesNotContain("SettingsPanel", shown);
        Assert.Contains("Header/ProjectName \"Tale\"", shown);
        shown = Do("click ShowSettings", "show");
        Assert.Contains("SettingsTab(Clone)/StoryTitle [field] \"Tale\"", shown);
        // ShowSettings on an open panel closes it.
        Assert.DoesNotContain("SettingsPanel", Do("click ShowSettings", "show"));
    }
}
