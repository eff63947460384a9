/*
 * Drives the editor through a simulated player to check session-level jobs: saving by button and
 * Ctrl+S, autosave timing, reloading local and cloud stories, undo and redo, test play and the way
 * back, the leave prompt, the first-visit tutorial and hover tooltips. The helpers NewStory,
 * AddGold and AddMarketCard build a logged-in player with a fresh story. Most tests assert on the
 * text that Click, Key, Wait and Show return, on files under dataPath and on the live story from
 * EditorHandler.Instance. Cloud stories are seeded with GameSparks requests sent as another user
 * before the UI player logs in. Reflection and frame stepping reach timing that clicks cannot
 * drive.
 */
using System;
using System.IO;
using System.Reflection;
using GameSparks.Api.Requests;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Editor jobs: saving, loading, undo and redo, test play, leaving, tutorial and tooltips.
public class EditorSessionTests : GameTest
{
    /// <summary>
    /// Path a local save is expected at: dataPath plus the title plus ".txt", so "Tale" gives
    /// dataPath/Tale.txt.
    /// </summary>
    string StoryFile(string title) { return Path.Combine(dataPath, title + ".txt"); }

    // A new player in the editor with a new story; a title reaches the story as the settings close.
    void NewStory(string title = "Tale", bool resource = true)
    {
        SignUpAndLogIn();
        player.Click("Editor");
        player.Click("New");
        // A null title stops before the settings, so the story stays untitled and Save and the
        // leave prompt ask for a name.
        if (title == null)
            return;
        player.Click("Settings");
        player.Type("StoryTitle", title);
        // Passing resource false leaves the story with no resources, which test play reports as an
        // issue.
        if (resource)
            AddGold();
        player.Click("Close settings");
    }

    /// <summary>
    /// Expects the settings panel to be open; fills only name, max and start, so the minimum keeps
    /// its default (the play overlay later shows Min: 0).
    /// </summary>
    void AddGold()
    {
        player.Click("Add resource");
        player.Type("ResourceName", "Gold");
        player.Type("Max", "100");
        player.Type("Start", "50");
    }

    // A random card "Market" whose left choice gives 10 Gold.
    void AddMarketCard()
    {
        // A new card's tile reads "No Title" until it is named, and clicking that tile opens it in
        // the card view.
        player.Click("Add card");
        player.Click("No Title");
        player.Type("CardTitle", "Market");
        player.Type("CardText", "Buy bread?");
        player.Type("LeftTitle", "Yes");
        // The effect row needs only a value typed; in play this choice adds 10 to Gold (50 becomes
        // 60).
        player.Click("Add left effect");
        player.Type("Value", "10");
        player.Click("Save card");
    }

    /// <summary>
    /// Counts the random cards in the current chapter's model, not the tiles, so undo and delete
    /// can be checked against the data.
    /// </summary>
    int DeckSize() { return EditorHandler.Instance.GetStory().GetCurrentChapter().normalDeck.cards.Count; }

    [Fact]
    public void SaveWritesTheStoryAndListsIt()
    {
        NewStory(null);
        // With no title, Save prints no "Saved", shows the name alert instead and writes nothing.
        Assert.DoesNotContain("Saved", player.Click("Save"));
        Assert.Contains("\"Please insert a game name!\"", player.Show());
        player.Click("Okay.");
        Assert.DoesNotContain("Saved", player.Key("LeftControl", "S"));
        Assert.Contains("\"Please insert a game name!\"", player.Show());
        // Neither the button nor Ctrl+S may have left any .txt file while the title was missing.
        Assert.Empty(Directory.GetFiles(dataPath, "*.txt"));

        player.Click("Settings");
        player.Type("StoryTitle", "Tale");
        player.Click("Close settings");
        Assert.Contains("Info: \"Saved\"", player.Click("Save"));
        Assert.Contains("\"title\":\"Tale\"", File.ReadAllText(StoryFile("Tale")));

        // Removing the file first proves Ctrl+S writes it again rather than the earlier save being
        // found.
        File.Delete(StoryFile("Tale"));
        Assert.Contains("Info: \"Saved\"", player.Key("LeftControl", "S"));
        Assert.True(File.Exists(StoryFile("Tale")));

        player.Click("Menu");
        // "No" leaves without saving; the story list then offers the earlier save as a local
        // entry.
        player.Click("No");
        Assert.Contains("[button] \"Tale (Local)\"", player.Show());
    }

