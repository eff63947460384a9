/*
 * Drives the game through the player console as a user would. Story files are written straight
 * into the data path in the editor's JSON form and added to the binary save list. The tests then
 * list, sort, delete and copy stories, play them by swiping, and leave the play scene. Helpers
 * read back the listed titles from the console's dump, the counters under ResourcesView and the
 * front card's title. Card JSON is built with single quotes that become double quotes only when
 * the file is written, so titles and texts cannot contain '.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Play jobs: the story list, playing a story by swiping, leaving, the resource preview.
public class PlayTests : GameTest
{
    /// <summary>
    /// One public resource starting at 50 within 0..100.
    /// </summary>
    const string Gold = "{'name':'Gold','value':50,'minValue':0,'maxValue':100,'isPublic':true}";

    // A card of a story file, as the editor writes it; ' stands for ".
    static string Card(string title, int type = 3, string more = "")
    {
        // type is the card type number: Start passes 0, End 2, key-step cards 1, and deck cards
        // keep the default 3. more is appended as it is, so it must begin with a comma.
        return "{'title':'" + title + "','text':'" + title + " text','type':" + type + ",'enableChoices':true,'piktogram':'noicon','leftText':'" + title + " left','rightText':'" + title + " right','leftResolution':'" + title + " went left','rightResolution':'" + title + " went right'" + more + "}";
    }

    /// <summary>
    /// Start and End cards are both marked isDefaultKey besides their own key flag.
    /// </summary>
    static string Start(string title, string more = "") { return Card(title, 0, ",'isStartKey':true,'isDefaultKey':true" + more); }
    static string End(string title) { return Card(title, 2, ",'isEndKey':true,'isDefaultKey':true"); }
    /// <summary>
    /// The operator is written as its int value under "type".
    /// </summary>
    static string Change(string name, float value, OperatorType op) { return "{'name':'" + name + "','value':" + value + ",'type':" + (int)op + "}"; }
    /// <summary>
    /// Returns a fragment that starts with a comma, ready to pass as a card's more.
    /// </summary>
    static string Needs(string name, Requirement.RequirementType type, float value) { return ",'resourceRequirement':[{'name':'" + name + "','type':" + (int)type + ",'value':" + value + "}]"; }

    static string Chapter(string title, string deck, params string[] steps)
    {
        // The first step is also the start card and the last step the end card. Each step becomes
        // one keysteps entry, so a step argument may hold several comma-joined cards, as the gate
        // step does.
        return "{'title':'" + title + "','startCard':" + steps[0] + ",'endCard':" + steps[steps.Length - 1] + ",'normalDeck':[" + deck + "],'keysteps':[" + string.Join(",", steps.Select(s => "{'cards':[" + s + "]}")) + "]}";
    }

    // Writes a story file and adds its name to the save list, as the editor's save does.
    void Story(string title, string chapters, string more = "", string author = "alice")
    {
        // more goes in right before "chapters", so it must end with a comma.
        string json = "{'title':'" + title + "','author':'" + author + "','description':'about " + title + "'," + more + "'chapters':[" + chapters + "]}";
        File.WriteAllText(Path.Combine(dataPath, title + ".txt"), json.Replace('\'', '"'));
        // The list is read and written back, so stories pile up in the order they were written;
        // Saved shows that order.
        var saves = File.Exists(SaveList) ? new SaveManager().FromBinary<SaveGames>(SaveList) : new SaveGames();
        saves.saveGames.Add(title);
        new SaveManager().ToBinary(saves, SaveList);
    }

    string SaveList { get { return Path.Combine(dataPath, "saveGames.ss"); } }

    string Saved() { return string.Join(",", new SaveManager().FromBinary<SaveGames>(SaveList).saveGames); }

    string StoryFile(string title) { return File.ReadAllText(Path.Combine(dataPath, title + ".txt")); }

    // The story buttons' titles, top to bottom.
    string Listed() { return string.Join(",", Regex.Matches(player.Show(), "StoryButton\\(Clone\\)/(?:Load|Open) \\[button\\] \"(.*)\"").Select(m => m.Groups[1].Value)); }

    // The resource counters as shown.
    string Counters() { return string.Join(",", GameObject.Find("ResourcesView").GetComponentsInChildren<ResourceCounter>().Select(c => c.nameText.text + "=" + c.valueText.text)); }

    // The title on the front card.
    string Front() { return GameManager.Instance.cardManager.activeCardObject.title.text; }

    // Swipes the card (showing its resolution), then swipes on to the next card and answers its title.
    string Choose(bool left)
    {
        // The first swipe answers the card and shows its resolution; the second dismisses it,
        // bringing the next card to the front.
        player.Swipe(left);
        player.Swipe(left);
        return Front();
    }

    void Play(string title)
    {
        SignUpAndLogIn();
        player.Click("Play");
        player.Click(title + " (Local)");
    }

    [Fact]
    public void StoryListShowsMyStoriesSortsAndDeletes()
    {
        string chapter = Chapter("One", "", Start("Start"), End("End"));
        Story("Quest", chapter, "'editable':true,");
        Story("Other", chapter, "'editable':true,", "bob");
        Story("Alpha", chapter, "'played':true,");
        SignUpAndLogIn();
        player.Click("Play");
        // Other, whose author is bob, is left out of the list but stays in the save list.
        Assert.Equal("Quest (Local),Alpha (Local)", Listed());

        // Each sort reorders the shown list and also rewrites the save list, which keeps the
        // unlisted Other.
        player.Click("Sort by played");
        Assert.Equal("Alpha (Local),Quest (Local)", Listed());
        Assert.Equal("Other,Alpha,Quest", Saved());
        player.Click("Sort by editable");
        Assert.Equal("Quest (Local),Alpha (Local)", Listed());
        Assert.Equal("Other,Quest,Alpha", Saved());
        player.Click("Sort by title");
        Assert.Equal("Alpha (Local),Quest (Local)", Listed());
        Assert.Equal("Alpha,Other,Quest", Saved());
        player.Click("Sort by author");
        Assert.Equal("Alpha (Local),Quest (Local)", Listed());
        Assert.Equal("Other,Alpha,Quest", Saved());

        // The first story's Delete asks; the alert's first button is its Delete.
        player.Click("Delete");
        Assert.Contains("\"Delete game?\"", player.Show());
        player.Click("Buttons/AlertButton(Clone)");
        Assert.Equal("Quest (Local)", Listed());
        Assert.Equal("Other,Quest", Saved());
        // Deleting removes the story file as well as its save list entry.
        Assert.False(File.Exists(Path.Combine(dataPath, "Alpha.txt")));
    }

    [Fact]
    public void EditorCopiesAnEditableStoryAndOpensTheCopy()
    {
        string chapter = Chapter("One", "", Start("Start"), End("End"));
        Story("Quest", chapter, "'editable':true,");
        Story("Alpha", chapter);
        SignUpAndLogIn();
        player.Click("Editor");
        Assert.Equal("Quest (Local),Alpha (Local)", Listed());
        // Only the editable story offers Copy.
        Assert.Single(Regex.Matches(player.Show(), "\\[button\\] \"Copy\""));
        player.Click("Copy");
        Assert.Contains("\"Copy this game?\"", player.Show());
        player.Click("Yes");
        // The copy is saved under the title with _copy appended, the editor opens it, and the
        // story list closes.
        Assert.Contains("\"title\":\"Quest_copy\"", StoryFile("Quest_copy"));
        Assert.Equal("Quest_copy", EditorHandler.Instance.GetStory().title);
        Assert.DoesNotContain("StoryList", player.Show());
    }

    // Where the data path holds the app's folder, the game keeps its stories and their list in Documents beside it.
    [Fact]
    public void EditorSavesListsAndCopiesInDocumentsWhereTheDataPathHoldsTheAppFolder()
    {
        string documents = Path.Combine(dataPath, "Documents");
        Directory.CreateDirectory(documents);
        // A new console is started on a data path inside cgd4e.app, so stories go to the Documents
        // folder created beside that folder.
        player = PlayerConsole.Start(Path.Combine(dataPath, "cgd4e.app", "Data"));
        SignUpAndLogIn();
        player.Click("Editor");
        player.Click("New");
        player.Click("Settings");
        // The title is typed in settings; going to the menu and answering Yes saves the story so
        // it is listed.
        player.Type("StoryTitle", "Quest");
        player.Click("Close settings");
        player.Click("Menu");
        player.Click("Yes");
        Assert.Equal("Quest (Local)", Listed());
        player.Click("Copy");
        player.Click("Yes");
        Assert.Equal("Quest_copy", EditorHandler.Instance.GetStory().title);
        Assert.True(File.Exists(Path.Combine(documents, "Quest_copy.txt")));
    }

    [Fact]
    public void PlayingAStoryOfTwoChaptersToItsEnd()
    {
        // Chapter one's start card adds 10 Gold on the left; chapter two follows once End is
        // passed.
        Story("Quest", Chapter("One", "", Start("Start", ",'LeftResourceChange':[" + Change("Gold", 10, OperatorType.Plus) + "]"), End("End"))
            + "," + Chapter("Two", "", Start("Start2"), End("End2")), "'resources':[" + Gold + "],");
        Play("Quest");
        string shown = player.Show();
        Assert.Contains("/Title \"Start\"", shown);
        Assert.DoesNotContain("SaveGamesPanel", shown);
        Assert.Equal("Gold=50", Counters());
        player.Swipe(true);
        Assert.Contains("/MainText \"Start went left\"", player.Show());
        // The left resolution applies its effect: 50 + 10 gives 60.
        Assert.Equal("Gold=60", Counters());
        player.Swipe(true);
        Assert.Equal("End", Front());
        player.Swipe(true);
        Assert.Equal("Start2", Front());
        // From Start2, one right answer reaches End2.
        Assert.Equal("End2", Choose(false));
        // Reaching the last chapter's end marks the file as played.
        Assert.Contains("\"played\":true", StoryFile("Quest"));
        player.Swipe(false);
        // Swiping the last end card stays in the Test_Till scene and shows the story list again.
        Assert.Equal("Test_Till", SceneManager.GetActiveScene().name);
        Assert.Equal("Quest (Local)", Listed());
    }

    [Fact]
    public void EffectsChangeCountersRoundedInsideBoundsAndABoundBringsItsEndCard()
    {
        // A, B, D and E start at 10 and C at 40, all within 0..100.
        string res = string.Join(",", "ABCDE".Select(n => "{'name':'" + n + "','value':" + (n == 'C' ? 40 : 10) + ",'minValue':0,'maxValue':100,'isPublic':true}"));
        string effects = string.Join(",", Change("A", 2.5f, OperatorType.Plus), Change("B", 30, OperatorType.Minus), Change("C", 3, OperatorType.Multiply), Change("D", 3, OperatorType.Divide), Change("E", 7, OperatorType.Set));
        // Hidden has no isPublic, and only A to E show as counters.
        Story("Quest", Chapter("One", "", Start("Start", ",'LeftResourceChange':[" + effects + "]"), Card("Gate", 1, ",'isDefaultKey':true"), End("End")),
            "'resources':[" + res + ",{'name':'Hidden','value':1,'minValue':0,'maxValue':9}],'endCards':[" + Card("Broke", 2, Needs("B", Requirement.RequirementType.MAXIMUM, 0)) + "],");
        Play("Quest");
        Assert.Equal("A=10,B=10,C=40,D=10,E=10", Counters());
        // A is 10 + 2.5 = 12.5, B is 10 - 30 clamped to 0, C is 40 * 3 = 120 clamped to 100, D is
        // 10 / 3 shown as 3.33, and E is set to 7.
        player.Swipe(true);
        // B reaches its minimum first; the effects after it still apply.
        Assert.Equal("A=12.5,B=0,C=100,D=3.33,E=7", Counters());
        // The stored value is rounded to two places too, not only the shown text.
        Assert.Equal(3.33f, GameManager.Instance.resourceManager.resources[3].value);
        player.Swipe(true);
        // B is now 0, so Broke's maximum-0 requirement holds and the end card comes before the
        // Gate step.
        Assert.Equal("Broke", Front());
        player.Swipe(true);
        Assert.Equal("Quest (Local)", Listed());
    }

    [Fact]
    public void NextCardComesByEndCardsDeckRequirementsFlagsAndKeySteps()
    {
        // Dragon needs the Brave flag and adds 20 Gold on the left, Rich needs at least 60 Gold,
        // and Mouse has no conditions.
        string deck = string.Join(",", Card("Dragon", 3, ",'requiredFlags':[{'name':'Brave','isPublic':true}],'LeftResourceChange':[" + Change("Gold", 20, OperatorType.Plus) + "]"),
            Card("Rich", 3, Needs("Gold", Requirement.RequirementType.MINIMUM, 60)), Card("Mouse"));
        // The key step offers Gate as its default and Vault, which needs at least 70 Gold and adds
        // 20 more on the left.
        string gate = Card("Gate", 1, ",'isDefaultKey':true") + "," + Card("Vault", 1, Needs("Gold", Requirement.RequirementType.MINIMUM, 70) + ",'LeftResourceChange':[" + Change("Gold", 20, OperatorType.Plus) + "]");
        Story("Quest", Chapter("One", deck, Start("Start", ",'LeftflagChange':[{'name':'Brave','isPublic':true}]"), gate, End("End")),
            "'resources':[" + Gold + "],'flags':[{'name':'Brave','isPublic':false}],'endCards':[" + Card("Legend", 2, Needs("Gold", Requirement.RequirementType.MINIMUM, 90)) + "],");
        Play("Quest");
        // Left raises Brave: the flagged Dragon is favoured, then Rich once Gold is 70; each is
        // played once, then the key step's card whose requirement holds, then the end card whose
        // conditions hold.
        Assert.Equal("Dragon", Choose(true));
        Assert.Equal("Rich", Choose(true));
        Assert.Equal("Mouse", Choose(true));
        Assert.Equal("Vault", Choose(true));
        Assert.Equal("Legend", Choose(true));
        // Leaving Legend returns to the list, and the story is started again from there.
        player.Swipe(true);
        player.Click("Quest (Local)");
        // Right leaves Brave down and Gold at 50: only Mouse can come, then the default key card.
        Assert.Equal("Mouse", Choose(false));
        Assert.Equal("Gate", Choose(false));
        Assert.Equal("End", Choose(false));
    }

    [Fact]
    public void ExitAndMenuButtonsLeaveThePlayScene()
    {
        SignUpAndLogIn();
        player.Click("Play");
        Assert.Equal("Test_Till", SceneManager.GetActiveScene().name);
        // Exit asks first; Cancel keeps the player in the play scene.
        player.Click("Exit");
        Assert.Contains("\"Quit?\"", player.Show());
        player.Click("Cancel");
        Assert.DoesNotContain("Quit?", player.Show());
        Assert.Equal("Test_Till", SceneManager.GetActiveScene().name);
        player.Click("Exit");
        player.Click("Yes");
        Assert.Equal("StartScreen", SceneManager.GetActiveScene().name);
        player.Click("Editor");
        Assert.Equal("Editor", SceneManager.GetActiveScene().name);
        player.Click("Back to menu");
        player.Click("Play");
        player.Click("Back to menu");
        Assert.Equal("StartScreen", SceneManager.GetActiveScene().name);

        player.Click("Play");
        // BackToMenu(true) asks before leaving, while BackToMenu(false) leaves without asking.
        Object.FindObjectOfType<ActionButton>().BackToMenu(true);
        Assert.Contains("\"Quit?\"", player.Show());
        Assert.Equal("Test_Till", SceneManager.GetActiveScene().name);
        player.Click("Yes");
        Assert.Equal("StartScreen", SceneManager.GetActiveScene().name);
        player.Click("Play");
        Object.FindObjectOfType<ActionButton>().BackToMenu(false);
        player.Show();
        Assert.Equal("StartScreen", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void HoldingTheCardPreviewsTheChosenSidesEffects()
    {
        string res = string.Join(",", "ABCD".Select(n => "{'name':'" + n + "','value':10,'minValue':0,'maxValue':100,'isPublic':true}"));
        string effects = string.Join(",", Change("A", 3, OperatorType.Plus), Change("B", 3, OperatorType.Minus), Change("C", 2, OperatorType.Multiply), Change("D", 2, OperatorType.Divide));
        Story("Quest", Chapter("One", "", Start("Start", ",'LeftResourceChange':[" + effects + "],'RightResourceChange':[" + Change("A", 5, OperatorType.Minus) + "]"), End("End")), "'resources':[" + res + "],");
        Play("Quest");
        // Dragging left previews the left effects on the counters: 10 + 3, 10 - 3, 10 * 2, 10 / 2.
        player.Drag(true);
        Assert.Equal("A=13,B=7,C=20,D=5", Counters());
        // Dragging right replaces that preview with the right side's: only A becomes 5, and the
        // rest return to 10.
        player.Drag(false);
        Assert.Equal("A=5,B=10,C=10,D=10", Counters());
        // Swiping right applies the same values the right preview showed.
        player.Swipe(false);
        Assert.Equal("A=5,B=10,C=10,D=10", Counters());
        // The resolution card shown next changes nothing, so holding it previews nothing.
        player.Drag(true);
        Assert.Equal("A=5,B=10,C=10,D=10", Counters());
    }
}
