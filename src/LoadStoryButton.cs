using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// One entry of the story list. Pressing it opens its story: a local one in the editor or in play,
/// a cloud one through the UploadManager.
/// </summary>
public class LoadStoryButton : MonoBehaviour
{
    public string storyName;
    public bool isFromServer;

    public Button loadButton;
    public Button deleteButton;
    public Button copyButton;
    public Text titleText;
    public Text authorText;
    public Text descriptionText;

    string storyId;
    Action onLoad;

    public void SetText(string title, string author, string description)
    {
        titleText.text = title;
        authorText.text = author;
        descriptionText.text = description;
    }

    public void SetDeleteListener(UnityAction call)
    {
        deleteButton.onClick.AddListener(call);
    }

    public void SetCopyListener(UnityAction call)
    {
        copyButton.onClick.AddListener(call);
    }

    /// <summary>
    /// Binds a local save by its name; onLoad, when given, runs after the story is opened.
    /// </summary>
    public void BindLocalStory(string storyName, Action onLoad)
    {
        this.storyName = storyName;
        this.onLoad = onLoad;
        isFromServer = false;
        loadButton.onClick.AddListener(Load);
    }

    public void BindServerStory(string storyId)
    {
        this.storyId = storyId;
        isFromServer = true;
        loadButton.onClick.AddListener(Load);
    }

    /// <summary>
    /// In the editor state the story opens in the editor, otherwise it is played.
    /// </summary>
    void Load()
    {
        bool toEditor = GameManager.Instance.state == GameManager.State.Edit;
        if (isFromServer)
        {
            GSparks.Instance.uploadManager.DownloadJSONFile(storyId, false, toEditor);
        }
        else if (toEditor)
        {
            EditorHandler.Instance.LoadStory(Application.persistentDataPath.Replace("cgd4e.app/Data", "/Documents/") + "/" + storyName + ".txt");
        }
        else
        {
            GameManager.Instance.LoadGame(storyName);
        }

        if (onLoad != null)
        {
            onLoad();
        }
    }
}