    [Fact]
    public void AutosaveAfterALoadSavesAtTheChosenInterval()
    {
        NewStory();
        // Changing the autosave choice on an unsaved story must not print an error.
        Assert.DoesNotContain("Error", player.Choose("AutoSave", 2));
        player.Click("Save");
        player.Click("Menu");
        player.Click("No");
        // A load switches autosave on, at five minutes, with its first save at once.
        Assert.Contains("Info: \"Auto saved!\"", player.Click("Tale (Local)"));
        // Dropdown index 0 is the five-minute choice the load sets.
        Assert.Contains("AutoSave [dropdown] 0", player.Show());

        // With choice 1, six minutes since the last save is not enough but eleven is, so its
        // interval lies between them.
        player.Choose("AutoSave", 1);
        // The file is removed so that its return can only come from an autosave.
        File.Delete(StoryFile("Tale"));
        SetMinutesSinceSave(6);
        // Wait lets frames run so the autosave check gets a chance to fire.
        Assert.DoesNotContain("Auto saved!", player.Wait(0.1f));
        Assert.False(File.Exists(StoryFile("Tale")));
        SetMinutesSinceSave(11);
        Assert.Contains("Info: \"Auto saved!\"", player.Wait(0.1f));
        Assert.True(File.Exists(StoryFile("Tale")));
    }

    // Autosave reads the wall clock: its last save is moved back instead of waiting.
    static void SetMinutesSinceSave(int minutes)
    {
        // Reads the private autoSave field of the handler, then that object's private
        // lastSavedTime; GetField returns null if either is renamed, and the following call then
        // throws.
        const BindingFlags bf = BindingFlags.NonPublic | BindingFlags.Instance;
        object autoSave = typeof(EditorHandler).GetField("autoSave", bf).GetValue(EditorHandler.Instance);
        // Setting the last save to now minus the minutes makes autosave see that much time gone,
        // e.g. 11 gives a save eleven minutes ago.
        autoSave.GetType().GetField("lastSavedTime", bf).SetValue(autoSave, DateTime.Now.AddMinutes(-minutes));
    }

