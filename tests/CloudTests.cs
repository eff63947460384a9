/*
 * Checks how stories travel between the game and the cloud: uploading, listing, searching,
 * downloading to play, copying to a local file and deleting. NewStory, WriteStory and
 * UploadAndLeave drive the editor's settings panel, and TwoPlayers prepares a cloud story by bob
 * that alice then meets. InCloud asks the cloud directly through a GET_STORY event, so the checks
 * need not rely on the UI. Entry builds a regex for one story-list entry, which is matched against
 * player.Show.
 */
using System.IO;
using GameSparks.Api.Requests;
using SimpleJSON;
using Xunit;

// Cloud jobs. The game has no log-out and hides the log-in panel once a player is in, so
// a second player is signed up first and then logged in through GSparks.LogIn, the log-in button's
// own call; the scene stays where it is.
public class CloudTests : GameTest
{
    /// <summary>
    /// Single quotes are turned into double quotes before upload, so no value here may hold an
    /// apostrophe. Gold starts at 50 and START's text is Into the woods; later tests look for both.
    /// </summary>
    const string BobsStory = "{'title':'Dark Woods','basicMode':true,'description':'Lost among trees','category':'Fantasy','editable':true,'author':'bob'," +
        "'resources':[{'name':'Gold','value':50,'maxValue':100,'minValue':0,'isPublic':true}],'chapters':[{'title':'','startCard':{'isStartKey':true,'type':0," +
        "'title':'START','text':'Into the woods','leftText':'Go','rightText':'Stay'},'endCard':{'isEndKey':true,'type':2,'title':'END'},'normalDeck':[]}]}";

    // bob and alice sign up; bob logs in and puts his story in the cloud with the game's UploadManager; then alice logs in.
    void TwoPlayers()
    {
        // Each SignUp is followed by one Okay, the same step as SignUpAs in the account tests.
        SignUp("bob", "hidden");
        player.Click("Okay");
        SignUp("alice", "secret");
        player.Click("Okay");
        LogIn("bob", "hidden");
        // Sent straight through UploadManager, with the title, description and category that the
        // search tests later find, e.g. author bob and category Fantasy.
        GSparks.Instance.uploadManager.UploadJSONFile(BobsStory.Replace('\'', '"'), "Dark Woods", "Lost among trees", "Fantasy");
        SwitchTo("alice", "secret");
    }

    void SwitchTo(string name, string password)
    {
        // The scene is left as it is, so the test goes on from whatever screen was open.
        GSparks.Instance.LogIn(name, password);
        player.Wait(0);
    }

    // From the start screen: a new story in the editor, with its settings open.
    void NewStory()
    {
        player.Click("Editor");
        player.Click("New");
        player.Click("Settings");
    }

    // Fills the open settings; closing them puts the title into the story; then opens them again.
    void WriteStory(string title)
    {
        // Category choice 2 is stored as Mystery, as the upload test checks; Max 100 and Start 50
        // bound the Gold resource and set its start.
        player.Type("StoryTitle", title);
        player.Type("Description", "A short tale");
        player.Choose("Category", 2);
        player.Click("Add resource");
        player.Type("ResourceName", "Gold");
        player.Type("Max", "100");
        player.Type("Start", "50");
        player.Click("Close settings");
        player.Click("Settings");
    }

    // Uploads from the open settings and leaves the story without saving, back to the editor's story list.
    void UploadAndLeave()
    {
        // The first Upload asks "Upload game?" and the second confirms it; Menu followed by No
        // leaves the story without saving.
        player.Click("Upload");
        player.Click("Upload");
        player.Click("Close settings");
        player.Click("Menu");
        player.Click("No");
    }

    string Search(string title, string author)
    {
        // Both fields are typed every time, so an empty string clears a filter left by the
        // previous search.
        player.Type("TitleField", title);
        player.Type("AuthorField", author);
        player.Click("SearchPanel/Search");
        return player.Show();
    }

    // The stories the cloud holds for a GET_STORY attribute, asked as the logged-in player.
    static JSONNode InCloud(string key, string value)
    {
        // found stays null unless the callback has run by the time Send returns, so the result
        // relies on the reply arriving during Send.
        JSONNode found = null;
        new LogEventRequest().SetEventKey("GET_STORY").SetEventAttribute(key, value).Send(r => found = JSON.Parse(r.ScriptData.JSON)["stories"]);
        return found;
    }

