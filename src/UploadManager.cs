using System.IO;
using System.Linq;
using GameSparks.Api.Requests;
using SimpleJSON;
using UnityEngine;

/// <summary>
/// Sends stories to the cloud (SET_STORY) and fetches them back (GET_STORY) to play them, open
/// them in the editor or copy them locally.
/// </summary>
public class UploadManager : MonoBehaviour
{
    /// <summary>
    /// Uploads the story as TITLE.txt and puts the id the cloud answers into the player's cloud
    /// list. A null json (SaveStory found no title and said so) sends nothing.
    /// </summary>
    public void UploadJSONFile(string json, string title, string description, string category)
    {
        if (json == null)
        {
            return;
        }

        new LogEventRequest()
            .SetEventKey("SET_STORY")
            .SetEventAttribute("FILENAME", title + ".txt")
            .SetEventAttribute("description", description)
            .SetEventAttribute("category", category)
            .SetEventAttribute("story", json)
            .Send((response) =>
            {
                if (response.HasErrors)
                {
                    Debug.LogError(response.Errors.JSON);
                    return;
                }

                string id = response.ScriptData.GetString("id");
                // Uploading the same title again replaces the story, so its id may be listed already.
                if (!(GSparks.Instance.downloadedStoriesIds ?? string.Empty).Split('&').Contains(id))
                {
                    GSparks.Instance.AddCloudStory(id, title);
                }
            });
    }

    /// <summary>
    /// Fetches the story of that id. toEditor opens it in the editor, otherwise it is played;
    /// copyLocally first saves it as a local story (file and save list).
    /// </summary>
    public void DownloadJSONFile(string id, bool copyLocally, bool toEditor)
    {
        new LogEventRequest()
            .SetEventKey("GET_STORY")
            .SetEventAttribute("id", id)
            .Send((response) =>
            {
                JSONNode data = JSON.Parse(response.ScriptData.JSON)["stories"][0]["data"];
                string json = data["story"];
                if (response.HasErrors || string.IsNullOrEmpty(json))
                {
                    Debug.LogError("Story not found: " + id);
                    return;
                }

                if (copyLocally)
                {
                    string title = JSON.Parse(json)["title"];
                    // The title comes from the cloud; as when saving, one that leaves the story folder is refused.
                    File.WriteAllText(JSONConverter.StoryFilePath(Application.persistentDataPath.Replace("cgd4e.app/Data", "/Documents/"), title), json);
                    StorySelection storySelection = toEditor ? EditorHandler.Instance.storySelection : GSparks.Instance.playMode.storySelection;
                    storySelection.AddSaveGame(title);
                }

                if (toEditor)
                {
                    EditorHandler.Instance.isCloudStory = !copyLocally;
                    EditorHandler.Instance.currentCloudStoryId = id;
                    EditorHandler.Instance.LoadStoryServer(json);
                }
                else
                {
                    GameManager.Instance.LoadCloudGamePlayMode(json);
                }
            });
    }
}