    [Fact]
    public void ChoosingALocalStoryShowsAllOfIt()
    {
        NewStory();
        // Switching the mode drops the flags, so it comes first.
        player.Click("Mode");
        player.Click("Yes");
        player.Click("Settings");
        player.Type("Description", "A tale");
        // This Public toggle belongs to the Gold row, making Gold private; the flag added next
        // starts private.
        player.Toggle("Public");
        player.Click("Add flag");
        player.Type("FlagName", "brave");
        player.Click("Close settings");
        AddMarketCard();
        player.Click("OpenChapterView");
        player.Type("ChapterTitle", "Morning");
        player.Click("Save");
        player.Click("Menu");
        player.Click("No");

        // Clicking the local entry loads the story and closes the story list.
        player.Click("Tale (Local)");
        string shown = player.Show();
        Assert.DoesNotContain("StoryList", shown);
        Assert.Contains("Mode [button] \"Story\"", shown);
        Assert.Contains("Chapter(Clone)/ChapterTitle [field] \"Morning\"", shown);
        player.Click("Settings");
        shown = player.Show();
        Assert.Contains("StoryTitle [field] \"Tale\"", shown);
        Assert.Contains("Description [field] \"A tale\"", shown);
        Assert.Contains("ResourceName [field] \"Gold\"", shown);
        Assert.Contains("Start [field] \"50\"", shown);
        Assert.Contains("FlagName [field] \"brave\"", shown);
        // Gold and brave are private, so neither is among the public ones.
        Assert.Empty(EditorHandler.Instance.settings.publicRessources);
        Assert.Empty(EditorHandler.Instance.settings.publicFlags);
        player.Click("Close settings");
        player.Click("Open");
        shown = player.Show();
        // "Open" in the chapter view brings that chapter into the deck view, where its header and
        // card tiles show.
        Assert.Contains("ChapterName \"Morning\"", shown);
        Assert.Contains("RandomCards/Card(Clone)/Edit [button] \"Market\"", shown);

        // The card view over the deck is highlighted, and Deck goes back to the same deck.
        var handler = EditorHandler.Instance;
        player.Click("Market");
        player.Click("Save card");
        player.Click("OpenCardView");
        // Opening the card view colours its button with the handler's highlight colour.
        Assert.Equal(handler.viewHighlightColor, handler.openCardViewBtn.color);
        player.Click("OpenDeckView");
        shown = player.Show();
        Assert.DoesNotContain("CardView/Window", shown);
        // Exactly one Market tile must remain, so returning to the deck does not duplicate tiles.
        Assert.Single(shown.Split('\n'), l => l.EndsWith("RandomCards/Card(Clone)/Edit [button] \"Market\""));
        // An end card turned into a normal one shows its outcomes there.
        player.Click("Add end card");
        player.Click("EndCards/Card(Clone)/Edit");
        player.Choose("CardType", 3);
        // The card is left unsaved, yet opening the card view afterwards still shows choice
        // fields.
        player.Click("CancelCard");
        player.Click("OpenCardView");
        Assert.Contains("CardView/Window/LeftTitle", player.Show());
        player.Click("CancelCard");
        // Deleted there after the deck was built anew, the card leaves the deck and the view.
        player.Click("Market");
        player.Click("Save card");
        player.Click("OpenChapterView");
        player.Click("Open");
        player.Click("OpenCardView");
        player.Click("Delete card");
        player.Click("Delete");
        // Both the model's deck and the shown tiles must lose the card.
        Assert.Equal(0, DeckSize());
        Assert.DoesNotContain("\"Market\"", player.Show());
    }

    // Bob's story in the cloud, sent as bob; the UI's player logs in afterwards.
    static void CloudStoryByBob(string title, bool editable)
    {
        // Registration then authentication, with no callbacks, so the story event below is sent as
        // bob.
        new RegistrationRequest().SetDisplayName("bob").SetUserName("bob").SetPassword("pw").Send(null);
        new AuthenticationRequest().SetUserName("bob").SetPassword("pw").Send(null);
        // A minimal story: one public resource Gold (5 of 0 to 10) and one chapter holding only
        // START and END cards; editable comes from the argument.
        string story = "{\"title\":\"" + title + "\",\"author\":\"bob\",\"editable\":" + (editable ? "true" : "false") +
            ",\"basicMode\":true,\"resources\":[{\"name\":\"Gold\",\"value\":5,\"maxValue\":10,\"minValue\":0,\"isPublic\":true}]," +
            "\"chapters\":[{\"title\":\"\",\"startCard\":{\"title\":\"START\",\"isStartKey\":true},\"endCard\":{\"title\":\"END\",\"isEndKey\":true}}]}";
        // The event stores the JSON under the file name title plus ".txt" with an empty
        // description and the Adventure category.
        new LogEventRequest().SetEventKey("SET_STORY").SetEventAttribute("FILENAME", title + ".txt").SetEventAttribute("description", "")
            .SetEventAttribute("category", "Adventure").SetEventAttribute("story", story).Send(null);
    }

