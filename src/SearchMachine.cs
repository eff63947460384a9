using System.Linq;
using GameSparks.Api.Requests;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The cloud search panel (GSUi.searchContainer): searches stories by a part of the title, the
/// author and the category (GET_STORY), lists the hits as buttons, and adds a chosen one to the
/// player's cloud list.
/// </summary>
public class SearchMachine : MonoBehaviour
{
    public InputField titleField;
    public InputField authorField;
    public Transform resultsContainer;
    public GameObject resultButtonPrefab;

    public void ShowSearchPanel(bool show)
    {
        GSparks.Instance.gsUI.searchContainer.SetActive(show);
        if (!show)
        {
            ClearSearch();
        }
        GetComponent<TabSelect>().GetSelectables();
    }

    /// <summary>
    /// Sends the filled fields only. The category dropdown (GSUi.dropDownMenu) filters when it
    /// shows one of GSparks' categories, so an option such as "All" before them searches every
    /// category.
    /// </summary>
    public void Search()
    {
        ClearResults();
        LogEventRequest request = new LogEventRequest().SetEventKey("GET_STORY");
        if (titleField.text != string.Empty)
        {
            request.SetEventAttribute("fileName", titleField.text);
        }
        if (authorField.text != string.Empty)
        {
            request.SetEventAttribute("playerName", authorField.text);
        }
        Dropdown categoryDropdown = GSparks.Instance.gsUI.dropDownMenu;
        string category = categoryDropdown.options.Count > 0 ? categoryDropdown.options[categoryDropdown.value].text : string.Empty;
        if (GSparks.Instance.categories.Contains(category))
        {
            request.SetEventAttribute("category", category);
        }

        request.Send((response) =>
        {
            JSONNode stories = JSON.Parse(response.ScriptData.JSON)["stories"];
            for (int i = 0; i < stories.Count; i++)
            {
                string id = stories[i]["id"];
                string title = ((string)stories[i]["data"]["fileName"]).Replace(".txt", string.Empty);
                GameObject resultButton = Instantiate(resultButtonPrefab, resultsContainer);
                resultButton.transform.GetChild(0).GetComponent<Text>().text = title + " (" + stories[i]["data"]["playerName"] + ", " + stories[i]["data"]["category"] + ")";
                resultButton.GetComponent<Button>().onClick.AddListener(() => AddStory(id, title));
            }
        });
    }

    /// <summary>
    /// Adds the story to the player's cloud list, once, and lists it in the editor's story list.
    /// </summary>
    void AddStory(string id, string title)
    {
        if (!(GSparks.Instance.downloadedStoriesIds ?? string.Empty).Split('&').Contains(id))
        {
            GSparks.Instance.AddCloudStory(id, title);
        }
        if (GSparks.Instance.storyEditor)
        {
            GSparks.Instance.storyEditor.storySelection.GetPlayerStories();
        }
    }

    public void ClearSearch()
    {
        titleField.text = string.Empty;
        authorField.text = string.Empty;
        GSparks.Instance.gsUI.dropDownMenu.value = 0;
        ClearResults();
    }

    void ClearResults()
    {
        foreach (Transform result in resultsContainer)
        {
            Destroy(result.gameObject);
        }
    }
}
