/*
 * Debug overlay for play mode with three parts: one text per story resource, a console of numbered
 * messages with the newest on top, and a back button that returns to the editor. One of the
 * SetStoryToReload methods must run first to register the back button and to say whether the story
 * comes back from a file path or from JSON. ReloadStoryInEditor keeps this object alive across the
 * scene load, waits for the editor scene and its EditorHandler, loads the story there and then
 * destroys itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class PlayModeDebug : MonoBehaviour
{
    public GameObject textPrefab;
    public string storyPath;
    public string jsonString;
    public bool isJson;
    public Transform textContainer;
    public Transform infoTextContainer;
    public Button onOff;
    public Button backButton;
    /// <summary>
    /// Numbers console lines from 1 upward; clearing the console does not reset it.
    /// </summary>
    int logId = 1;

    /// <summary>
    /// debugResources and resourceText are parallel lists: text i shows resource i, which
    /// UpdateView relies on.
    /// </summary>
    public List<Resource> debugResources = new List<Resource>();
    public List<Text> resourceText = new List<Text>();

    public enum LogType
    {
        Text,
        Warning,
        Error
    }

    private void Start()
    {
        onOff.onClick.AddListener(() => 
        {
            // Toggles the parent of the info container, hiding or showing the whole console.
            infoTextContainer.transform.parent.gameObject.SetActive(!infoTextContainer.transform.parent.gameObject.activeSelf);
        });
    }

    public void SetStoryToReload(string storyPath)
    {
        this.storyPath = storyPath;

        // Each call adds another listener to the back button.
        backButton.onClick.AddListener(() => 
        {
            ReloadEditor();
        });
    }

    /// <summary>
    /// The reload passes this story's JSON to the editor instead of a file path.
    /// </summary>
    public void SetStoryToReloadServer(string json)
    {
        jsonString = json;
        isJson = true;

        backButton.onClick.AddListener(() =>
        {
            ReloadEditor();
        });
    }

    public void SetDebugResourcesText(List<Resource> resources)
    {
        for (int i = 0; i < resources.Count; i++)
        {
            GameObject text = Instantiate(textPrefab, textContainer);
            Text t = text.GetComponent<Text>();
            // Each text lists name, value, public flag, min and max on separate lines.
            t.text = resources[i].name + ": " + resources[i].Value + "\nPublic: " + resources[i].isPublic + "\nMin: " + resources[i].MinValue + "\nMax: " + resources[i].MaxValue;

            resourceText.Add(t);
        }

        Debug.Log(resources.Count + " Debug Resources");
        // The list passed in is kept, not copied, so UpdateView shows whatever it holds when
        // called.
        debugResources = resources;
    }

    public void Log(string message, LogType logType = LogType.Text)
    {
        StartCoroutine(ShowInfo(message, logType));
    }

    IEnumerator ShowInfo(string message, LogType logType = LogType.Text)
    {
        // The InfoText prefab is loaded from Resources on every message.
        GameObject g = (GameObject)Instantiate(Resources.Load("InfoText"), infoTextContainer);
        Text t = g.GetComponent<Text>();

        // Text keeps the prefab's colour; warnings turn yellow and errors red.
        switch (logType)
        {
            case LogType.Text:
                break;
            case LogType.Warning:
                t.color = Color.yellow;
                break;
            case LogType.Error:
                t.color = Color.red;
                break;
        }

        // First sibling puts the newest message on top.
        t.transform.SetAsFirstSibling();

        // With logId at 3, message "x" shows as "3. x".
        t.text = logId + ". " + message;
        logId++;
        // All work is done before this single yield, so the message appears in the frame Log is
        // called.
        yield return null;
    }

    public void ClearDebugConsole()
    {
        if (infoTextContainer.childCount > 0)
        {
            foreach (Transform child in infoTextContainer)
            {
                Destroy(child.gameObject);
            }
        }
    }

    public void UpdateView()
    {
        // Show Resources
        for (int i = 0; i < debugResources.Count; i++)
        {
            Debug.Log(debugResources[i].Value + "UI");
            // Relies on resourceText having at least as many entries as debugResources, which
            // SetDebugResourcesText sets up.
            resourceText[i].text = debugResources[i].name + ": " + debugResources[i].Value + "\nPublic: " + debugResources[i].isPublic + "\nMin: " + debugResources[i].MinValue + "\nMax: " + debugResources[i].MaxValue;
        }
    }

    public void ReloadEditor()
    {
        StartCoroutine(ReloadStoryInEditor());
    }

    public IEnumerator ReloadStoryInEditor()
    {
        GameManager.Instance.state = GameManager.State.Edit;

        // Keeps this object, and so this coroutine, alive while the Editor scene replaces the
        // current one.
        DontDestroyOnLoad(gameObject);
        AsyncOperation operation = SceneManager.LoadSceneAsync("Editor");
        yield return new WaitWhile(() => !operation.isDone);

        // A finished load is not enough; EditorHandler.Instance must exist before the story is
        // handed over.
        yield return new WaitWhile(() => EditorHandler.Instance == null);

        // isJson is never reset here, so once SetStoryToReloadServer has run, the JSON branch is
        // taken.
        if (isJson)
        {
            EditorHandler.Instance.LoadStoryServer(jsonString);
        }
        else
        {
            EditorHandler.Instance.LoadStory(storyPath);
        }

        EditorHandler.Instance.storySelection.gameObject.SetActive(false);
        Destroy(gameObject);
    }
}