    [Fact]
    public void ANonEditableStoryOpensOnlyForItsAuthor()
    {
        CloudStoryByBob("Secret", false);
        CloudStoryByBob("Open", true);
        // The UI player signs up after the seeding, so it is not bob, the author of both stories.
        SignUpAndLogIn();
        player.Click("Editor");
        AddFromSearch("Secret");
        AddFromSearch("Open");

        player.Click("Secret (Cloud)");
        string shown = player.Show();
        // A story by someone else with editable false is refused with an alert and the story list
        // stays open.
        Assert.Contains("\"The author has not allowed editing on this game.\"", shown);
        Assert.Contains("StoryList/StoryListTitle", shown);
        player.Click("Okay");
        // The editable story by the same author loads and closes the list.
        player.Click("Open (Cloud)");
        Assert.Equal("Open", EditorHandler.Instance.GetStory().title);
        Assert.DoesNotContain("StoryList", player.Show());

        // Its author opens his own non-editable story.
        player.Click("Menu");
        player.Click("No");
        player.Click("New");
        player.Click("Settings");
        player.Type("StoryTitle", "Mine");
        player.Click("Add resource");
        // Clicking Editable turns it off, so this local story is non-editable yet still loads for
        // its own author.
        player.Click("Editable");
        player.Click("Close settings");
        player.Click("Save");
        player.Click("Menu");
        player.Click("No");
        player.Click("Mine (Local)");
        Assert.Equal("Mine", EditorHandler.Instance.GetStory().title);
        Assert.False(EditorHandler.Instance.GetStory().editable);
    }

    [Fact]
    public void UndoAndRedoTakeBackAddingAndDeletingCards()
    {
        NewStory();
        AddMarketCard();
        player.Click("Market");
        // Choices on and the sword icon are set so that Undo can be shown to bring back the edited
        // card, not a blank one.
        player.Toggle("Choices");
        player.Click("Icons/Sword");
        player.Click("Save card");
        player.Click("RandomCards/Card(Clone)/RemoveCard");
        player.Click("Delete");
        Assert.Equal(0, DeckSize());
        // Undo restores the deleted card in the model and as a tile.
        player.Click("Undo");
        Assert.Equal(1, DeckSize());
        var card = EditorHandler.Instance.GetStory().GetCurrentChapter().normalDeck.cards[0];
        Assert.Equal(("Market", true, "Sword"), (card.title, card.enableChoices, card.piktogram));
        Assert.Contains("RandomCards/Card(Clone)/Edit [button] \"Market\"", player.Show());
        player.Click("Redo");
        Assert.Equal(0, DeckSize());
        Assert.DoesNotContain("RandomCards/Card(Clone)", player.Show());

        player.Click("Add card");
        // Undo also takes back a plain add, leaving the deck empty again.
        player.Click("Undo");
        Assert.Equal(0, DeckSize());
        Assert.DoesNotContain("RandomCards/Card(Clone)", player.Show());
        player.Click("Redo");
        Assert.Equal(1, DeckSize());
        Assert.Contains("RandomCards/Card(Clone)/Edit [button] \"No Title\"", player.Show());
        // Nothing is left to redo.
        player.Click("Redo");
        Assert.Equal(1, DeckSize());
    }

