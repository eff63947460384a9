/*
 * Converts stories between SimpleJSON trees and Story objects in both directions, and writes the
 * resulting text to one file per title. FromJSON walks the parsed tree from the top down,
 * rebuilding resources, flags, series steps and chapters, and hands every card node to ReadCard.
 * ToJson mirrors this through WriteChapters and WriteCard, using the same key names so that a
 * written story parses back. ToJson and SetStoryPlayed both pass the title through StoryFilePath,
 * which rejects titles that resolve outside the story folder. The basicMode flag changes the
 * chapter layout on both sides: key steps are written only outside basic mode and are rebuilt from
 * the start and end cards inside it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameSparks.Core;
using SimpleJSON;
using UnityEngine;
using Task = System.Threading.Tasks.Task;

/// <summary>
///     this script is used to convert json files to storys and back. This enables the use of Story as objects in unity as
///     well has them being easily storable in JSON files
/// </summary>
public class JSONConverter
{
    /// <summary>
    /// creates a story object from a json string
    /// element for element this methods goes through the json and creates the corresponding entries within the story object
    /// </summary>
    /// <param name="json">string in json format that describes a story</param>
    /// <returns></returns>
    public Story FromJSON(string json)
    {
        Debug.Log(json);
        var jsonNode = JSON.Parse(json);

        
        //from here on out the json is parsed im hopefully in understandable way      
        var storyTitle = (string) jsonNode["title"];
        var storyDescription = (string) jsonNode["description"];
        var storyAuthor = (string) jsonNode["author"];
        // Title, description and author go through the constructor, and the other story fields are
        // set afterwards, so every top-level key is read from the same root node.
        var story = new Story(storyTitle, storyDescription, storyAuthor);
        story.credits = (string) jsonNode["credits"];
        story.category = (string) jsonNode["category"];
        story.editable = (bool) jsonNode["editable"];
        story.basicMode = (bool) jsonNode["basicMode"];
        story.played = (bool) jsonNode["played"];
        // The font size is read with AsInt, matching the plain integer that ToJson stores under
        // fontSize.
        story.fontSize = jsonNode["fontSize"].AsInt;
        var ressources = new List<Resource>();
        var flags = new List<Flag>();
        var resourceNode = jsonNode["resources"];
        var flagNode = jsonNode["flags"];
        // End cards come first and are read as whole cards through ReadCard, the same way as
        // chapter and series cards.
        for (var i = 0; i < jsonNode["endCards"].Count; i++)
        {
            var endCardNode = jsonNode["endCards"][i];
            story.endCards.Add(ReadCard(endCardNode));
        }
        // Each resources entry carries value, minValue, maxValue and isPublic. It is the same
        // shape that WriteGlobalRessources produces from a Settings.GlobalResource, so the bounds
        // survive a round trip.
        for (var i = 0; i < resourceNode.Count; i++)
        {
            var resource = resourceNode[i];
            var res = ReadGlobalResource((string) resource["name"], (float) resource["value"],
                (float) resource["minValue"], (float) resource["maxValue"], (bool) resource["isPublic"]);
            ressources.Add(res);
        }
        story.globalResources = ressources;

        // Global flags keep their raised state from the file. Files written by ToJson always hold
        // false here, because WriteGlobalFlags writes raised as false.
        for (var i = 0; i < flagNode.Count; i++)
        {
            var flagEntry = flagNode[i];
            var flag = ReadGlobalFlag((string) flagEntry["name"], (bool) flagEntry["isPublic"], (bool)flagEntry["raised"]);
            flags.Add(flag);
        }

        // Each seriesCards entry is an object whose cards array forms one series step. The steps
        // are appended in file order, so step i in the file becomes seriesSteps[i].
        for (var i = 0; i < jsonNode["seriesCards"].Count; i++)
        {
            var cards = jsonNode["seriesCards"][i]["cards"];
            var seriesStep = new List<Card>();
            for (var z = 0; z < cards.Count; z++)
            {
                seriesStep.Add(ReadCard(cards[z]));
                Debug.Log(seriesStep[z].title);
            }

            story.seriesSteps.Add(seriesStep);
        }

        story.globalFlags = flags;
        // Chapters are built completely, with start card, end card, normal deck and key steps,
        // before AddChapter receives them.
        for (var i = 0; i < jsonNode["chapters"].Count; i++)
        {
            var chapterNode = jsonNode["chapters"][i];
           var endCard = ReadCard(chapterNode["endCard"]);
            var chapter = new Chapter((string) chapterNode["title"], null, null, null);
            chapter.endKeyCard = ReadCard(chapterNode["endCard"]);
            chapter.startKeyCard = ReadCard(chapterNode["startCard"]);
            // The constructor receives nulls for the decks and cards, so a fresh Deck is created
            // here before normalDeck cards are added one at a time.
            chapter.normalDeck = new Deck();
            for (var k = 0; k < chapterNode["normalDeck"].Count; k++)
                chapter.normalDeck.AddCard(ReadCard(chapterNode["normalDeck"][k]));
            // Outside basic mode the key steps come straight from the keysteps array, each entry's
            // cards list becoming one step. ToJson writes that array only outside basic mode.
            if (!story.basicMode)
                for (var j = 0; j < chapterNode["keysteps"].Count; j++)
                {
                    var keystepsNode = chapterNode["keysteps"][j]["cards"];
                    var keystep = new List<Card>();
                    for (var z = 0; z < keystepsNode.Count; z++)
                    {
                        var cardNode = keystepsNode[z];
                        keystep.Add(ReadCard(cardNode));
                    }

                    chapter.keySteps.Add(keystep);
                }
            else
            {
                // Basic mode stores no keysteps array, so exactly two steps are rebuilt: one
                // holding the start card and one holding the end card. WriteChapters then finds
                // keySteps[0][0] and an end card again on the next save.
                var firstStepList = new List<Card>();
                var endStepList = new List<Card>();
                firstStepList.Add(chapter.startKeyCard);
                endStepList.Add(chapter.endKeyCard);
                chapter.keySteps.Add(firstStepList);
                chapter.keySteps.Add(endStepList);
                
                
            }
            story.AddChapter(chapter);
        }

        return story;
    }

    /// <summary>
    /// Rebuilds one card from its node using the key names written by WriteCard, including their
    /// exact capitalisation such as LeftflagChange versus LeftResourceChange. Flags, requirements
    /// and resource changes are read into fresh lists before the Card is assembled.
    /// </summary>
    private Card ReadCard(JSONNode card)
    {
        var cardFlags = new List<Flag>();
        var requirements = new List<Requirement>();
        for (var i = 0; i < card["requiredFlags"].Count; i++)
        {
            var cardFlag = card["requiredFlags"][i];
            // Required flags are read only by name and isPublic, so each one comes back as a new
            // local flag.
            var flag = ReadLocalFlag((string) cardFlag["name"], (bool) cardFlag["isPublic"]);
            cardFlags.Add(flag);
        }

        for (var i = 0; i < card["resourceRequirement"].Count; i++)
        {
            var reqObj = card["resourceRequirement"][i];
            // The requirement type is stored as the integer value of Requirement.RequirementType
            // and is cast back here.
            var type = (int) reqObj["type"];
            var requirement =
                new Requirement((Requirement.RequirementType) type, (string) reqObj["name"], 0f, 0f);
            // A BRACKET requirement takes its range from min and max and leaves Value unset. Every
            // other type takes a single value, matching the branch in WriteCard.
            if (requirement.type == Requirement.RequirementType.BRACKET)
            {
                requirement.MinValue = (float) reqObj["min"];
                requirement.MaxValue = (float) reqObj["max"];
            }
            else
            {
                requirement.Value = (float) reqObj["value"];
            }

            requirements.Add(requirement);
        }

        // The card type is stored as the integer value of CardType. The texts are passed
        // positionally as title, text, leftText and rightText.
        var c = new Card((CardType)card["type"].AsInt, (string)card["title"], (string)card["text"],
            (string)card["leftText"], (string)card["rightText"], requirements, cardFlags);
        c.isDefaultCard = (bool) card["isDefaultKey"];
        c.isEndKey = (bool) card["isEndKey"];
        c.isStartKey = (bool) card["isStartKey"];
        c.requiredFlags = cardFlags;
        c.enableChoices = (bool) card["enableChoices"];
        c.piktogram = (string) card["piktogram"];
        
        var ressourceChanges = new List<Resource>();
        var ressourceChangesRight = new List<Resource>();
        var cardFlagChange = new List<Flag>();
        var cardRightFlagChange = new List<Flag>();
        for (var i = 0; i < card["LeftflagChange"].Count; i++)
        {
            var flagChange = card["LeftflagChange"][i];
            cardFlagChange.Add(ReadLocalFlag((string) flagChange["name"], (bool) flagChange["isPublic"]));
        }

        // Each resource change keeps its name, value and operator. For example, a stored type of 1
        // becomes (OperatorType)1, the same integer WriteCard took from operatorType.
        for (var i = 0; i < card["LeftResourceChange"].Count; i++)
        {
            var resourceChange = card["LeftResourceChange"][i];
            var resource = ReadLocalResource((string) resourceChange["name"], (float) resourceChange["value"]);
            var type = (int) resourceChange["type"];
            resource.operatorType = (OperatorType) type;
            ressourceChanges.Add(resource);
        }

        for (var i = 0; i < card["RightflagChange"].Count; i++)
        {
            var flagChange = card["RightflagChange"][i];
            cardRightFlagChange.Add(ReadLocalFlag((string) flagChange["name"], (bool) flagChange["isPublic"]));
        }

        for (var i = 0; i < card["RightResourceChange"].Count; i++)
        {
            var resourceChange = card["RightResourceChange"][i];
            var resource = ReadLocalResource((string) resourceChange["name"], (float) resourceChange["value"]);
            var type = (int) resourceChange["type"];
            resource.operatorType = (OperatorType) type;
            Debug.Log("TYPE" + resource.operatorType);
            ressourceChangesRight.Add(resource);
        }

        // Each resolution takes its title from leftText or rightText and its body from
        // leftResolution or rightResolution, which matches how WriteCard splits resolution.title
        // and resolution.text into those keys.
        c.leftResolution = new Resolution((string) card["leftText"], (string) card["leftResolution"], cardFlagChange,
            ressourceChanges);
        c.rightResolution = new Resolution((string) card["rightText"], (string) card["rightResolution"],
            cardRightFlagChange, ressourceChangesRight);
        // The image key holds the container id written by WriteCard, and the container is looked
        // up again through the ImageManager singleton, which must already exist when a story is
        // loaded.
        c.image = ImageManager.Instance.FindImageContainer((string) card["image"]);
        return c;
    }

    /// <summary>
    /// Re-parses a stored story, sets its played value and overwrites the file. The title inside
    /// the JSON, not a parameter, decides which file is written, and StoryFilePath throws if that
    /// title leaves the folder.
    /// </summary>
    public void SetStoryPlayed(string jsonString,bool played)
    {
        var jsonNode = JSON.Parse(jsonString);
        jsonNode["played"] = played;
        File.WriteAllText(StoryFilePath(Application.persistentDataPath.Replace("cgd4e.app/Data", "/Documents/"), (string) jsonNode["title"]), jsonNode.ToString());
    }

    /// <summary>
    /// Joins folder, title and ".txt", then checks that the resolved path still lies under the
    /// resolved folder. For example, folder "/docs" with title "../x" resolves to "/x.txt", which
    /// does not start with "/docs/", so an ArgumentException is thrown.
    /// </summary>
    public static string StoryFilePath(string folder, string title)
    {
        var path = folder + "/" + title + ".txt";
        // The separator is trimmed and then appended once, so "/docs" and "/docs/" both become
        // "/docs/". This keeps a sibling such as "/docs2/a.txt" from passing the prefix test, and
        // an empty folder is measured against the current directory.
        var basePath = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder)
            .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
        // The comparison is ordinal, so the case of the path must match the folder exactly. The
        // unresolved path is returned, not the full one.
        if (!Path.GetFullPath(path).StartsWith(basePath, StringComparison.Ordinal))
            throw new ArgumentException("Story title does not form a file name inside the story folder.", "title");
        return path;
    }

    /// <summary>
    /// Global resources also carry bounds and visibility, while local ones made by
    /// ReadLocalResource have only a name and a value.
    /// </summary>
    private Resource ReadGlobalResource(string name, float value, float minValue, float maxValue, bool isPublic)
    {
        var resource = new Resource(name, value);
        resource.MinValue = minValue;
        resource.MaxValue = maxValue;
        resource.isPublic = isPublic;
        return resource;
    }

    /// <summary>
    /// Unlike ReadLocalFlag, this also restores the raised state stored with the flag.
    /// </summary>
    private Flag ReadGlobalFlag(string name, bool isPublic, bool isRaised)
    {
        var flag = new Flag(name, isPublic);
        flag.raised = isRaised;
        return flag;
    }

    private Flag ReadLocalFlag(string name, bool isPublic)
    {
        return new Flag(name, isPublic);
    }

    /// <summary>
    ///     this function reads a resource from a json element. it is a helper function for the FromJSON() function
    /// </summary>
    /// <param name="name"></param>
    /// <param name="value"></param>
    /// <returns></returns>
    private Resource ReadLocalResource(string name, float value)
    {
        return new Resource(name, value);
    }

    /// <summary>
    ///     this method creates a json string from a story object
    /// </summary>
    /// <param name="story"></param>
    /// <returns></returns>
    public string ToJson(Story story, List<Settings.GlobalFlag> flags, List<Settings.GlobalResource> ressources)
    {
        JSONNode jsonNode = new JSONObject();
        jsonNode["title"] = story.title;
        jsonNode["basicMode"] = story.basicMode;
        jsonNode["description"] = story.description;
        jsonNode["credits"] = story.credits;
        jsonNode["category"] = story.category;
        jsonNode["editable"] = story.editable;
        // The author is always the current display name, not story.author. Appending string.Empty
        // turns a null name into an empty string.
        jsonNode["author"] = GSparks.Instance.DisplayName+ string.Empty;
        jsonNode["played"] = story.played;
        jsonNode["fontSize"] = story.fontSize;
        // Indexing a missing key and calling Add creates the array on first use. If a list is
        // empty the key is never written, and FromJSON then reads a count of zero for it.
        for (var i = 0; i < ressources.Count; i++) jsonNode["resources"].Add(WriteGlobalRessources(ressources[i]));

        for (var i = 0; i < flags.Count; i++) jsonNode["flags"].Add(WriteGlobalFlags(flags[i]));

        //write chapters
        for (var i = 0; i < story.chapters.Count; i++) jsonNode["chapters"].Add(WriteChapters(story.chapters[i], story.basicMode));

        for (var i = 0; i < story.endCards.Count; i++) jsonNode["endCards"].Add(WriteCard(story.endCards[i]));

        // Series steps are written as seriesCards[i].cards, one object per step, which is the
        // nesting FromJSON reads back.
        for (var i = 0; i < story.seriesSteps.Count; i++)
        for (var j = 0; j < story.seriesSteps[i].Count; j++)
            jsonNode["seriesCards"][i]["cards"].Add(WriteCard(story.seriesSteps[i][j]));

        var json = jsonNode.ToString();

        // The story is saved to the story folder, where the story list reads it, under its title
        // plus ".txt". A title that leaves the folder throws before anything is written.
        File.WriteAllText(StoryFilePath(Application.persistentDataPath.Replace("cgd4e.app/Data", "/Documents/"), story.title), json);
        Debug.Log(json);
        return json;
    }

    /// <summary>
    ///     this function serializes a single resource into the json format
    /// </summary>
    /// <param name="ressource">the resource to be serialized</param>
    /// <returns>a json element containing the resources properties</returns>
    private JSONNode WriteGlobalRessources(Settings.GlobalResource ressource)
    {
        JSONNode jsonnode = new JSONObject();
        jsonnode.Add("name", ressource.GetName());
        jsonnode.Add("value", ressource.StartValue());
        jsonnode.Add("maxValue", ressource.Max());
        jsonnode.Add("minValue", ressource.Min());
        jsonnode.Add("isPublic", ressource.isPublic());

        return jsonnode;
    }

    private JSONNode WriteGlobalFlags(Settings.GlobalFlag flag)
    {
        JSONNode jsonNode = new JSONObject();

        jsonNode.Add("name", flag.GetName());
        jsonNode.Add("isPublic", flag.isPublic());
        jsonNode.Add("raised", false);
        return jsonNode;
    }

    /// <summary>
    ///     this function serializes a chapter object to json format
    /// </summary>
    /// <param name="c">the chapter to be serialized</param>
    /// <param name="basicMode">if the story should be genereated in basic mode</param>
    /// <returns></returns>
    private JSONNode WriteChapters(Chapter c, bool basicMode)
    {
        JSONNode jsonNode = new JSONObject();
        jsonNode.Add("title", c.title);
        jsonNode.Add("startCard", WriteCard(c.keySteps[0][0]));
        // The end card is the first card flagged isEndKey, taken from the first key step that
        // holds one. When no step has such a card, the first card of the last key step is
        // written, as play falls back to it.
        var endKeyStep = c.keySteps.Find(key => key.Find(card => card.isEndKey) != null);
        // For key steps [[S],[X,E],[F]] with only E flagged as the end key, E is written. With no
        // flagged card, F is written.
        jsonNode.Add("endCard", WriteCard(endKeyStep != null ? endKeyStep.Find(card => card.isEndKey) : c.keySteps.Last()[0]));
        var normalCardNodes = new JSONArray();
        for (var i = 0; i < c.normalDeck.cards.Count; i++) normalCardNodes.Add(WriteCard(c.normalDeck.cards[i]));

        jsonNode.Add("normalDeck", normalCardNodes);
        // In basic mode the key steps are left out entirely, because FromJSON rebuilds them from
        // startCard and endCard alone.
        if (!basicMode)
            for (var i = 0; i < c.keySteps.Count; i++)
            for (var j = 0; j < c.keySteps[i].Count; j++)
                jsonNode["keysteps"][i]["cards"].Add(WriteCard(c.keySteps[i][j]));

        return jsonNode;
    }

    /// <summary>
    /// writes a json node from a card object
    /// </summary>
    /// <param name="c">the card object</param>
    /// <returns>the card in json format</returns>
    private JSONNode WriteCard(Card c)
    {
        JSONNode jsonNode = new JSONObject();

        var enumType = (int) c.type;
        jsonNode.Add("isDefaultKey", c.isDefaultCard);
        jsonNode.Add("isEndKey", c.isEndKey);
        jsonNode.Add("isStartKey", c.isStartKey);
        jsonNode.Add("type", enumType);
        jsonNode.Add("title", c.title);
        jsonNode.Add("text", c.Text);
        jsonNode.Add("leftResolution", c.leftResolution.text);
        jsonNode.Add("rightResolution", c.rightResolution.text);
        jsonNode.Add("leftText", c.leftResolution.title);
        jsonNode.Add("rightText", c.rightResolution.title);
        jsonNode["enableChoices"] = c.enableChoices;
        jsonNode["piktogram"] = c.piktogram;
        // The image key is omitted when the card has no image.
        if (c.image != null)
            jsonNode["image"] = c.image.id;
        

        var leftFlagChanges = new JSONArray();
        for (var i = 0; i < c.leftResolution.flagChange.Count; i++)
        {
            JSONNode flag = new JSONObject();
            flag.Add("name", c.leftResolution.flagChange[i].name);
            flag.Add("isPublic", c.leftResolution.flagChange[i].isPublic);
            // Flag changes are stored with an isRaised key, and ReadCard reads only name and
            // isPublic from these entries.
            flag.Add("isRaised", c.leftResolution.flagChange[i].raised);
            leftFlagChanges.Add(flag);
        }

        jsonNode.Add("LeftflagChange", leftFlagChanges);

        var rightFlagChange = new JSONArray();
        for (var i = 0; i < c.rightResolution.flagChange.Count; i++)
        {
            JSONNode flag = new JSONObject();
            flag.Add("name", c.rightResolution.flagChange[i].name);
            flag.Add("isPublic", c.rightResolution.flagChange[i].isPublic);
            flag.Add("isRaised", c.rightResolution.flagChange[i].raised);
            rightFlagChange.Add(flag);
        }

        jsonNode.Add("RightflagChange", rightFlagChange);

        var rightResourceChanges = new JSONArray();
        // The resource changes are copied into a list so they can be indexed by position, and the
        // operator is stored as its integer value.
        var rRChanges = c.rightResolution.resourceChange.ToList();
        for (var i = 0; i < c.rightResolution.resourceChange.Count; i++)
        {
            JSONNode ressourceChange = new JSONObject();
            ressourceChange.Add("name", rRChanges[i].name);
            ressourceChange.Add("value", rRChanges[i].Value);
            ressourceChange.Add("type", (int) rRChanges[i].operatorType);
            rightResourceChanges.Add(ressourceChange);
        }

        jsonNode.Add("RightResourceChange", rightResourceChanges);

        var leftResourceChanges = new JSONArray();
        var lRChanges = c.leftResolution.resourceChange.ToList();
        for (var i = 0; i < c.leftResolution.resourceChange.Count; i++)
        {
            JSONNode ressourceChange = new JSONObject();
            ressourceChange.Add("name", lRChanges[i].name);
            ressourceChange.Add("value", lRChanges[i].Value);
            ressourceChange.Add("type", (int) lRChanges[i].operatorType);
            leftResourceChanges.Add(ressourceChange);
        }

        jsonNode.Add("LeftResourceChange", leftResourceChanges);

        var requirements = new JSONArray();
        for (var i = 0; i < c.resourceRequirements.Count; i++)
        {
            JSONNode req = new JSONObject();
            req.Add("name", c.resourceRequirements[i].name);
            req.Add("type", (int) c.resourceRequirements[i].type);
            // The BRACKET case stores min and max and omits value, and every other type stores
            // only value. This mirrors the branch in ReadCard.
            if (c.resourceRequirements[i].type == Requirement.RequirementType.BRACKET)
            {
                req.Add("min", c.resourceRequirements[i].MinValue);
                req.Add("max", c.resourceRequirements[i].MaxValue);
            }
            else
            {
                req.Add("value", c.resourceRequirements[i].Value);
            }

            requirements.Add(req);
        }

        jsonNode.Add("resourceRequirement", requirements);

        var cardFlags = new JSONArray();
        for (var i = 0; i < c.requiredFlags.Count; i++)
        {
            JSONNode f = new JSONObject();
            f.Add("name", c.requiredFlags[i].name);
            f.Add("isPublic", c.requiredFlags[i].isPublic);
            f.Add("raised", c.requiredFlags[i].raised);
           cardFlags.Add(f);
        }

        jsonNode.Add("requiredFlags", cardFlags);

        return jsonNode;
    }
}