    // A story's entry in a story list: its title button, then its author and description.
    static string Entry(string title, string author, string description)
    {
        // Only parentheses are escaped, so titles passed here must hold no other regex
        // metacharacters. E.g. Entry("My Tale (Cloud)", "alice", "A short tale") matches the
        // title's closing quote, then lines ending in /Author "alice" and /Description "A short
        // tale".
        return title.Replace("(", "\\(").Replace(")", "\\)") + "\"\n\\S+/Author \"" + author + "\"\n\\S+/Description \"" + description + "\"";
    }

    [Fact]
    public void UploadListsWhatIsMissingThenSavesAndSendsTheStory()
    {
        SignUpAndLogIn();
        NewStory();
        // The empty new story is refused, with its issues listed; after WriteStory the same button
        // asks to confirm instead.
        player.Click("Upload");
        Assert.Contains("Message \"You have following issues:\\n- no game name\\n- no resources,", player.Show());
        player.Click("Okay");
        WriteStory("My Tale");
        player.Click("Upload");
        Assert.Contains("Message \"Upload game?\"", player.Show());
        player.Click("Upload");

        // The story is written locally as My Tale.txt and stored in the cloud under alice; the
        // story field holds JSON text, so it is parsed again to reach the resource name.
        Assert.Contains("\"title\":\"My Tale\"", File.ReadAllText(Path.Combine(dataPath, "My Tale.txt")));
        JSONNode stored = InCloud("playerName", "alice");
        Assert.Equal(1, stored.Count);
        Assert.Equal("My Tale.txt", (string)stored[0]["data"]["fileName"]);
        Assert.Equal("A short tale", (string)stored[0]["data"]["description"]);
        Assert.Equal("Mystery", (string)stored[0]["data"]["category"]);
        Assert.Equal("Gold", (string)JSON.Parse(stored[0]["data"]["story"])["resources"][0]["name"]);
        player.Click("Close settings");
        player.Click("Menu");
        player.Click("No");
        // After leaving, the editor's list shows the uploaded story with the (Cloud) suffix.
        Assert.Contains("Open [button] \"My Tale (Cloud)\"", player.Show());
    }

    [Fact]
    public void StoryListsShowMyCloudStoriesBeforeMyLocalOnes()
    {
        SignUpAndLogIn();
        NewStory();
        WriteStory("My Tale");
        UploadAndLeave();
        string editorList = player.Show();
        player.Click("Back to menu");
        player.Click("Play");
        string playList = player.Show();

        // Both the editor's list and the play list hold the story twice, as (Cloud) and (Local),
        // with the cloud entry first.
        foreach (string list in new[] { editorList, playList })
        {
            Assert.Matches(Entry("My Tale (Cloud)", "alice", "A short tale"), list);
            Assert.True(list.IndexOf("My Tale (Cloud)") < list.IndexOf("My Tale (Local)"));
        }
    }

    [Fact]
    public void SearchFindsStoriesByTitleAuthorOrCategoryAndAddsTheChosenOne()
    {
        TwoPlayers();
        player.Click("Editor");
        player.Click("Search");
        // The search panel's category starts at 0, All. Matching ignores case and accepts parts of
        // a title or name: wOO and BOB both find bob's story, while the author alice finds
        // nothing.
        Assert.Contains("SearchPanel/Category [dropdown] 0 \"All\"", player.Show());
        const string hit = "Results/SearchResult(Clone) [button] \"Dark Woods (bob, Fantasy)\"";
        Assert.Contains(hit, Search("wOO", ""));
        Assert.Contains(hit, Search("", "BOB"));
        Assert.DoesNotContain("Dark Woods", Search("", "alice"));
        // Here index 3 excludes Dark Woods and index 2, Fantasy, keeps it, whereas index 2 in the
        // settings' Category gave Mystery.
        player.Choose("SearchPanel/Category", 3);
        Assert.DoesNotContain("Dark Woods", Search("", ""));
        player.Choose("SearchPanel/Category", 2);
        Assert.Contains(hit, Search("dark", ""));

        // Clicking a result adds it to alice's list as a cloud entry by bob; reopening the panel
        // shows empty fields, category 0 and no results.
        player.Click("Dark Woods (bob, Fantasy)");
        player.Click("SearchPanel/Close");
        string shown = player.Show();
        Assert.DoesNotContain("SearchPanel", shown);
        Assert.Matches(Entry("Dark Woods (Cloud)", "bob", "Lost among trees"), shown);
        player.Click("Search");
        shown = player.Show();
        Assert.Contains("TitleField [field] \"\"", shown);
        Assert.Contains("SearchPanel/Category [dropdown] 0", shown);
        Assert.DoesNotContain("SearchResult", shown);
    }