    [Fact]
    public void TestPlayShowsTheDebugOverlayAndReturnsToTheEditor()
    {
        NewStory(resource: false);
        player.Click("Settings");
        player.Click("Play");
        string shown = player.Show();
        Assert.Contains("You have following issues:", shown);
        Assert.Contains("- no resources", shown);
        Assert.DoesNotContain("- no game name", shown);
        player.Click("Okay");

        AddGold();
        player.Click("Close settings");
        AddMarketCard();
        player.Click("Settings");
        player.Click("Play");
        Assert.Contains("\"Play game?\"", player.Show());
        player.Click("Okay");
        Assert.True(File.Exists(StoryFile("Tale")));
        Assert.Equal("Test_Sam", SceneManager.GetActiveScene().name);
        Assert.Contains("DebugText(Clone) \"Gold: 50\\nPublic: True\\nMin: 0\\nMax: 100\"", player.Show());

        player.Click("Back to editor");
        Assert.Equal("Editor", SceneManager.GetActiveScene().name);
        Assert.Contains("RandomCards/Card(Clone)/Edit [button] \"Market\"", player.Show());

        // Played to its end: START, Market (left: +10 Gold), END.
        player.Click("Settings");
        player.Click("Play");
        player.Click("Okay");
        // Swipes at most three times until Market is on screen, since what comes after START is
        // not fixed.
        for (int i = 0; i < 3 && !player.Show().Contains("\"Market\""); i++)
            player.Swipe(true);
        // This swipe takes Market's Yes side, whose +10 moves Gold from 50 to 60.
        player.Swipe(true);
        shown = player.Show();
        Assert.Contains("\"1. Gold : +10 (50)\"", shown);
        Assert.Contains("DebugText(Clone) \"Gold: 60", shown);
        // Keeps swiping, at most four times, until reaching END leaves the play scene.
        for (int i = 0; i < 4 && SceneManager.GetActiveScene().name == "Test_Sam"; i++)
            player.Swipe(true);
        Assert.Equal("Editor", SceneManager.GetActiveScene().name);
        Assert.Equal("Tale", EditorHandler.Instance.GetStory().title);

        // Given a story's JSON, the overlay takes that story back to the editor.
        var debug = ((GameObject)UnityEngine.Object.Instantiate(Resources.Load("PlayModeDebug"))).GetComponent<PlayModeDebug>();
        // The saved JSON is fed in with its title changed to "Cloudy", so the title after going
        // back shows which story was loaded.
        debug.SetStoryToReloadServer(File.ReadAllText(StoryFile("Tale")).Replace("\"title\":\"Tale\"", "\"title\":\"Cloudy\""));
        player.Click("Back to editor");
        Assert.Equal("Cloudy", EditorHandler.Instance.GetStory().title);
    }

    [Fact]
    public void MenuAsksToSaveBeforeLeaving()
    {
        NewStory(null);
        player.Click("Menu");
        Assert.Contains("\"Do you want to save your progress before leaving?\"", player.Show());
        // Cancel closes the prompt and keeps the story open.
        player.Click("Cancel");
        Assert.DoesNotContain("AlertMobile", player.Show());
        Assert.NotNull(EditorHandler.Instance.GetStory());

        player.Click("Menu");
        // "Yes" asks for a save, which a story without a title refuses while staying in the
        // editor.
        player.Click("Yes");
        Assert.Contains("\"Please insert a game name before you leaving!\"", player.Show());
        player.Click("Okay.");
        Assert.NotNull(EditorHandler.Instance.GetStory());

        player.Click("Settings");
        player.Type("StoryTitle", "Tale");
        player.Click("Close settings");
        player.Click("Menu");
        player.Click("Yes");
        // With a title, "Yes" saves the file and returns to the story list.
        Assert.True(File.Exists(StoryFile("Tale")));
        Assert.Contains("[button] \"Tale (Local)\"", player.Show());

        player.Click("New");
        player.Click("Settings");
        player.Type("StoryTitle", "Lost");
        player.Click("Close settings");
        player.Click("Menu");
        // "No" leaves without writing the file and drops the current story.
        player.Click("No");
        Assert.False(File.Exists(StoryFile("Lost")));
        Assert.Null(EditorHandler.Instance.GetStory());
    }

    [Fact]
    public void ANewPlayersFirstVisitWalksThroughTheDeckAreas()
    {
        SignUpAndLogIn();
        player.Click("Editor");
        player.Click("New");
        // A new player's first new story opens the tutorial on the key-step area.
        Assert.Contains("DeckView/KeySteps/Tooltip(Clone)/Title \"Key cards\"", player.Show());
        bool ended = false;
        // The end callback is added once the window exists; it must fire when the last step is
        // dismissed.
        UnityEngine.Object.FindObjectOfType<DynamicTooltipWindow>().AddOnEnd(() => ended = true);
        player.Click("Next");
        Assert.Contains("DeckView/RandomCards/Tooltip(Clone)/Title \"Random cards\"", player.Show());
        player.Click("Next");
        Assert.Contains("DeckView/EndCards/Tooltip(Clone)/Title \"End cards\"", player.Show());
        // "Got it" on the last step closes the tutorial.
        player.Click("Got it");
        Assert.DoesNotContain("Tooltip(Clone)", player.Show());
        Assert.True(ended);

        player.Click("Menu");
        player.Click("No");
        // A second New in the same session shows no tutorial again.
        player.Click("New");
        Assert.DoesNotContain("Tooltip(Clone)", player.Show());
    }

