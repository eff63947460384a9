/*
 * Drives the story editor from one scene-wide instance: it creates or loads a Story, builds
 * chapter views through editor, and switches the screen between the chapter, deck and card views.
 * A load runs as a coroutine that parses JSON and checks the editable flag. It then copies the
 * story's fields into settings, rebuilds the chapter views, gathers cards into allCards and arms
 * autosave. SaveStory checks the title, copies chapter titles back from their views and returns
 * the story as JSON with the settings' flags and resources. Basic (random) mode is a story-wide
 * switch that clears global flags, hides view buttons and notifies onBasicMode listeners.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class EditorHandler : MonoBehaviour
{
    /// <summary>
    /// The three screens. HighlightViewButton colours one button per value, and OpenCardView only
    /// moves to CardView when it starts from DeckView.
    /// </summary>
    public enum EditorView
    {
        ChapterView,
        DeckView,
        CardView,
    }

    /// <summary>
    /// Starts at the enum default, ChapterView, so the first OpenDeckView call really switches
    /// views instead of returning early.
    /// </summary>
    public EditorView editorView;
    /// <summary>
    /// Called with the new state from BasicMode, and after a load of a story saved in basic mode;
    /// it is checked for null before each call.
    /// </summary>
    public Action<bool> onBasicMode;

    [SerializeField]
    Story story;

    /// <summary>
    /// Loads add each chapter's deck cards, key-step cards and the story's series-step cards, and
    /// EditorStep.Add appends new ones. This class only adds to the list.
    /// </summary>
    public List<Card> allCards = new List<Card>();

    /// <summary>
    /// Assigned in Awake, so if more than one handler exists, the last one to wake wins; EditorStep
    /// reads it in Initialise.
    /// </summary>
    public static EditorHandler Instance;

    public bool isTutorial;
    public bool tutorialStarted;

    public CGD4EEditor editor;

    public Settings settings;

    public CardView cardView;

    public StorySelection storySelection;

    /// <summary>
    /// When true, autosave after a server load only shows the Info alert and skips SaveStory.
    /// </summary>
    public bool isCloudStory;
    public string currentCloudStoryId;

    public GameObject cardContainer;
    /// <summary>
    /// Gate for the LoadingScreen coroutine. Both load coroutines set it to true, both on success
    /// and when editing is refused.
    /// </summary>
    bool isStoryLoaded;
    public GameObject loadingScreen;
    #region MenuButtons
    public Button newStoryButton;
    public Button searchStoryButton;
    public Button saveButton;
    #endregion

    #region StorySelectionPanel
    public GameObject loadStoryButtonPrefab;
    public Transform loadStoryButtonsContainer;
    #endregion

    #region PrefabVariables
    [HideInInspector]
    public GameObject chapterUIPrefab;
    [HideInInspector]
    public GameObject cardUIPrefab;
    [HideInInspector]
    public GameObject stepUIPrefab;
    #endregion

    public GameObject backButton;

    public GameObject chapterContainer;

    public EditorStepContainer keyStepContainer;

    public EditorCardContainer randomCardsContainer;
    public EditorCardContainer endCardsContainer;

    public EditorChapterContainer chapterCardsContainer;

    public Image openChapterViewBtn;
    public Image openDeckViewBtn;
    public Image openCardViewBtn;

    /// <summary>
    /// Unhighlighted colour for all three view buttons, read from the card-view button in Start.
    /// </summary>
    Color viewButtonsColor;
    public Color viewHighlightColor;

    public RectTransform keyCardsTuttarget;
    public RectTransform randomCardsTuttarget;
    public RectTransform endCardsTuttarget;

    public IconsView iconsView;

    #region SelectDeckDropdown
    public Dropdown selectDeckDropdown;
    #endregion

    #region AutoSaveDropdown
    /// <summary>
    /// Off until a load succeeds. From then on, Update calls autoSave.Save every frame and leaves
    /// the timing to AutoSave and its interval.
    /// </summary>
    bool autoSaveEnable;
    public Dropdown autoSaveDropdown;
    SaveManager.AutoSave autoSave;
    #endregion

    public Button basicModeButton;
    public Sprite basicModeButtonSpriteOn;
    public Sprite basicModeButtonSpriteOff;

    /// <summary>
    /// Awake runs before any Start, so Instance, the editor and the four containers are ready
    /// before other components' Start methods run.
    /// </summary>
    void Awake()
    {
        Instance = this;

        editor.Initialise();

        chapterUIPrefab = (GameObject) Resources.Load("EditorPrefabs/Chapter");
        cardUIPrefab = (GameObject) Resources.Load("EditorPrefabs/Card");
        stepUIPrefab = (GameObject) Resources.Load("EditorPrefabs/Step");
        chapterUIPrefab = (GameObject)Resources.Load("EditorPrefabs/Chapter");

        chapterCardsContainer.Init();
        endCardsContainer.Init();
        randomCardsContainer.Init();
        keyStepContainer.Init();
    }

    /// <summary>
    /// Search and the tutorial are wired only when GSparks.Instance exists; the new and save
    /// buttons are wired either way.
    /// </summary>
    void Start()
    {
        if (GSparks.Instance)
        {
            GSparks.Instance.storyEditor = this;
            searchStoryButton.onClick.AddListener(() => { GSparks.Instance.searchMachine.ShowSearchPanel(true); });
            // A new player's first visit: the tips sit on the deck view's areas and show with it.
            if (GSparks.Instance.tutorialFlag)
            {
                ShowTutorial();
            }
        }
        newStoryButton.onClick.AddListener(() => { NewStory(); });
        saveButton.onClick.AddListener(() => { SaveStory(); });

        // Read before the first HighlightViewButton call, so the unhighlighted colour is the
        // button's authored colour and not the default.
        viewButtonsColor = openCardViewBtn.color;
        HighlightViewButton();
    }

    void Update()
    {
        // The flag is set in the same step that creates autoSave, with no frame in between, so
        // Update never sees the flag without an AutoSave.
        if (autoSaveEnable)
        {
            autoSave.Save();
        }

        // Holding left Control and pressing S saves once, on the frame S goes down; SaveStory
        // answers "Saved" or asks for a game name.
        if (Input.GetKey(KeyCode.LeftControl) && Input.GetKeyDown(KeyCode.S))
        {
            SaveStory();
        }
    }

    /// <summary>
    /// Only stores the value. Callers show and hide containers and repaint the buttons themselves.
    /// </summary>
    public void SetEditorView(EditorView editorView)
    {
        if (GetEditorView() == editorView)
            return;

        this.editorView = editorView;
    }

    public EditorView GetEditorView()
    {
        return editorView;
    }

    /// <summary>
    /// With no argument, builds an empty story by the current user ("No User" when GSparks is
    /// absent). Its one chapter has an empty title, a Start card "START", a Key card "END" and a
    /// new Deck, and the method opens it in basic mode. A story passed in is only stored; no views
    /// are built for it.
    /// </summary>
    public void NewStory(Story story = null)
    {
        if (story == null)
        {
            this.story = new Story(string.Empty, string.Empty, GSparks.Instance != null ? GSparks.Instance.UserName : "No User");
            Chapter ch = new Chapter(
                string.Empty,
                editor.CreateCardInstance(CardType.Start, "START", string.Empty, string.Empty, string.Empty, null, null),
                editor.CreateCardInstance(CardType.Key, "END", string.Empty, string.Empty, string.Empty, null, null), new Deck());

            GetStory().chapters.Add(ch);
            GetStory().SetCurrentChapter(ch);

            EditorChapter chapterView = editor.CreateChapter(ch);
            chapterCardsContainer.Append(chapterView);
            chapterCardsContainer.Open(ch);
            // Also clears the global flags and, since the view is still ChapterView at this point,
            // moves to the deck view.
            BasicMode(true);
        }
        else this.story = story;
        
        // Runs in both branches so the resizers match the story's basicMode.
        InitSimpleModeResizer();
    }

    public Story GetStory()
    {
        return story;
    }

    /// <summary>
    /// Asks before toggling. The Yes callback re-reads basicMode when it is pressed, so it flips
    /// whatever the state is at that moment.
    /// </summary>
    public void SetBasicMode()
    {
        new Alert(AlertType.Warning)
            .SetMessage(!GetStory().basicMode ? "Are you sure to switch to the random mode? Your steps will be deleted." : "Switch to story mode?")
            .AddButton("Yes", () => BasicMode(!GetStory().basicMode))
            .AddButton("No", null)
            .Show();
    }

    /// <summary>
    /// Applies the mode in either direction. Global flags are cleared in both the story and
    /// settings every time. The chapter and deck buttons show only in story mode, and the card-view
    /// button is hidden in both.
    /// </summary>
    public void BasicMode(bool enable)
    {
        GetStory().basicMode = enable;
        keyStepContainer.SetToBasic(enable);
        GetStory().globalFlags.Clear();
        settings.RemoveAllFlags();

        openChapterViewBtn.gameObject.SetActive(!enable);
        openDeckViewBtn.gameObject.SetActive(!enable);
        openCardViewBtn.gameObject.SetActive(false);

        ToggleBasicModeButton(enable);
        if(onBasicMode != null)
        {
            onBasicMode(enable);
        }

        // The chapter button has just been hidden, so an open chapter view gives way to the deck.
        // Leaving basic mode keeps the current view.
        if (GetEditorView() == EditorView.ChapterView && enable)
        {
            OpenDeckView();
        }
    }

    /// <summary>
    /// Expects the button's first child to carry the Text label.
    /// </summary>
    private void ToggleBasicModeButton(bool enable)
    {
        Image btnImage = basicModeButton.GetComponent<Image>();
        Text btnText = basicModeButton.transform.GetChild(0).GetComponent<Text>();
        btnText.text = enable ? "Random" :"Story";
        btnImage.sprite = enable ? basicModeButtonSpriteOn : basicModeButtonSpriteOff;
    }

    /// <summary>
    /// Yes saves and then reloads the Editor scene, but stops with a warning when the title is
    /// empty. No reloads without saving. Cancel closes the alert.
    /// </summary>
    public void LoadMenu()
    {
        new Alert(AlertType.Warning)
            .SetMessage("Do you want to save your progress before leaving?")
            .AddButton("Yes", () =>
            {
                if (GetStory().title == string.Empty)
                {
                    new Alert(AlertType.Warning)
                        .SetMessage("Please insert a game name before you leaving!")
                        .AddButton("Okay.", null)
                        .Show();
                    return;
                }

                SaveStory();
                SceneManager.LoadScene("Editor");
            })
            .AddButton("No", () => { SceneManager.LoadScene("Editor"); })
            .AddButton("Cancel", null)
            .Show();
    }

    /// <summary>
    /// Toggles the settings panel, using the animator's isIn bool as its open state. Settings are
    /// saved first on every call. Closing is refused while the title field is empty, which leaves
    /// the panel open.
    /// </summary>
    public void ShowSettings()
    {
        settings.SaveSettings();

        if (settings.anim.GetBool("isIn"))
        {
            if (string.IsNullOrEmpty(settings.GetStoryTitle()))
            {
                new Alert(AlertType.Warning)
                    .SetMessage("Please insert a game name!")
                    .AddButton("Okay.", null)
                    .Show();
                return;
            }

            settings.anim.SetBool("isIn", false);
            settings.settingsPanel.GetComponent<SettingsPanel>().Close();
        }
        else
        {
            settings.settingsPanel.SetActive(true);
            settings.anim.SetBool("isIn", true);
        }

        // Rebuilds the tab-navigation list after the visible controls change; the other view and
        // load methods end the same way.
        GSparks.Instance.GetComponent<TabSelect>().GetSelectables();
    }

    /// <summary>
    /// The loading screen stays visible until a load coroutine sets isStoryLoaded, which each
    /// load resets first.
    /// </summary>
    IEnumerator LoadingScreen()
    {
        isStoryLoaded = false;
        loadingScreen.SetActive(true);
        yield return new WaitUntil(() => isStoryLoaded);
        loadingScreen.SetActive(false);
    }
    /// <summary>
    /// Starts the load and returns at once, so the story isn't ready when the call returns.
    /// GetSelectables runs again at the end of a successful load, once the views exist.
    /// </summary>
    public void LoadStory(string filePath)
    {
        StartCoroutine(LoadGame(filePath));
        GSparks.Instance.GetComponent<TabSelect>().GetSelectables();
    }

    /// <summary>
    /// Same as LoadStory, but it parses JSON already in memory and respects isCloudStory for
    /// autosave.
    /// </summary>
    public void LoadStoryServer(string json)
    {
        StartCoroutine(LoadGameServer(json));
        GSparks.Instance.GetComponent<TabSelect>().GetSelectables();
    }

    /// <summary>
    /// Parsing happens before the first yield, and LoadingScreen has already shown its screen by
    /// then. Yielding a plain object delays the rest by one frame.
    /// </summary>
    IEnumerator LoadGame(string filePath)
    {
        StartCoroutine(LoadingScreen());
        story = null;
        JSONConverter jConverter = new JSONConverter();
        story = jConverter.FromJSON(System.IO.File.ReadAllText(filePath));

        yield return story;

        // In Edit state, a story not marked editable is refused unless the display name matches
        // its author. isStoryLoaded is still set so the loading screen closes, and the story
        // selection shows again.
        if (!story.editable && GameManager.Instance.state == GameManager.State.Edit && story.GetAuthor() != GSparks.Instance.DisplayName)
        {
            new Alert(AlertType.Warning)
            .SetMessage("The author has not allowed editing on this game.")
            .AddButton("Okay", null)
            .Show();
            isStoryLoaded = true;
            storySelection.Show(true);
            yield break;
        }
        isStoryLoaded = true;
        settings.SetStoryTitle(story.title);
        settings.SetDescription(story.description);
        settings.SetCredits(story.credits);
        settings.SetCategory(story.category);
        settings.SetEditable(story.editable);
        settings.SetFontSize(story.fontSize);

        // Flags and resources go to settings one at a time in Settings' own wrapper types.
        // SaveStory later serialises settings.flags and settings.resources, not the story's lists.
        for (int i = 0; i < story.globalFlags.Count; i++)
        {
            Settings.GlobalFlag flag = new Settings.GlobalFlag();
            flag.flag = story.globalFlags[i];
            settings.NewFlag(flag);
        }

        for (int i = 0; i < story.globalResources.Count; i++)
        {
            Settings.GlobalResource resource = new Settings.GlobalResource();
            resource.resource = story.globalResources[i];
            settings.NewRessource(resource);
        }

        // One view per chapter, appended in story order. SaveStory relies on GetChapter(i)
        // matching story.chapters[i].
        for (int i = 0; i < story.chapters.Count; i++)
        {
            EditorChapter chapterView = editor.CreateChapter(story.chapters[i]);
            chapterCardsContainer.Append(chapterView);
        }

        // A chapter with 3 deck cards and two key steps of 1 card each, plus one series step of 2
        // cards, adds 3 + 2 + 2 = 7 cards. End cards are not added.
        for (int i = 0; i < story.chapters.Count; i++)
        {
            allCards.AddRange(story.chapters[i].normalDeck.cards);

            for(int j = 0; j < story.chapters[i].keySteps.Count; j++)
            {
                allCards.AddRange(story.chapters[i].keySteps[j]);
            }
        }
        
        for (int i = 0; i < story.seriesSteps.Count; i++)
        {
            allCards.AddRange(story.seriesSteps[i]);
        }

        // The first chapter becomes current, or null when there are none. OpenDeckView then shows
        // its "No chapter selected" alert.
        story.SetCurrentChapter(story.chapters.FirstOrDefault());

        storySelection.Show(false);
        GSparks.Instance.GetComponent<TabSelect>().GetSelectables();
        autoSaveEnable = true;
        // Autosave is only switched on after a successful load, with a five minute interval. The
        // dropdown, set back to five minutes here, changes the interval later.
        autoSave = new SaveManager.AutoSave(5); //default autosave interval is 5 minutes
        autoSave.OnSave(() => SaveStory());
        autoSave.OnSave(() => new Alert(AlertType.Info).SetMessage("Auto saved!").Show());
        InitAutoSaveDropDown();
        InitSimpleModeResizer();

        // Basic stories notify listeners directly and open the deck without calling BasicMode, so
        // the flags just loaded into settings are not cleared.
        if (story.basicMode == true)
        {
            if(onBasicMode != null)
            {
                onBasicMode(story.basicMode);
            }
            OpenDeckView();
            openChapterViewBtn.gameObject.SetActive(false);
        }
        else
        {
            openChapterViewBtn.gameObject.SetActive(true);
        }

        ToggleBasicModeButton(story.basicMode);
    }

    /// <summary>
    /// Same sequence as LoadGame, but from a JSON string. The only difference is the isCloudStory
    /// check when binding autosave.
    /// </summary>
    IEnumerator LoadGameServer(string json)
    {
        StartCoroutine(LoadingScreen());
        story = null;
        JSONConverter jConverter = new JSONConverter();
        story = jConverter.FromJSON(json);

        yield return story;

        if (!story.editable && GameManager.Instance.state == GameManager.State.Edit && story.GetAuthor() != GSparks.Instance.DisplayName)
        {
            new Alert(AlertType.Warning)
            .SetMessage("The author has not allowed editing on this game.")
            .AddButton("Okay", null)
            .Show();
            isStoryLoaded = true;
            storySelection.Show(true);
            yield break;
        }
        isStoryLoaded = true;
        settings.SetStoryTitle(story.title);
        settings.SetDescription(story.description);
        settings.SetCredits(story.credits);
        settings.SetCategory(story.category);
        settings.SetEditable(story.editable);
        settings.SetFontSize(story.fontSize);

        for (int i = 0; i < story.globalFlags.Count; i++)
        {
            Settings.GlobalFlag flag = new Settings.GlobalFlag();
            flag.flag = story.globalFlags[i];
            settings.NewFlag(flag);
        }

        for (int i = 0; i < story.globalResources.Count; i++)
        {
            Settings.GlobalResource resource = new Settings.GlobalResource();
            resource.resource = story.globalResources[i];
            settings.NewRessource(resource);
        }

        for (int i = 0; i < story.chapters.Count; i++)
        {
            EditorChapter chapterView = editor.CreateChapter(story.chapters[i]);
            chapterCardsContainer.Append(chapterView);
        }

        for (int i = 0; i < story.chapters.Count; i++)
        {
            allCards.AddRange(story.chapters[i].normalDeck.cards);

            for (int j = 0; j < story.chapters[i].keySteps.Count; j++)
            {
                allCards.AddRange(story.chapters[i].keySteps[j]);
            }
        }

        for (int i = 0; i < story.seriesSteps.Count; i++)
        {
            allCards.AddRange(story.seriesSteps[i]);
        }

        story.SetCurrentChapter(story.chapters.FirstOrDefault());

        storySelection.Show(false);
        GSparks.Instance.GetComponent<TabSelect>().GetSelectables();
        autoSaveEnable = true;
        autoSave = new SaveManager.AutoSave(5); //default autosave interval is 5 minutes
        // A cloud story opened without a local copy stays in the cloud: autosave writes no file.
        if (!isCloudStory)
        {
            autoSave.OnSave(() => SaveStory());
        }
        autoSave.OnSave(() => new Alert(AlertType.Info).SetMessage("Auto saved!").Show());
        InitAutoSaveDropDown();
        InitSimpleModeResizer();

        if (story.basicMode == true)
        {
            if (onBasicMode != null)
            {
                onBasicMode(story.basicMode);
            }
            OpenDeckView();
            openChapterViewBtn.gameObject.SetActive(false);
        }
        else
        {
            openChapterViewBtn.gameObject.SetActive(true);
        }

        ToggleBasicModeButton(story.basicMode);
    }

    /// <summary>
    /// Resources.FindObjectsOfTypeAll also returns inactive objects, so hidden panels are resized
    /// too. Each resizer is initialised and then sized for the story's current mode.
    /// </summary>
    public void InitSimpleModeResizer()
    {
        var resizerObjects = Resources.FindObjectsOfTypeAll<SimpleModeResizer>().ToArray();

        foreach(SimpleModeResizer resizerObject in resizerObjects)
        {
            resizerObject.Init();
            resizerObject.Resize(GetStory().basicMode);
        }
    }

    /// <summary>
    /// Returns the story as JSON, or null when a title is missing; the calls in this class discard
    /// the string. Chapter titles are read back from their views first, so renames made in the
    /// chapter list are included.
    /// </summary>
    public string SaveStory()
    {
        // Both the story's title and the settings title field must be non-empty.
        if (string.IsNullOrEmpty(story.title) || story.title == string.Empty || settings.GetStoryTitle() == string.Empty)
        {
            new Alert(AlertType.Warning)
                .SetMessage("Please insert a game name!")
                .AddButton("Okay.", null)
                .Show();
            return null;
        }

        for (int i = 0; i < GetStory().chapters.Count; i++)
        {
            GetStory().chapters[i].title = chapterCardsContainer.GetChapter(i).GetTitle();
        }

        new Alert(AlertType.Info)
            .SetMessage("Saved")
            .Show();

        settings.SaveSettings();
        // Runs on every save, autosaves included, recording the story's title as a saved game.
        storySelection.AddSaveGame(story.title);

        JSONConverter jConverter = new JSONConverter();
        return jConverter.ToJson(GetStory(), settings.flags, settings.resources);
    }

    private void InitAutoSaveDropDown()
    {
        // Index 0 matches the five-minute interval the new AutoSave already uses. Indexes above 2
        // leave the interval unchanged.
        autoSaveDropdown.value = 0;
        // Dropdown index 0, 1 and 2 map to 5, 10 and 30 minutes. Bound once a load has made
        // autoSave, and again on each load, so the earlier binding is removed first.
        autoSaveDropdown.onValueChanged.RemoveAllListeners();
        autoSaveDropdown.onValueChanged.AddListener(value =>
        {
            switch (value)
            {
                case 0:
                    autoSave.SetInterval(5);
                    break;
                case 1:
                    autoSave.SetInterval(10);
                    break;
                case 2:
                    autoSave.SetInterval(30);
                    break;
            }
        });
    }

    /// <summary>
    /// Removes the chapter from the story and destroys its view. Its cards stay in allCards.
    /// </summary>
    public void RemoveChapter(Chapter c, EditorChapter chapterView)
    {
        story.chapters.Remove(c);
        Destroy(chapterView.gameObject);
        GSparks.Instance.GetComponent<TabSelect>().GetSelectables();
    }

    /// <summary>
    /// Runs in full even when the chapter view is already open. It clears the editor's records,
    /// closes the card view and empties the deck containers, then swaps the card container for the
    /// chapter container.
    /// </summary>
    public void OpenChapterView()
    {
        SetEditorView(EditorView.ChapterView);

        editor.ClearRecords();
        cardView.Close();

        ClearDeckView();

        cardContainer.gameObject.SetActive(false);
        chapterContainer.gameObject.SetActive(true);

        cardView.ClearResolutions();
        cardContainer.gameObject.SetActive(false);

        chapterContainer.gameObject.SetActive(true);
        GSparks.Instance.GetComponent<TabSelect>().GetSelectables();
        HighlightViewButton();
    }

    /// <summary>
    /// Needs a current chapter. Coming from the card view it continues after the unsaved close; if
    /// the deck view is already open, it stops at the next check.
    /// </summary>
    public void OpenDeckView()
    {
        Chapter currentChapter = GetStory().GetCurrentChapter();
        if(currentChapter == null)
        {
            new Alert(AlertType.Info)
                .SetMessage("No chapter selected or no chapters available!")
                .Show();
            return;
        }

        // The card view opened over the deck only closes, unsaved, back to the deck it covers.
        if (editorView == EditorView.CardView)
            cardView.CloseUnsaved();

        // An open deck is left as it is, so its containers are not refilled.
        if (editorView == EditorView.DeckView)
            return;

        SetEditorView(EditorView.DeckView);

        chapterContainer.gameObject.SetActive(false);

        cardView.Close();

        cardContainer.gameObject.SetActive(true);

        // The random and key containers show the current chapter's cards. The end container shows
        // the story-wide endCards, which are the same for every chapter.
        randomCardsContainer.Open(currentChapter.normalDeck.cards);
        keyStepContainer.Open(currentChapter.keySteps);
        endCardsContainer.Open(GetStory().endCards);

        settings.UpdateHeaderTexts();
        GSparks.Instance.GetComponent<TabSelect>().GetSelectables();
        HighlightViewButton();
    }

    /// <summary>
    /// Needs a current card on the story. Both containers are hidden, so only the card editor is
    /// visible.
    /// </summary>
    public void OpenCardView()
    {
        if (GetStory().GetCurrentCard() == null)
        {
            new Alert(AlertType.Info)
            .SetMessage("No card selected!")
            .Show();
            return;
        }

        chapterContainer.gameObject.SetActive(false);
        cardContainer.gameObject.SetActive(false);

        // Over the deck the card view is the editor's view until it closes; over the chapters it
        // stays a window on them.
        if (editorView == EditorView.DeckView)
            SetEditorView(EditorView.CardView);
        cardView.EditCard(GetStory().GetCurrentCard());
        chapterContainer.gameObject.SetActive(false);
        cardContainer.gameObject.SetActive(false);
        HighlightViewButton();
    }

    /// <summary>
    /// Key steps are removed outright, while the two card containers are only closed.
    /// </summary>
    public void ClearDeckView()
    {
        randomCardsContainer.Close();
        keyStepContainer.RemoveAll();
        endCardsContainer.Close();
        GSparks.Instance.GetComponent<TabSelect>().GetSelectables();
    }

    /// <summary>
    /// Gives viewHighlightColor to exactly one of the three buttons, chosen by editorView; the
    /// other two get the colour read in Start.
    /// </summary>
    public void HighlightViewButton()
    {
        switch (editorView)
        {
            case EditorView.CardView:
                openCardViewBtn.color = viewHighlightColor;
                openDeckViewBtn.color = viewButtonsColor;
                openChapterViewBtn.color = viewButtonsColor;
                break;
            case EditorView.ChapterView:
                openCardViewBtn.color = viewButtonsColor;
                openDeckViewBtn.color = viewButtonsColor;
                openChapterViewBtn.color = viewHighlightColor;
                break;
            case EditorView.DeckView:
                openCardViewBtn.color = viewButtonsColor;
                openDeckViewBtn.color = viewHighlightColor;
                openChapterViewBtn.color = viewButtonsColor;
                break;
        }
    }

    /// <summary>
    /// Three tips in order: key steps, the random deck and end cards, each anchored to its own
    /// RectTransform.
    /// </summary>
    public void ShowTutorial()
    {
        // Shown once: the flag is cleared as the walkthrough starts.
        GSparks.Instance.tutorialFlag = false;

        new DynamicTooltip()
            .AddTip("Key cards", "Key steps hold your story's key cards. The steps are played in order, and from each one a key card is picked.", "Next", keyCardsTuttarget, TipOrientation.DownEdge, null, 10)
            .AddTip("Random cards", "Between the key steps, random cards are drawn from this deck whenever their conditions are met.", "Next", randomCardsTuttarget, TipOrientation.RightEdge, null, 10)
            .AddTip("End cards", "An end card ends the game as soon as its conditions are met.", "Got it", endCardsTuttarget, TipOrientation.TopEdge, null, 10)
            .Show();
    }
}