    [Fact]
    public void ACloudStoryIsDownloadedAndPlayed()
    {
        // Playing reads the story from the cloud: the start card and Gold's 50 are shown, no
        // save-game panel appears, and no local file is written.
        TwoPlayers();
        player.Click("Editor");
        AddFromSearch("Dark Woods");
        player.Click("Back to menu");
        player.Click("Play");
        player.Click("Dark Woods (Cloud)");

        string shown = player.Show();
        Assert.Contains("CardB/Title \"START\"", shown);
        Assert.Contains("ResourceTextView(Clone)/Value \"50\"", shown);
        Assert.DoesNotContain("SaveGamesPanel", shown);
        Assert.False(File.Exists(Path.Combine(dataPath, "Dark Woods.txt")));
    }

    [Fact]
    public void ACloudStoryOpensInTheEditorAndCopyMakesItLocal()
    {
        // Opening the cloud story in the editor writes no file; CopyStory then writes Dark
        // Woods.txt, records the name in saveGames.ss and clears isCloudStory.
        TwoPlayers();
        player.Click("Editor");
        AddFromSearch("Dark Woods");
        player.Click("Dark Woods (Cloud)");
        string shown = player.Show();
        Assert.Contains("Header/ProjectName \"Dark Woods\"", shown);
        Assert.Contains("KeyCards/Card(Clone)/Edit [button] \"START\"", shown);
        Assert.DoesNotContain("StoryList", shown);
        Assert.False(File.Exists(Path.Combine(dataPath, "Dark Woods.txt")));

        player.Click("Menu");
        player.Click("No");
        player.Click("CopyStory");
        Assert.Contains("Message \"This will create a local copy of this game. Do you want to continue?\"", player.Show());
        player.Click("Copy");
        Assert.Contains("Header/ProjectName \"Dark Woods\"", player.Show());
        Assert.Contains("Into the woods", File.ReadAllText(Path.Combine(dataPath, "Dark Woods.txt")));
        Assert.Contains("Dark Woods", new SaveManager().GetSaveGames(Path.Combine(dataPath, "saveGames.ss")).saveGames);
        Assert.False(EditorHandler.Instance.isCloudStory);
        // The copy keeps bob as its author until it is saved, which makes it mine (as every save does).
        player.Click("Save");
        player.Click("Menu");
        player.Click("No");
        Assert.Matches(Entry("Dark Woods (Local)", "alice", "Lost among trees"), player.Show());
    }

    [Fact]
    public void DeletingMyCloudStoryRemovesItFromTheCloudAnotherOnlyFromMyList()
    {
        TwoPlayers();
        player.Click("Editor");
        // alice ends up with two entries titled Dark Woods: bob's, added from search, and her own
        // upload.
        AddFromSearch("Dark Woods");
        // Her own story has the title of bob's, which she added first, so his is listed first.
        player.Click("New");
        player.Click("Settings");
        WriteStory("Dark Woods");
        UploadAndLeave();
        // The first DeleteStory acts on bob's entry, listed first, and warns that it is not hers;
        // Cancel keeps it.
        player.Click("DeleteStory");
        Assert.Contains("that you didn't create. Do you want to continue?\"", player.Show());
        player.Click("Cancel");
        Assert.Matches(Entry("Dark Woods (Cloud)", "bob", "Lost among trees"), player.Show());
        player.Click("DeleteStory");
        player.Click("Delete");
        // Removing bob's entry only takes it off her list: the cloud still holds both stories with
        // that file name.
        Assert.Equal(2, InCloud("fileName", "Dark Woods").Count);
        player.Click("BackToMenu");
        player.Click("Editor");
        string shown = player.Show();
        Assert.DoesNotContain("\"bob\"", shown);
        Assert.Matches(Entry("Dark Woods (Cloud)", "alice", "A short tale"), shown);

        // Deleting her own entry warns that it goes from the cloud; after that, the editor lists
        // no cloud entry at all.
        player.Click("DeleteStory");
        Assert.Contains("\"This will delete your game in the cloud. The game won't be available for other players anymore. Do you want to continue?\"", player.Show());
        player.Click("Delete");
        player.Click("BackToMenu");
        player.Click("Editor");
        Assert.DoesNotContain("(Cloud)", player.Show());

        // bob's search with empty filters still finds his own story but no longer alice's.
        SwitchTo("bob", "hidden");
        player.Click("Search");
        shown = Search("", "");
        Assert.Contains("SearchResult(Clone) [button] \"Dark Woods (bob, Fantasy)\"", shown);
        Assert.DoesNotContain("SearchResult(Clone) [button] \"Dark Woods (alice", shown);
    }
}
