/*
 * Backs the editor's settings side menu. It finds the menu's widgets by tab and field name, fills
 * the category and style controls, and builds a row of input widgets for each global resource and
 * flag. Each GlobalResource and GlobalFlag pairs a model object with its row: the widgets hold the
 * live values, and SaveSettings pushes them into the story, the resources and the flags. Start
 * must run before the other methods, since it caches the editor handler and calls BuildSideMenu,
 * which fills every widget field used later. UploadStory and PlayStory both pass isStoryValid
 * before asking the user to confirm.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Text.RegularExpressions;
using System.IO;
using System.Linq;

public class Settings : MonoBehaviour {

	#region Author Settings
	EditorHandler editorHandler;

	public GameObject playModeDebug;

	/// <summary>
	/// Every resource row, public or not. publicRessources holds only the rows whose toggle is on,
	/// and it is the list the four-resource cap counts.
	/// </summary>
	public List<GlobalResource> resources = new List<GlobalResource>();
    public List<GlobalResource> publicRessources = new List<GlobalResource>();
    /// <summary>
    /// Flags follow the same split: publicFlags is the subset of flags whose toggle is on.
    /// </summary>
    public List<GlobalFlag> flags = new List<GlobalFlag>();
    public List<GlobalFlag> publicFlags = new List<GlobalFlag>();
    #endregion

    #region Side Menu

    public EditorSideMenu sideMenu;

    #region Story Settings Field

    InputField storyNameField;
    InputField descriptionField;
    InputField creditsField;
    Toggle isEditableToggle;

    #endregion

    #region Resources & Flags Field

    Button addResourceButton;
    [HideInInspector] public Button addFlagButton;

    Transform resourceContainer;
    Transform flagContainer;

    #endregion

    #region Categories Field

    Dropdown categoriesDropdown;

    #endregion

    #region Layout Field

    Dropdown cardStyleDropdownFront;
    Dropdown cardStyleDropdownBack;
    Image cardStylePreviewFront;
    Image cardStylePreviewBack;
    Slider textSizeSlider;

    #endregion
    #endregion

    #region Global Resources & Flags

    /// <summary>
    /// Pairs a Resource with the widgets of its row. The getters read the widgets live; the
    /// resource itself changes only when UpdateName, UpdateValues or the toggle listener from
    /// NewRessource runs.
    /// </summary>
    [System.Serializable]
    public class GlobalResource {
        public Resource resource;

        public InputField field;
        public Button icon;
        public InputField minField;
        public InputField maxField;
        public InputField startValue;
        public Toggle toggle;
        public Button delete;

        public GameObject uiElement;

        public void UpdateName() {
            resource.name = field.text;
        }

        /// <summary>
        /// Copies the limits and start value from the fields into the resource. An empty max field
        /// clears hasMax and an empty min field clears hasMin. If a max is set and the min is not
        /// below it, an alert is shown and the method returns before the start value is copied.
        /// </summary>
        public void UpdateValues () {
            if (maxField.text != string.Empty)
                resource.MaxValue = Max();
            else
                resource.hasMax = false;

            if (minField.text != string.Empty) {
                if (resource.hasMax && Min() >= Max()) {
                    // Autofix only rewrites the fields; the resource picks them up on the next
                    // UpdateValues. With all three fields reading zero it writes start 1, min 0,
                    // max 20. Otherwise it mirrors the max, so min 5 and max 3 become min -3 and
                    // max 3.
                    new Alert(AlertType.Warning).SetMessage("Minimum should be less than maximum value").AddButton("Okay", () => { }).AddButton("Autofix", () => {
                        if (StartValue() == 0 && Min() == 0 && Max() == 0) {
                            SetStartValue("1");
                            SetMin("0");
                            SetMax("20");
                        }
                        else {
                            SetMin(-Mathf.Abs(Max()) + "");
                            SetMax(Mathf.Abs(Max()) + "");
                        }
                    }).Show();

                    return;
                }
                else
                    resource.MinValue = Min();
            }
            else
                resource.hasMin = false;

            // Reached only when the limits passed. The start value is stored even if the range
            // check below then warns about it.
            resource.Value = StartValue();

            // Only the limits that are set are compared. Example: max 10, min empty, start -3 is
            // in range; min 0, max empty, start 5 is too.
            if ((resource.hasMin && StartValue() < Min()) || (resource.hasMax && StartValue() > Max())) {
                // Auto fix sets the start one above the minimum, so min 0 gives start 1. With an
                // empty min field, Min reads 0, so the start also becomes 1.
                new Alert(AlertType.Warning).SetMessage("Start value must be between maximum and minimum!").AddButton("Okay", () => { }).AddButton("Auto fix", () => {
                    SetStartValue((Min() + 1) + "");
                }).Show();
            }
        }

        public string GetName() {
            return field.text;
        }

        public void SetName(string name) {
            field.text = name;
        }

        /// <summary>
        /// Reads the model's flag, not the toggle. The toggle listener set up in NewRessource keeps
        /// the two in step.
        /// </summary>
        public bool isPublic() {
            return resource.isPublic;
        }

        public void SetPublic(bool enable) {
            toggle.isOn = enable;
        }

        /// <summary>
        /// Text that does not parse, including an empty field, reads as 0. A caller therefore
        /// cannot tell an empty limit from a zero one by this value alone.
        /// </summary>
        public float Min() {
            float min = 0;
            float.TryParse(minField.text, out min);
            return min;
        }

        public void SetMin(string min) {
            minField.text = min;
        }

        public float Max() {
            float max = 0;
            float.TryParse(maxField.text, out max);
            return max;
        }

        public void SetMax(string max) {
            maxField.text = max;
        }

        public float StartValue() {
            float start = 0;
            float.TryParse(startValue.text, out start);
            return start;
        }

        public void SetStartValue(string start) {
            startValue.text = start;
        }
    }

    /// <summary>
    /// Pairs a Flag with its row. Unlike a resource, the name is kept in this class, and isPublic
    /// reads the toggle directly.
    /// </summary>
    [System.Serializable]
    public class GlobalFlag {
        public Flag flag;
        public string name;

        public InputField field;
        public Toggle toggle;
        public Button delete;

        public GameObject uiElement;

        /// <summary>
        /// GetFlags returns this stored name, so text typed in the field appears there only after
        /// UpdateName runs, which SaveSettings does.
        /// </summary>
        public void UpdateName() {
            name = field.text;
        }

        public string GetName() {
            return field.text;
        }

        public bool isPublic() {
            return toggle.isOn;
        }

        public void SetPublic(bool enable) {
            toggle.isOn = enable;
        }

        public void SetName(string name) {
            field.text = name;
            this.name = name;
        }
    }
    #endregion

    #region Side Menu Methods
    /// <summary>
    /// Caches the editor handler before building the menu. Methods that use editorHandler or any
    /// widget field need this to have run.
    /// </summary>
    void Start () {

        editorHandler = EditorHandler.Instance;

        BuildSideMenu();
    }

    /// <summary>
    /// Looks up each widget by tab name and field name. It then attaches the listeners that keep
    /// the style manager and the resource and flag lists in step with the UI.
    /// </summary>
    void BuildSideMenu() {
        sideMenu.Build();

        sideMenu.GetTab("Settings").gameObject.SetActive(true);

        #region Story Settings

        storyNameField = sideMenu.GetField<InputField>("Settings", "storyName");
        Debug.Log(storyNameField);
        descriptionField = sideMenu.GetField<InputField>("Settings", "description");
        creditsField = sideMenu.GetField<InputField>("Settings", "credits");
        isEditableToggle = sideMenu.GetField<Toggle>("Settings", "isEditable");

        #endregion

        #region Categories

        categoriesDropdown = sideMenu.GetField<Dropdown>("Settings", "genre");
        // AddOptions appends, so a dropdown index equals a categories index only when the dropdown
        // starts empty. GetCategory and GetCurrentCategory rely on that.
        categoriesDropdown.AddOptions(GSparks.Instance.categories.ToList<string>());

        #endregion

        #region Styles

        cardStyleDropdownFront = sideMenu.GetField<Dropdown>("Styles", "cardStyleDropdownFront");
        cardStyleDropdownBack = sideMenu.GetField<Dropdown>("Styles", "cardStyleDropdownBack");
        cardStylePreviewFront = sideMenu.GetField<Image>("Styles", "cardStylePreviewFront");
        cardStylePreviewBack = sideMenu.GetField<Image>("Styles", "cardStylePreviewBack");
        textSizeSlider = sideMenu.GetField<Slider>("Styles", "textSizeSlider");

        // The slider gives a float, which is cast down to a whole font size. Each style dropdown
        // index is used directly as an index into styleManager.styleNames, so the options have to
        // be listed in that order.
        textSizeSlider.onValueChanged.AddListener((float size) => SetFontSize((int)size));
        cardStyleDropdownFront.onValueChanged.AddListener((int index) => SetCardStylePreview(styleManager.styleNames[index], true));
        cardStyleDropdownBack.onValueChanged.AddListener((int index) => SetCardStylePreview(styleManager.styleNames[index], false));

        #endregion

        #region Resources & Flags

        addFlagButton = sideMenu.GetField<Button>("Resources & Flags", "addFlagButton");
        addResourceButton = sideMenu.GetField<Button>("Resources & Flags", "addResourceButton");
        resourceContainer = sideMenu.GetField<RectTransform>("Resources & Flags", "resourceContainer");
        flagContainer = sideMenu.GetField<RectTransform>("Resources & Flags", "flagContainer");

        // The cap counts public resources only. With four public rows, adding is refused, but rows
        // whose toggle is off do not count. A new row starts public with an empty name, so
        // NewRessource leaves its number fields blank.
        addResourceButton.onClick.AddListener(() => {
            if (publicRessources.Count == 4) {
                new Alert(AlertType.Warning).SetMessage("You can only add four resources.").AddButton("Okay", null).Show();
                return;
            }

            GlobalResource global = new GlobalResource() {
                resource = new Resource(string.Empty, 0f)
            };
            global.resource.isPublic = true;
            NewRessource(global);
        });

        // A new flag starts with an empty name and the value false, then gets its row through
        // NewFlag.
        addFlagButton.onClick.AddListener(() => {
            GlobalFlag global = new GlobalFlag() {
                flag = new Flag(string.Empty, false)
            };

            NewFlag(global);
        });

        #endregion
    }
    #endregion

    #region Styles
    /// <summary>
    /// Updates the preview text, the slider and the style manager together. It can be called from
    /// the slider listener or from outside to bring all three into line.
    /// </summary>
    public void SetFontSize(int size) {
        sideMenu.GetField<Text>("Styles", "textSizePreview").fontSize = size;
        textSizeSlider.value = size;
        styleManager.fontSize = size;
    }

    /// <summary>
    /// Stores the style name, shows its sprite and moves the matching dropdown to the name's
    /// position in styleNames. From the dropdown listener, that position is the one just picked;
    /// from other callers, it brings the dropdown into line.
    /// </summary>
    public void SetCardStylePreview(string name, bool front) {
        if (front) {
            styleManager.SetStyleNameFront(name);
            cardStylePreviewFront.sprite = EditorStyleManager.GetStyle(name);

            cardStyleDropdownFront.value = styleManager.styleNames.FindIndex(s => s == name);
        }
        else {
            styleManager.SetStyleNameBack(name);
            cardStylePreviewBack.sprite = EditorStyleManager.GetStyle(name);

            cardStyleDropdownBack.value = styleManager.styleNames.FindIndex(s => s == name);
        }
    }

    public string GetCardStyleFront() {
        return styleManager.GetCurrentStyleNameFront();
    }

    public string GetCardStyleBack() {
        return styleManager.GetCurrentStyleNameBack();
    }
    #endregion

    #region Header & Upload
    [Header("Prefabs")]
    public GameObject ressourceFieldPREFAB;
    public GameObject flagFieldPREFAB;

    [Header("Header Texts")]
    public Text projectNameText;
    public Text chapterNameText;
    public Text currentCardNameText;

    public Animator anim;

    public EditorStyleManager styleManager;

    public GameObject settingsPanel;

    /// <summary>
    /// The project name shows the sanitized title from the name field, not the title stored in the
    /// story.
    /// </summary>
    public void UpdateHeaderTexts() {
        projectNameText.text                = GetStoryTitle();
        chapterNameText.text                = editorHandler.GetStory().GetCurrentChapter().title;
    }

    #region Story Upload & Test
    /// <summary>
    /// Validation problems are shown and stop the upload. Otherwise the user confirms, and the
    /// result of SaveStory is handed to the upload manager with the story's title, its description
    /// and the category chosen in the dropdown.
    /// </summary>
    public void UploadStory () {
        string errMsg = string.Empty;

        if(!isStoryValid(out errMsg)) {
            new Alert(AlertType.Warning).SetMessage(errMsg).AddButton("Okay", null).Show();
            return;
        }

        new Alert(AlertType.Warning).SetMessage("Upload game?").AddButton("Upload", () => {
            GSparks.Instance.uploadManager.UploadJSONFile(editorHandler.SaveStory(), editorHandler.GetStory().title, editorHandler.GetStory().description, GetCategory(editorHandler.settings.categoriesDropdown.value));
        }).AddButton("Cancel", null).Show();       
    }
    #endregion

    /// <summary>
    /// Counts resources whose model is public and shows its own alert when there are none. A caller
    /// therefore gets that alert in addition to its own message.
    /// </summary>
    public bool areResourcesActive () {
        List<GlobalResource> publicResources = resources.Where(r => r.isPublic() == true).ToList<GlobalResource>();

        if (publicResources.Count == 0) {
            new Alert(AlertType.Warning).SetMessage("Please set up at least one active resource").AddButton("Okay", null).Show();
            return false;
        }

        return true;
    }

    /// <summary>
    /// Uses the same validation gate as UploadStory. On confirmation the story is saved before
    /// LoadGame is called with its title.
    /// </summary>
    public void PlayStory() {
        string errMsg = string.Empty;

        if (!isStoryValid(out errMsg)) {
            new Alert(AlertType.Warning).SetMessage(errMsg).AddButton("Okay", null).Show();
            return;
        }

        new Alert(AlertType.Warning).SetMessage("Play game?").AddButton("Okay", () => {
            editorHandler.SaveStory();
            GameManager.Instance.LoadGame(editorHandler.GetStory().title, true);
            print("playa");
        }).AddButton("Cancel", null).Show();
    }

    /// <summary>
    /// Validates the story for publishing or test play. Returns a message listing anything missing so the user can act on it
    /// </summary>
    public bool isStoryValid(out string throwMessage) {
        // Every check runs, so the message lists all issues at once. The header line is in the
        // message even when valid is true. With no resources at all, both the resource line and
        // the active-resource line are added.
        Story savedStory = editorHandler.GetStory();
        string errMsg = "You have following issues:\n";
        bool valid = true;

        if (savedStory.chapters.Count < 1) {
            errMsg += "- no chapters\n";
            valid = false;
        }
        if (savedStory.title == string.Empty) {
            errMsg += "- no game name\n";
            valid = false;
        }
        if (resources.Count < 1) {
            errMsg += "- no resources, please define ressources first (in the settings -> resources tab)\n";
            valid = false;
        }
        if (!areResourcesActive()) {
            errMsg += "- no active resource, please activate ressources first (in the settings -> resources tab)\n";
            valid = false;
        }
        // Basic mode skips the per-chapter check. Otherwise any chapter with fewer than three key
        // steps is listed by its title.
        if (!editorHandler.GetStory().basicMode) {
            for (int i = 0; i < savedStory.chapters.Count; i++) {
                if (savedStory.chapters[i].keySteps.Count < 3) {
                    errMsg += "- no keysteps in chapter: " + '"' + savedStory.chapters[i].title + '"' + "\n";
                    valid = false;
                }
            }
        }

        throwMessage = errMsg;
        return valid;
    }

    #endregion

    #region Setter & Getter

    #region Story Settings Getter and Setter
    public bool GetEditable() {
        return isEditableToggle.isOn;
    } 

    public void SetEditable(bool isEditable) {
        isEditableToggle.isOn = isEditable;
    }
    #endregion

    #region Category Getter and Setter
    /// <summary>
    /// Reads the dropdown's option texts, which BuildSideMenu filled from the GSparks categories.
    /// </summary>
    public List<string> GetCategories () {
        List<string> cat = new List<string>();

        for (int i = 0; i < categoriesDropdown.options.Count; i++) {
            cat.Add(categoriesDropdown.options[i].text);
        }

        return cat;
    }
    #endregion

    #region Flag Getter and Setter
    /// <summary>
    /// Uses each flag's stored name, so edits not yet saved are missing. GetResources below reads
    /// the name fields live.
    /// </summary>
    public List<string> GetFlags() {
        List<string> flagList = new List<string>();

        for (int i = 0; i < flags.Count; i++) {
            flagList.Add(flags[i].name);
        }

        return flagList;
    }
    #endregion

    #region Resource Getter and Setter
    public List<string> GetResources () {
        List<string> resourceList = new List<string>();

        for (int i = 0; i < resources.Count; i++) {
            resourceList.Add(resources[i].GetName());
        }

        return resourceList;
    }
    #endregion

    #region Header Getter and Setter
    public string GetCategory(int index) {
        return GSparks.Instance.categories[index];
    }

    public string GetCurrentCategory () {
        return GSparks.Instance.categories[categoriesDropdown.value];
    }

    /// <summary>
    /// FindIndex gives -1 when no option has that text.
    /// </summary>
    public void SetCategory (string name) {
        categoriesDropdown.value = categoriesDropdown.options.FindIndex(o => o.text == name);
    }

    /// <summary>
    /// The title is passed through MakeValidFileName, so characters that are not allowed in file
    /// names come back as underscores.
    /// </summary>
    public string GetStoryTitle () {
        return MakeValidFileName(storyNameField.text);
    }

    public void SetStoryTitle (string title) {
        storyNameField.text = title;
    }

    public string GetDescription() {
        return descriptionField.text;
    }

    public void SetDescription (string des) {
        descriptionField.text = des;
    }

    public string GetCredits() {
        return creditsField.text;
    }

    public void SetCredits (string credits) {
        creditsField.text = credits;
        Debug.Log(credits);
    }

    public GlobalResource GetResource (int index) {
        return resources[index];
    }

    /// <summary>
    /// Matches on each row's current field text. It returns null when no row has that name, and
    /// with duplicate names the first row wins.
    /// </summary>
    public GlobalResource GetResource (string name) {
        return resources.Find(r => r.GetName() == name);
    }

    public GlobalFlag GetFlag(int index) {
        return flags[index];
    }

    /// <summary>
    /// Matches on the live field text rather than the stored name, so it finds a renamed flag
    /// before it is saved.
    /// </summary>
    public GlobalFlag GetFlag (string name) {
        return flags.Find(f => f.field.text == name);
    }
    #endregion

    #region Adding Items
    /// <summary>
    /// Creates the row under the resource container and binds its widgets by child position: 0
    /// name, 1 public toggle, 2 delete, 3 min, 4 max, 5 start value. The prefab has to keep that
    /// order.
    /// </summary>
    public void NewRessource (GlobalResource res) {
        GameObject ressourceItem = Instantiate(ressourceFieldPREFAB, resourceContainer.transform);
        res.uiElement = ressourceItem;

        res.field = ressourceItem.transform.GetChild(0).GetComponent<InputField>();
        res.minField = ressourceItem.transform.GetChild(3).GetComponent<InputField>();
        res.maxField = ressourceItem.transform.GetChild(4).GetComponent<InputField>();
        res.startValue = ressourceItem.transform.GetChild(5).GetComponent<InputField>();
        res.toggle = ressourceItem.transform.GetChild(1).GetComponent<Toggle>();

        res.SetName(res.resource.name);

        res.SetPublic(res.resource.isPublic);
        // Number fields are filled only for a named resource. A blank new one shows empty fields,
        // which UpdateValues reads as no min and no max.
        if(res.resource.name != string.Empty) {
            res.SetMin(res.resource.MinValue + "");
            res.SetMax(res.resource.MaxValue + "");
            res.SetStartValue(res.resource.Value + "");
        }

        // Keeps publicRessources in step with the toggle. Contains guards against a duplicate,
        // because NewRessource also adds a public row.
        res.toggle.onValueChanged.AddListener((bool publicValue) => {
            res.resource.isPublic = publicValue;
            if (res.resource.isPublic) {
                if(!publicRessources.Contains(res))
                    publicRessources.Add(res);
            }
            else
                publicRessources.Remove(res);
        });

        res.toggle.isOn = res.resource.isPublic;
        res.delete = ressourceItem.transform.GetChild(2).GetComponent<Button>();
        // Deletion asks for confirmation first. The closure holds this row, so the right entry is
        // removed however the list has shifted.
        res.delete.onClick.AddListener(() => {
            new Alert(AlertType.Warning).SetMessage("Delete Resource?").AddButton("Delete resource?", () => {
                DeleteRessource(res);
            }).AddButton("Cancel", null).Show();
        });

        // The row is registered after its listeners are attached, and it is added to the public
        // list here when it starts public.
        resources.Add(res);
        if (res.resource.isPublic)
            publicRessources.Add(res);
    }

    /// <summary>
    /// Destroys the row and drops it from both lists. Removing it from publicRessources frees a
    /// slot under the four-resource cap.
    /// </summary>
    public void DeleteRessource (GlobalResource res) {
        Destroy(res.uiElement);

        resources.Remove(res);
        if (publicRessources.Contains(res))
            publicRessources.Remove(res);
    }

    /// <summary>
    /// Built like a resource row: child 0 is the name field, 1 the public toggle and 2 the delete
    /// button. SetName writes both the field and the stored name, so a fresh flag's name matches
    /// its field.
    /// </summary>
    public void NewFlag (GlobalFlag globalFlag) {
        GameObject flagItem = Instantiate(flagFieldPREFAB, flagContainer.transform);
        globalFlag.uiElement = flagItem;

        globalFlag.field = flagItem.transform.GetChild(0).GetComponent<InputField>();
        globalFlag.toggle = flagItem.transform.GetChild(1).GetComponent<Toggle>();

        globalFlag.SetPublic(globalFlag.flag.isPublic);

        globalFlag.SetName(globalFlag.flag.name);

        Debug.Log(globalFlag.GetName() + "DAS IST EIN FLAG");

        // The listener writes the toggle again with the value it already has, then updates
        // publicFlags from it. The Contains check keeps a flag from being listed twice.
        globalFlag.toggle.onValueChanged.AddListener((bool publicValue) => {
            globalFlag.SetPublic(publicValue);

            if (globalFlag.isPublic()) {
                if(!publicFlags.Contains(globalFlag))
                    publicFlags.Add(globalFlag);
            }
            else
                publicFlags.Remove(globalFlag);
        });

        globalFlag.delete = flagItem.transform.GetChild(2).GetComponent<Button>();
        globalFlag.delete.onClick.AddListener(() => {
            new Alert(AlertType.Warning).SetMessage("Delete Flag?").AddButton("Delete", () => {
                DeleteFlag(globalFlag);
            }).AddButton("Cancel", null).Show();
        });

        flags.Add(globalFlag);
        if (globalFlag.isPublic())
            publicFlags.Add(globalFlag);

    }

    public void DeleteFlag(GlobalFlag flag) {
        Destroy(flag.uiElement);

        flags.Remove(flag);
        if (publicFlags.Contains(flag))
            publicFlags.Remove(flag);

    }

    /// <summary>
    /// Clears both lists and destroys every row under the flag container. Unity's Destroy is
    /// deferred to the end of the frame, so childCount and the child indices stay stable while the
    /// loop runs. Resources are left untouched.
    /// </summary>
    public void RemoveAllFlags () {
        flags.Clear();
        publicFlags.Clear();
        for (int i = 0; i < flagContainer.childCount; i++) {
            Destroy(flagContainer.GetChild(i).gameObject);
        }
    }
    #endregion
    #endregion

    #region Save
    /// <summary>
    /// Copies the menu into the story, then pushes each row into its model. UpdateValues can raise
    /// an alert for each resource with bad limits or a bad start value, and a resource with bad
    /// limits keeps its old start value.
    /// </summary>
    public void SaveSettings() {
        editorHandler.GetStory().title = GetStoryTitle();
        editorHandler.GetStory().description = GetDescription();
        editorHandler.GetStory().credits = GetCredits();
        editorHandler.GetStory().category = GetCurrentCategory();
        editorHandler.GetStory().editable = GetEditable();
        editorHandler.GetStory().fontSize = styleManager.fontSize;

        editorHandler.settings.projectNameText.text = GetStoryTitle();

        for (int i = 0; i < resources.Count; i++) {
            GetResource(i).UpdateName();
            GetResource(i).UpdateValues();
        }

        for (int i = 0; i < flags.Count; i++) {
            GetFlag(i).UpdateName();
        }
    }
    #endregion 

    #region Helper
    /// <summary>
    /// The first alternative matches trailing dots together with any invalid characters before
    /// them; the second matches any run of invalid characters. Each match becomes a single
    /// underscore, so "a//b" gives "a_b" and "tale..." gives "tale_".
    /// </summary>
    static string MakeValidFileName(string name) {
        string invalidChars = System.Text.RegularExpressions.Regex.Escape(new string(System.IO.Path.GetInvalidFileNameChars()));
        string invalidRegStr = string.Format(@"([{0}]*\.+$)|([{0}]+)", invalidChars);

        return Regex.Replace(name, invalidRegStr, "_");
    }
    #endregion
}
