/*
 * Exercises game parts through their own calls: requirement checks, the story file written by the
 * JSON converter and read back, refusal of titles that resolve outside the data path, binary save
 * games, the auto-save interval, the word, number and letter values, RTData vectors, audio and
 * image ids, and the GameSparks platform glue. Builders at the top make cards, requirements and a
 * two-chapter story that uses every card feature. The Describe overloads flatten a story into one
 * string, so two stories compare with a single equality. The constructor builds the resource and
 * flag settings that ToJson takes next to the story.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using GameSparks.Api.Messages;
using GameSparks.Api.Requests;
using GameSparks.Core;
using GameSparks.Platforms;
using GameSparks.RT;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Parts that callers use directly, tested through the game's own classes.
public class PartsTests : GameTest
{
    /// <summary>
    /// One global resource, Gold, whose input fields hold start 5 and bounds 0 to 20; the
    /// round-trip test expects exactly these values back from FromJSON.
    /// </summary>
    readonly List<Settings.GlobalResource> resources;
    /// <summary>
    /// One global flag, met, whose public state comes from a toggle.
    /// </summary>
    readonly List<Settings.GlobalFlag> flags;

    public PartsTests()
    {
        resources = new List<Settings.GlobalResource> { new Settings.GlobalResource {
            resource = new Resource("Gold", 5) { isPublic = true },
            field = Field("Gold"), minField = Field("0"), maxField = Field("20"), startValue = Field("5") } };
        // The flag reads its public state from a Toggle, so a live toggle is created and switched
        // on.
        var toggle = new GameObject("Public").AddComponent<Toggle>();
        toggle.isOn = true;
        flags = new List<Settings.GlobalFlag> { new Settings.GlobalFlag { field = Field("met"), toggle = toggle } };
    }

    /// <summary>
    /// Makes a UI InputField named after its text and filled with it, because the settings hold
    /// their values in input fields.
    /// </summary>
    static InputField Field(string text)
    {
        var field = new GameObject(text).AddComponent<InputField>();
        field.text = text;
        return field;
    }

    /// <summary>
    /// Derives every text from the title: Gate gives text "Gate text" and resolutions "Gate went
    /// left" and "Gate went right". Flag and resource lists start empty so callers can add to them.
    /// </summary>
    static Card NewCard(CardType type, string title, params Requirement[] requirements)
    {
        var card = new Card(type, title, title + " text", "Left", "Right", requirements, new List<Flag>());
        card.leftResolution = new Resolution("Left", title + " went left", new List<Flag>(), new List<Resource>());
        card.rightResolution = new Resolution("Right", title + " went right", new List<Flag>(), new List<Resource>());
        return card;
    }

    /// <summary>
    /// Other requirement types carry one value against Gold. Need(BRACKET, 2, 5) stores 0 as the
    /// value and 2 and 5 as MinValue and MaxValue.
    /// </summary>
    static Requirement Need(Requirement.RequirementType type, float value, float max = 0)
    {
        if (type != Requirement.RequirementType.BRACKET)
            return new Requirement(type, "Gold", value);
        // A bracket keeps its bounds only, as the card view and the file do.
        return new Requirement(type, "Gold", 0) { MinValue = value, MaxValue = max };
    }

    // Two chapters; the first has three key steps (one with a default card), a deck with a requirement of each
    // type, a card with an image, a required flag, a flag effect and a resource effect of each operator; the
    // second has no card marked as its end key; the story has an end card and a series step.
    static Story TwoChapterStory(string title)
    {
        var story = new Story(title, "A short tale", "alice") { credits = "Me", category = "Fantasy", editable = true };
        // The Insert at index 1 needs keySteps to hold at least one step already; the new step
        // holds a key card and the default card.
        var one = new Chapter("One", NewCard(CardType.Start, "Dawn"), NewCard(CardType.End, "Dusk"));
        var def = NewCard(CardType.Default, "Wait");
        def.isDefaultCard = true;
        one.keySteps.Insert(1, new List<Card> { NewCard(CardType.Key, "Gate"), def });
        var market = NewCard(CardType.Normal, "Market", Need(Requirement.RequirementType.MATCH, 5),
            Need(Requirement.RequirementType.MINIMUM, 2), Need(Requirement.RequirementType.MAXIMUM, 9));
        market.enableChoices = true;
        market.piktogram = "Coin";
        market.image = new ImageContainer(new Texture2D(4, 4) { name = "Stall" }, "Stall");
        // The container goes into the shared ImageManager list as well as onto the card.
        ImageManager.Instance.images.Add(market.image);
        market.leftResolution.resourceChange.Add(new Resource("Gold", 3, OperatorType.Plus));
        market.leftResolution.resourceChange.Add(new Resource("Gold", 1, OperatorType.Minus));
        market.rightResolution.resourceChange.Add(new Resource("Gold", 2, OperatorType.Multiply));
        market.rightResolution.resourceChange.Add(new Resource("Gold", 4, OperatorType.Divide));
        // 7.5 is fractional, so Describe only matches after the round trip if the decimal part
        // survives.
        market.rightResolution.resourceChange.Add(new Resource("Gold", 7.5f, OperatorType.Set));
        market.rightResolution.flagChange.Add(new Flag("met", true));
        var thief = NewCard(CardType.Normal, "Thief", Need(Requirement.RequirementType.BRACKET, 2, 5));
        thief.requiredFlags.Add(new Flag("met", true));
        one.normalDeck = new Deck(new[] { market, thief });
        var two = new Chapter("Two", NewCard(CardType.Start, "Road"), NewCard(CardType.End, "Home"));
        two.normalDeck = new Deck(new[] { NewCard(CardType.Normal, "Inn") });
        // Describe prints isEndKey, so the file must carry false for chapter two's end card too.
        two.endKeyCard.isEndKey = false;
        story.AddChapter(one);
        story.AddChapter(two);
        story.endCards.Add(NewCard(CardType.End, "Rich", Need(Requirement.RequirementType.MINIMUM, 20)));
        story.seriesSteps.Add(new List<Card> { NewCard(CardType.Normal, "Echo") });
        return story;
    }

    /// <summary>
    /// Puts the top fields joined by "|" first, then one line per chapter, key step and deck, then
    /// the series steps separated by "/", then the end cards. Stories with the same content give
    /// the same string.
    /// </summary>
    static string Describe(Story s)
    {
        var text = new StringBuilder(string.Join("|", s.title, s.description, s.credits, s.category, s.editable, s.basicMode, s.played));
        foreach (var c in s.chapters)
        {
            text.Append("\nchapter " + c.title + " start " + Describe(c.startKeyCard) + " end " + Describe(c.endKeyCard));
            foreach (var step in c.keySteps)
                text.Append("\n step " + string.Join(" ", step.Select(Describe)));
            text.Append("\n deck " + string.Join(" ", c.normalDeck.cards.Select(Describe)));
        }
        text.Append("\nseries " + string.Join(" / ", s.seriesSteps.Select(step => string.Join(" ", step.Select(Describe)))));
        return text.Append("\nend " + string.Join(" ", s.endCards.Select(Describe))).ToString();
    }

    /// <summary>
    /// An absent image gives an empty id. Each requirement prints its type, name, value and
    /// MinValue..MaxValue. Each required flag prints its name and public state.
    /// </summary>
    static string Describe(Card c)
    {
        return string.Join("|", c.type, c.title, c.Text, c.isStartKey, c.isEndKey, c.isDefaultCard, c.enableChoices, c.piktogram, c.image == null ? "" : c.image.id,
            Describe(c.leftResolution), Describe(c.rightResolution),
            string.Join(",", c.resourceRequirements.Select(r => r.type + " " + r.name + " " + r.Value + " " + r.MinValue + ".." + r.MaxValue)),
            string.Join(",", c.requiredFlags.Select(f => f.name + " " + f.isPublic)));
    }

    /// <summary>
    /// Separates title, text, flag changes and resource changes with slashes; each change prints
    /// its name, operator and value.
    /// </summary>
    static string Describe(Resolution r)
    {
        return r.title + "/" + r.text + "/" + string.Join(",", r.flagChange.Select(f => f.name + " " + f.isPublic))
            + "/" + string.Join(",", r.resourceChange.Select(x => x.name + " " + x.operatorType + " " + x.Value));
    }

    /// <summary>
    /// With bounds 2 and 5, both 3 and 5 pass while 6 and 1 fail, so the bounds are inclusive.
    /// Fulfilled is checked with a bare number and with a Resource.
    /// </summary>
    [Fact]
    public void BracketRequirementHoldsBetweenTheBoundsTheCardViewAndTheFileStore()
    {
        var bracket = Need(Requirement.RequirementType.BRACKET, 2, 5);
        Assert.True(bracket.Fulfilled(3));
        Assert.True(bracket.Fulfilled(new Resource("Gold", 5)));
        Assert.False(bracket.Fulfilled(6));
        Assert.False(bracket.Fulfilled(new Resource("Gold", 1)));
    }

    [Fact]
    public void StoryFileWrittenByToJsonReadsBackAsTheSameStory()
    {
        // The read-back story's GetAuthor is checked against this same name.
        GSparks.Instance.DisplayName = "alice";
        var story = TwoChapterStory("Tale");
        var converter = new JSONConverter();
        string json = converter.ToJson(story, flags, resources);
        // ToJson is expected to write Tale.txt in the data path with the same text it returns.
        Assert.Equal(json, File.ReadAllText(Path.Combine(dataPath, "Tale.txt")));

        Story back = converter.FromJSON(json);
        Assert.Equal(Describe(story), Describe(back));
        Assert.Equal("alice", back.GetAuthor());
        // Global resources come back from the settings fields built in the constructor: one Gold
        // with value 5, bounds 0..20, public.
        var gold = back.globalResources.Single();
        Assert.Equal("Gold 5 0..20 True", gold.name + " " + gold.Value + " " + gold.MinValue + ".." + gold.MaxValue + " " + gold.isPublic);
        Assert.Equal("met True", string.Join(",", back.globalFlags.Select(f => f.name + " " + f.isPublic)));
    }

    [Fact]
    public void ATitleThatLeavesTheStoryFolderIsRefused()
    {
        // The random suffix makes the outside path unique, so the final File.Exists cannot see a
        // file left by another run.
        string title = "../escape-" + Guid.NewGuid().ToString("N");
        string outside = Path.GetFullPath(Path.Combine(dataPath, title + ".txt"));
        var converter = new JSONConverter();
        Assert.Throws<ArgumentException>(() => converter.ToJson(TwoChapterStory(title), flags, resources));
        // SetStoryPlayed takes story JSON, and the title alone is enough for it to refuse.
        string json = "{\"title\":\"" + title + "\"}";
        Assert.Throws<ArgumentException>(() => converter.SetStoryPlayed(json, true));

        // The same title from the cloud, copied locally.
        new RegistrationRequest().SetUserName("bob").SetPassword("pw").SetDisplayName("bob").Send(null);
        new AuthenticationRequest().SetUserName("bob").SetPassword("pw").Send(null);
        string id = null;
        new LogEventRequest().SetEventKey("SET_STORY").SetEventAttribute("FILENAME", "escape.txt").SetEventAttribute("story", json)
            .Send(r => id = r.ScriptData.GetString("id"));
        // The download must refuse the title held in the stored JSON, just like the local calls.
        Assert.Throws<ArgumentException>(() => GSparks.Instance.uploadManager.DownloadJSONFile(id, true, false));
        Assert.False(File.Exists(outside));
    }

    /// <summary>
    /// A serializable type that is not one of the game's save types. The save manager writes it but
    /// refuses to read it back, alone or in a list.
    /// </summary>
    [Serializable]
    class Outsider
    {
        public string note = "not the game's";
    }

    [Fact]
    public void SaveGamesAreWrittenAndReadBackAndOtherTypesRefused()
    {
        var manager = new SaveManager();
        string path = Path.Combine(dataPath, "saveGames.ss");
        // Reading a missing save file gives an empty list and creates the file.
        Assert.Empty(manager.GetSaveGames(path).saveGames);
        Assert.True(File.Exists(path));
        var saved = new SaveGames();
        saved.saveGames.AddRange(new[] { "Tale", "Other" });
        manager.ToBinary(saved, path);
        Assert.Equal(new[] { "Tale", "Other" }, manager.GetSaveGames(path).saveGames);

        // Writing is allowed for any serializable object; only reading checks the type.
        manager.ToBinary(new Outsider(), path);
        Assert.Throws<SerializationException>(() => manager.FromBinary<SaveGames>(path));
        manager.ToBinary(new List<Outsider> { new Outsider() }, path);
        Assert.Throws<SerializationException>(() => manager.FromBinary<List<Outsider>>(path));
    }

    [Fact]
    public void AutoSaveFiresFirstThenWaitsForItsInterval()
    {
        int saves = 0;
        // AutoSave(1) fires on the first Save and skips a second Save within its interval.
        var autoSave = new SaveManager.AutoSave(1).OnSave(() => saves++);
        autoSave.Save();
        autoSave.Save();
        Assert.Equal(1, saves);
        // With the interval at 0, the next Save after a short sleep fires again.
        autoSave.SetInterval(0);
        Thread.Sleep(20);
        autoSave.Save();
        Assert.Equal(2, saves);
    }

    [Fact]
    public void WordNumberAndLetterValues()
    {
        // word, number and letter are assigned from string, int and char.
        word hello = "Hallo";
        number hundred = 100;
        // Adding a number to a word appends its digits; adding a string concatenates it.
        Assert.Equal("Hallo100", (hello + hundred).GetValue());
        Assert.Equal("Hallo Welt", (hello + " Welt").GetValue());
        Assert.Equal("Hao", hello.Remove("ll").GetValue());
        // Upper and Lower change the word in place rather than returning a new one.
        hello.Upper();
        Assert.Equal("HALLO", hello.GetValue());
        hello.Lower();
        Assert.Equal("hallo", hello.GetValue());
        // number arithmetic gives float results: 100 + 30 is 130f.
        Assert.Equal(130f, (hundred + 30).GetValue());
        Assert.Equal(70f, (hundred - 30).GetValue());
        letter x = 'x';
        Assert.Equal('x', x.GetValue());
    }

    [Fact]
    public void RTDataKeepsVectorsByIndexAndRefusesMissingComponents()
    {
        // Each vector is stored under its own index, and the setters chain.
        var data = new RTData().SetVector2(1, new Vector2(1, 2)).SetVector3(2, new Vector3(1, 2, 3)).SetVector4(3, new Vector4(1, 2, 3, 4));
        Assert.Equal(new Vector2(1, 2), data.GetVector2(1));
        Assert.Equal(new Vector3(1, 2, 3), data.GetVector3(2));
        Assert.Equal(new Vector4(1, 2, 3, 4), data.GetVector4(3));
        // Reading fewer components than were stored gives the first ones, so index 2 read as a
        // Vector2 is (1, 2). Asking for more components than stored, or for an unset index, gives
        // null.
        Assert.Equal(new Vector2(1, 2), data.GetVector2(2));
        Assert.Null(data.GetVector3(1));
        Assert.Null(data.GetVector4(2));
        Assert.Null(data.GetVector2(9));
    }

    [Fact]
    public void AudioAndImageIdsFindTheirClipsAndImages()
    {
        AudioContainer click = AudioManager.Instance.audioList.Single(a => a.audioClip.name == "Click");
        string id = click.id.ToString();
        // The id's string form finds both the clip and its container.
        Assert.Same(click.audioClip, AudioManager.Instance.FindClip(id));
        Assert.Same(click, AudioManager.Instance.FindContainer(id));
        var card = NewCard(CardType.Normal, "Bell");
        card.audioClip = new AudioContainer(null, click.id);
        // The card's container holds only an id; SetAudioClip fills in the clip found by that id.
        card.SetAudioClip();
        Assert.Same(click.audioClip, card.audioClip.audioClip);

        // After the console starts again, Click must keep its id so stored ids still find it.
        PlayerConsole.Start(dataPath);
        Assert.Equal(click.id, AudioManager.Instance.audioList.Single(a => a.audioClip.name == "Click").id);

        ImageManager images = ImageManager.Instance;
        // Both textures are named Tree, so the ids must tell them apart by something other than
        // the name.
        Texture first = new Texture2D(4, 4) { name = "Tree" }, second = new Texture2D(4, 4) { name = "Tree" };
        images.images.Add(new ImageContainer(first));
        images.images.Add(new ImageContainer(second));
        string secondId = images.GetID(second);
        Assert.NotEqual(images.GetID(first), secondId);
        Assert.Same(second, images.FindImage(secondId));
        Assert.Same(second, images.FindImageContainer(secondId).image);
    }

    [Fact]
    public void GameSparksGlueSignsConnectsAndCarriesTypedEvents()
    {
        var platform = GSparks.Instance.GetComponent<DefaultPlatform>();
        // Compared with != rather than Assert.NotNull because UnityEngine.Object overloads == for
        // destroyed objects.
        Assert.True(platform != null);
        using (var hmac = new HMACSHA256(Encoding.UTF8.GetBytes("secret")))
            Assert.Equal(Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes("text"))), platform.MakeHmac("text", "secret"));
        string received = null;
        // The socket's message callback receives whatever MessageReceived is given; binary sockets
        // throw NotSupportedException.
        IGameSparksWebSocket socket = platform.GetSocket("wss://cloud.invalid/ws", m => received = m, null, null, null);
        socket.MessageReceived("hello");
        Assert.Equal("hello", received);
        Assert.Throws<NotSupportedException>(() => platform.GetBinarySocket("wss://cloud.invalid/ws", null, null, null, null));

        new RegistrationRequest().SetUserName("bob").SetPassword("pw").SetDisplayName("bob").Send(null);
        new AuthenticationRequest().SetUserName("bob").SetPassword("pw").Send(null);
        bool? failed = null;
        // Values containing & must come back unchanged through GET_PLAYER.
        new LogEventRequest_SET_PLAYER().Set_stories("a&b").Set_storyTitles("A&B").Set_playerName("bob").Send(r => failed = r.HasErrors);
        Assert.False(failed);
        GSData answer = null;
        new LogChallengeEventRequest_GET_PLAYER().SetChallengeInstanceId("c1").Send(r => answer = r.ScriptData);
        Assert.Equal("a&b A&B bob", answer.GetString("stories") + " " + answer.GetString("storyTitles") + " " + answer.GetString("playerName"));

        ScriptMessage_alert alert = null;
        // The listener is static, so the finally block clears it whatever Handle does.
        ScriptMessage_alert.Listener = m => alert = m;
        try
        {
            // Handle dispatches on the @class field and returns true when a message type takes the
            // data.
            Assert.True(GSMessage.Handle(new GSRequestData().AddString("@class", ".ScriptMessage_alert").AddString("message", "Hi")));
        }
        finally
        {
            ScriptMessage_alert.Listener = null;
        }
        Assert.Equal("Hi", alert.BaseData.GetString("message"));
    }
}
