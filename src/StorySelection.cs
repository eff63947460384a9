/*
 * Lists the player's stories as buttons, with stories from a cloud service first and local saves
 * after them. Start calls GetPlayerStories, which clears the container, sends an event request
 * and, in its callback, adds one button per cloud story before calling LoadSaveGames for the local
 * ones. Local saves are listed in an index file that SaveManager reads and writes, with one JSON
 * text file per story in the same directory. currentSaveGames holds that index in memory, and
 * AddSaveGame, RemoveSaveGame and SortSaveGames each write it back through UpdateSaveGames.
 */
using GameSparks.Api.Responses;
using GameSparks.Api.Requests;
using GameSparks.Core;
using SimpleJSON;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class StorySelection : MonoBehaviour {

    public GameObject infoText;

    public Transform buttonContainer;
    public GameObject buttonPrefab;
    /// <summary>
    /// Holds the index order of local story names; LoadSaveGames replaces it with the list read
    /// from the index file.
    /// </summary>
    public List<string> currentSaveGames = new List<string>();

    private SaveManager saveManager;
	/// <summary>
	/// Parsed local stories that passed the author filter, used only by SortSaveGames to rank
	/// names.
	/// </summary>
	private List<JSONNode> JSONSaves = new List<JSONNode> ();
    private Button searchStoryButton;

    void Start() {
        saveManager = new SaveManager();
        GetPlayerStories();
    }

    public void LoadSaveGames()
    {
        // Cleared on each load so that nodes from an earlier listing do not affect sorting.
        JSONSaves.Clear();
        string path = Application.persistentDataPath.Replace("cgd4e.app/Data", "/Documents/") + "/saveGames.ss";
        if (File.Exists(path))
        {
			SaveGames saveGames = saveManager.GetSaveGames(path);
			Debug.Log("saveGames.Count " + saveGames.saveGames.Count);

            // An empty index shows the info text and returns before currentSaveGames is replaced.
            if (saveGames.saveGames.Count < 1) {
                infoText.gameObject.SetActive(true);
                return;
            }

            for (int i = 0; i < saveGames.saveGames.Count; i++)
            {
				string jsonString = File.ReadAllText(Application.persistentDataPath.Replace("cgd4e.app/Data", "/Documents/") + "/" + saveGames.saveGames[i] + ".txt");

				var node = JSON.Parse(jsonString);

				Debug.Log("jsonString " + jsonString);
				Debug.Log("author " + node ["author"]);
				Debug.Log("displayName " + GSparks.Instance.DisplayName);

				// Only load save games from player
                if ( node["author"] == GSparks.Instance.DisplayName ) {

					Debug.Log("loading");

                    GameObject currentButton = Instantiate (buttonPrefab, buttonContainer.transform.position, Quaternion.identity, buttonContainer.transform);
                    LoadStoryButton currentLoadButton = currentButton.GetComponent<LoadStoryButton>();
					// Keeps JSONSaves free of duplicate entries when the same node is met again.
					if (!JSONSaves.Contains(node)) 
					{
						JSONSaves.Add(node);
					}
					currentLoadButton.SetText(node["title"] + " (Local)", node["author"], node["description"]);
					bool editable = node["editable"];
                    // Copied into a local so that each button's delegates capture their own story
                    // name and not the loop variable.
                    string loadGame = saveGames.saveGames[i];

                    currentLoadButton.SetDeleteListener(delegate {
						new Alert(AlertType.Warning)
								.SetMessage("Delete game?")
								.AddButton ("Delete", () => {
									RemoveSaveGame(loadGame);
									Destroy(currentButton);
								})
								.AddButton ("Cancel", null)
								.Show ();
                    });
					currentLoadButton.BindLocalStory (loadGame, null);

                    if (editable && GameManager.Instance.state == GameManager.State.Edit)
                    {
                        currentLoadButton.SetCopyListener(delegate {
							new Alert(AlertType.Warning)
							.SetMessage("Copy this game?")
							.AddButton ("Yes", () => {
								string loadStory = File.ReadAllText(Application.persistentDataPath.Replace("cgd4e.app/Data", "/Documents/") + "/" + loadGame + ".txt");
								var newNode = JSON.Parse(loadStory);
								// The copy is named from the file name plus "_copy", so copying
								// "story" writes "story_copy.txt" with its title set to match, and
								// the editor then opens that file. The copy is not added to the
								// index here.
								string title = loadGame + "_copy";
								newNode["title"] = title;
								File.WriteAllText(Application.persistentDataPath.Replace("cgd4e.app/Data", "/Documents/") + "/" + title + ".txt", newNode.ToString());
								EditorHandler.Instance.LoadStory(Application.persistentDataPath.Replace("cgd4e.app/Data", "/Documents/") + "/" + loadGame + "_copy.txt");
							})
							.AddButton ("No", null)
							.Show ();
						});
					} 
                    else 
                    {
                        // Shown only for editable stories while the game is in edit mode;
                        // otherwise the copy button is hidden.
                        currentLoadButton.copyButton.gameObject.SetActive(false);
                    }

				}

            }
					// Assigns the same list object that was read, so later Add and Remove calls
					// change it directly.
					currentSaveGames = saveGames.saveGames;
        }
        
    }

    public void RemoveSaveGame(string name) {
        // Deletes the story file first, then removes the name from the index and rewrites the
        // index file.
        File.Delete(Application.persistentDataPath.Replace("cgd4e.app/Data", "/Documents/") + "/" + name + ".txt");
        currentSaveGames.Remove(name);
        UpdateSaveGames(new SaveGames());
		}

    public void AddSaveGame(string name) {
        // A name already in the index is ignored, so the index holds each name once.
        for (int i = 0; i < currentSaveGames.Count; i++) {
            if (currentSaveGames[i].Equals(name)) {
                return;
            }
        }
		currentSaveGames.Add (name);

		UpdateSaveGames(new SaveGames());
	}

    public void UpdateSaveGames(SaveGames s)
    {
        // The passed object's list is overwritten, so callers pass a new SaveGames that serves
        // only as a carrier.
        s.saveGames = currentSaveGames;
        saveManager.ToBinary(s, Application.persistentDataPath.Replace("cgd4e.app/Data", "/Documents/") + "/saveGames.ss");
    }

    public void Show(bool enable)
    {
        gameObject.SetActive(enable);
    }

    public void SortSaveGames(SaveSort sortBy) {

        switch(sortBy) 
        {
            case SaveSort.Author:
                JSONSaves.Sort((x, y) => string.Compare(x["author"], y["author"]));
                // Ranks each name by where its node, matched on title, lands in JSONSaves. When no
                // node matches, Find returns null, IndexOf gives -1, and that name moves to the
                // front. OrderBy is stable, so names with equal rank keep their earlier order.
                currentSaveGames = currentSaveGames.OrderBy(s => JSONSaves.IndexOf(JSONSaves.Find(n => n["title"] == s))).ToList();
                break;
            case SaveSort.Date:
                break;
            case SaveSort.Editable:
                // Descending on a bool puts true first, so flags [false, true, false] put the
                // second story first and leave the other two in their order.
                JSONSaves = JSONSaves.OrderByDescending(j => j["editable"] == true).ToList();
                currentSaveGames = currentSaveGames.OrderBy(s => JSONSaves.IndexOf(JSONSaves.Find(n => n["title"] == s))).ToList();
                break;
            case SaveSort.Played:
                JSONSaves = JSONSaves.OrderByDescending(j => j["played"] == true).ToList();
                currentSaveGames = currentSaveGames.OrderBy(s => JSONSaves.IndexOf(JSONSaves.Find(n => n["title"] == s))).ToList();
                break;
            case SaveSort.Title:
                // Sorts names with culture-sensitive string.Compare, not by the title field in the
                // JSON.
                currentSaveGames.Sort(string.Compare);
                break;
        }

        // Persists the new order, then clears the list and rebuilds it: cloud stories, then the index.
        UpdateSaveGames(new SaveGames());
        GetPlayerStories();
    }

    // The inspector's onClick cannot pass an enum, so the sort buttons pass its int value.
    public void SortSaveGames(int sortBy) {
        SortSaveGames((SaveSort)sortBy);
    }

    public void GoToMenu() {
        SceneManager.LoadScene("StartScreen");
    }

    // Sends a simple event to fetch the player's data on the server
    public void GetPlayerData()
    {
        new LogEventRequest()
            .SetEventKey("GET_PLAYER")
            .Send((response) =>
            {
            });
    }

    // Fetches the player's stories in the cloud
    public void GetPlayerStories()
    {
		Debug.Log ("GetPlayerStories()");
        // Both lists are rebuilt below as '&'-terminated strings, so they are emptied before each
        // fetch.
        GSparks.Instance.downloadedStoriesIds = string.Empty;
        GSparks.Instance.downloadedStoriesTitles = string.Empty;
		if (buttonContainer.transform.childCount > 0) {
			foreach (Transform button in buttonContainer.transform) {
				// Unity's Destroy takes effect at the end of the frame, so the old buttons are
				// gone before the asynchronous response adds new ones.
				Destroy (button.gameObject);
			}
		}

        new LogEventRequest()
            .SetEventKey("FIND_STORIES")
            .Send((response) =>
            {
				// A failed request carries no script data; the local saves are listed anyway.
				if (response.HasErrors)
				{
					LoadSaveGames ();
					return;
				}
				Debug.Log("response.ScriptData.JSON " + response.ScriptData.JSON);
				JSONNode node = JSON.Parse(response.ScriptData.JSON);
				Debug.Log ("node[stories].Count " + node ["stories"].Count);
				// The response is read as node["stories"][i], each with an "id" and a "data"
				// object holding fileName, playerName and description.
				for (int i = 0; i < node ["stories"].Count; i++) {
					JSONNode storyData = node ["stories"] [i] ["data"];
					string objectId = node ["stories"] [i] ["id"];
					string storyTitle = storyData ["fileName"];
					string playerName = storyData ["playerName"];

                    GameObject currentButton = Instantiate (buttonPrefab, buttonContainer.transform.position, Quaternion.identity, buttonContainer.transform);
                    LoadStoryButton currentLoadButton = currentButton.GetComponent<LoadStoryButton>();
					Debug.Log ("currentLoadButton.storyName " + currentLoadButton.storyName);
                    currentLoadButton.isFromServer = true;
					string storyName = storyData ["fileName"];
                    currentLoadButton.SetText(storyName.Replace(".txt", string.Empty) + " (Cloud)", playerName, storyData["description"]);
					// Two stories give ids like "a&b&", with a trailing separator, and titles cut
					// at the first dot of the file name.
					GSparks.Instance.downloadedStoriesIds += objectId + "&";
					GSparks.Instance.downloadedStoriesTitles += storyTitle.Split('.')[0] + "&";
					currentLoadButton.BindServerStory(objectId);

					if (GameManager.Instance.state == GameManager.State.Edit) 
					{
						currentLoadButton.SetCopyListener (delegate {
							new Alert (AlertType.Warning)
							.SetMessage ("This will create a local copy of this game. Do you want to continue?")
							.AddButton ("Copy", () => {
								EditorHandler.Instance.isCloudStory = false;
								// Marks the editor as working on a local story, then asks the
								// upload manager to download the cloud file by its id.
								GSparks.Instance.uploadManager.DownloadJSONFile (objectId, true, true);
							})
							.AddButton ("Cancel", null)
							.Show ();
						});
					}
					else 
					{
						currentLoadButton.copyButton.gameObject.SetActive (false);
					}

					currentLoadButton.SetDeleteListener(delegate {
						// The owner deletes the story on the server and removes its id; anyone
						// else only removes the id from their cloud stories.
						if (playerName == GSparks.Instance.DisplayName) {
							new Alert (AlertType.Warning)
							.SetMessage ("This will delete your game in the cloud. The game won't be available for other players anymore. Do you want to continue?")
							.AddButton ("Delete", () => {
								GSparks.Instance.DeleteStory(storyName);
								GSparks.Instance.RemoveIdFromCloudStories(objectId, storyName.Replace(".txt", string.Empty));
								Destroy(currentButton.gameObject);
							})
							.AddButton ("Cancel", null)
							.Show ();
						}
						else {
							new Alert (AlertType.Warning)
							.SetMessage ("This will delete the local copy of a game in the cloud that you didn't create. Do you want to continue?")
							.AddButton ("Delete", () => {
								GSparks.Instance.RemoveIdFromCloudStories(objectId, storyName.Replace(".txt", string.Empty));
								Destroy(currentButton.gameObject);
							})
							.AddButton ("Cancel", null)
							.Show ();
						}
					});
				}

				// Local saves are added after the cloud buttons so both kinds appear in one list.
				LoadSaveGames ();
			});
    }
}