    [Fact]
    public void ALaterLogInHasNoTutorial()
    {
        SignUp("alice", "secret");
        player.Click("Okay");
        new AuthenticationRequest().SetUserName("alice").SetPassword("secret").Send(null);
        // This UI login follows a sign-up and an earlier login of the same account, and the editor
        // then opens a new story without a tutorial.
        LogIn("alice", "secret");
        player.Click("Editor");
        player.Click("New");
        Assert.DoesNotContain("Tooltip(Clone)", player.Show());
    }

    [Fact]
    public void PointingAtAnElementShowsItsTooltip()
    {
        NewStory();
        // Hovering shows only the short text until the tooltip is expanded.
        player.Hover("Mode");
        string shown = player.Show();
        Assert.Contains("Mode/StaticTooltip(Clone)/SimpleText \"Switch between random and story mode.\"", shown);
        Assert.DoesNotContain("AdvancedText", shown);
        // Expand swaps the short text for the longer one.
        player.Click("Mode/StaticTooltip(Clone)/Expand");
        shown = player.Show();
        Assert.Contains("Mode/StaticTooltip(Clone)/AdvancedText \"Random mode draws", shown);
        Assert.DoesNotContain("Mode/StaticTooltip(Clone)/SimpleText", shown);
        // Close returns to the short text and keeps the tooltip open.
        player.Click("Mode/StaticTooltip(Clone)/Close");
        Assert.Contains("Mode/StaticTooltip(Clone)/SimpleText", player.Show());
        // Hovering another element takes down the first tooltip.
        player.Hover("Save");
        shown = player.Show();
        Assert.DoesNotContain("Mode/StaticTooltip(Clone)", shown);
        Assert.Contains("Save/StaticTooltip(Clone)/SimpleText \"Save the story (Ctrl+S).\"", shown);
        // Save has no longer text, so it cannot expand.
        Assert.DoesNotContain("Save/StaticTooltip(Clone)/Expand", shown);
    }

    [Fact]
    public void ATooltipWaitsForItsDelayAndAQuickPassShowsNothing()
    {
        NewStory();
        var tip = GameObject.Find("Mode").GetComponent<StaticTooltip>();
        var container = tip.GetComponentInChildren<StaticTooltipContainer>(true).gameObject;
        // Pointer events are called directly with null instead of through the UI.
        tip.OnPointerEnter(null);
        // At 0.8 of the delay the tooltip is still hidden; by 1.2 of it, it shows.
        Frames(tip.delay * 0.8f);
        Assert.False(container.activeSelf);
        Frames(tip.delay * 0.4f);
        Assert.True(container.activeSelf);
        // Leaving hides it again within a tenth of a second.
        tip.OnPointerExit(null);
        Frames(0.1f);
        Assert.False(container.activeSelf);

        // Leaving at half the delay cancels the tooltip, which stays hidden even after twice the
        // delay.
        tip.OnPointerEnter(null);
        Frames(tip.delay * 0.5f);
        tip.OnPointerExit(null);
        Frames(tip.delay * 2);
        Assert.False(container.activeSelf);
    }

    static void Frames(float seconds)
    {
        // Counts each second as 60 frames, so 0.5 seconds runs 30 frames.
        for (int i = 0; i < seconds * 60; i++)
            UnityHost.Frame();
    }
}
