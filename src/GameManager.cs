/*
 * Keeps one scene-persistent GameManager that holds references to the card, resource, editor,
 * audio and image managers and switches between the Play and Edit states. Stories are loaded from
 * a local text file or from a JSON string. Each load resets the resource manager's resources and
 * flags and the card manager's public resources, copies the story's global resources and flags,
 * then starts the card manager. A debug load instead opens a test scene with a PlayModeDebug
 * overlay, and EndGame returns either to the editor through that overlay or to the current scene.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    public enum State { Play, Edit }
    public State state;

    public static GameManager Instance;
    public bool isUnityEditor;

    public JSONConverter jConverter;

    // Cards
    public Card_Manager cardManager;

    // Editor
    public EditorHandler editorManager;

    // cloud stories
    public StorySelection storySelect;

    // Resources
    public ResourceManager resourceManager;

    public SaveManager saveManager;

    public Camera cam;

    public AudioManager am;
    public ImageManager im;

    public PlayModeDebug debugMode;

    public bool moveCamera;

    private string path;

    private void Awake()
    {
        CreateInstance();
        cam = Camera.main;
        saveManager = new SaveManager();
    }

    /// <summary>
    /// Needs GSparks.Instance to exist already, since this method hands the manager to it.
    /// </summary>
    private void Start()
    {
        Debug.Log("Start");
        am.Init_AudioManager();
        im.Init_ImageManager();
        resourceManager.InitResourceManager();
        GSparks.Instance.gm = Instance;
        jConverter = new JSONConverter();
    }

    public void StartGame()
    {
        if (resourceManager)
        {
            resourceManager.InitResourceManager();
        }
        if (cardManager)
        {
            cardManager.InitCardManager(false);
        }
    }

    void OnLevelWasLoaded(int level)
    {
        // Scenes at build index 1 and 2 skip the refresh. In other scenes the main camera is
        // re-read, and the card and resource managers are taken from this persistent object.
        if (level == 1 || level == 2) return;
        cam = Camera.main;
        GameObject appStuffParent = GameObject.FindGameObjectWithTag("CardManager");
        cardManager = this.gameObject.GetComponent<Card_Manager>();
        resourceManager = cardManager.GetComponent<ResourceManager>();
        if (state == State.Edit)
        {
            // The editor is looked up only in Edit state, through the CardEditor tag.
            appStuffParent = GameObject.FindGameObjectWithTag("CardEditor");
            if (appStuffParent)
            {
                editorManager = appStuffParent.GetComponent<EditorHandler>();
            }
        }
        if (state == State.Play)
        {
            GameObject obj = null;
            // Story Selection
            if (obj)
            {
                storySelect = obj.GetComponent<StorySelection>();
                obj.SetActive(true);
            }
        }
    }

    public void CreateInstance()
    {
        if (Instance != null)
        {
            Destroy(gameObject);
        }
        else
        {
            Instance = this;
            DontDestroyOnLoad(this);
        }
        //if main instance is not null, than log it
        if (Instance != null)
            Debug.Log("Instance");
        else
            Debug.Log("No_Instance");
    }

    public void SetStateEdit()
    {
        state = State.Edit;
    }
    public void SetStatePlay()
    {
		state = State.Play;
    }

    public void LoadGame(string storyName, bool debug = false)
    {
        // The file path comes from persistentDataPath with one substring replaced, followed by the
        // story name and .txt.
        path = Application.persistentDataPath.Replace("cgd4e.app/Data", "/Documents/") + "/" + storyName + ".txt";
        Story tempStory = jConverter.FromJSON(File.ReadAllText(path));
        cardManager.story = tempStory;
        // Clearing before AddRange keeps values from a previously loaded story out of this one.
        resourceManager.resources.Clear();
        resourceManager.flags.Clear();
        cardManager.publicResources.Clear();
        resourceManager.resources.AddRange(cardManager.story.globalResources);
        resourceManager.flags.AddRange(cardManager.story.globalFlags);
        if (debug)
        {
            StartCoroutine(LoadDebugView(storyName));
            GameManager.Instance.state = State.Play;
        }
        else
        {
            cardManager.InitCardManager(false);
            // Only the first normal play marks the story as played, passing the file's text to the
            // converter with played set to true.
            if (!tempStory.played)
            {
                tempStory.played = true;
                jConverter.SetStoryPlayed(File.ReadAllText(path), true);
            }
        }
    }

    public void LoadCloudGamePlayMode(string json)
    {
        JSONConverter converter = new JSONConverter();
        Story tempStory = converter.FromJSON(json);
        cardManager.story = tempStory;
        resourceManager.resources.Clear();
        resourceManager.flags.Clear();
        cardManager.publicResources.Clear();
        resourceManager.resources.AddRange(cardManager.story.globalResources);
        resourceManager.flags.AddRange(cardManager.story.globalFlags);
        cardManager.InitCardManager(false);
    }

    /// <summary>
    /// Waits until the test scene has finished loading so that its objects exist before the debug
    /// prefab is created and the card manager starts. isJson decides whether data is a server JSON
    /// story or a local story name that is turned into a file path.
    /// </summary>
    IEnumerator LoadDebugView(string data, bool isJson = false)
    {
        AsyncOperation async = SceneManager.LoadSceneAsync("Test_Sam");
        yield return new WaitUntil(() => async.isDone);
        GameObject g = Instantiate((GameObject)Resources.Load("PlayModeDebug"));
        debugMode = g.GetComponent<PlayModeDebug>();
        if (isJson)
        {
            debugMode.SetStoryToReloadServer(data);
        }
        else
        {
            debugMode.SetStoryToReload(Application.persistentDataPath.Replace("cgd4e.app/Data", "/Documents/") + "/" + data + ".txt");
        }
        debugMode.SetDebugResourcesText(cardManager.story.globalResources);
        cardManager.InitCardManager(false);
        if (GameObject.FindGameObjectWithTag("PlayModeExit"))
            GameObject.FindGameObjectWithTag("PlayModeExit").SetActive(false);
        else
            Debug.LogWarning("Please add an button named \"ExitButton\"");
        yield return null;
    }

    public void EndGame()
    {
        // Resets the static Card.globalID to 0 before leaving, so a later load starts from a fresh
        // counter.
        Card.globalID = 0;
        System.GC.Collect();
        if (debugMode)
        {
            Debug.Log("Game Over: Debug Mode; Loading Editor");
            // When a debug overlay is present, the editor is reloaded and the scene reload below
            // is skipped.
            debugMode.ReloadEditor();
            return;
        }
        Debug.Log("Game Over: Loading Last Scene");
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }

    public void GSparkDeletePlayer()
    {
        Alert alert = new Alert(AlertType.Warning);
        alert.SetMessage("Are you sure to delete your account?").AddButton("Yes", () => { GSparks.Instance.DeleteAccount(); }).AddButton("No", null).Show();
    }
}
