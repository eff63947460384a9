/*
 * Runs the card editing window. EditCard loads a card, through its tile or as a bare Card, into
 * three views: requirement, which also holds the card's title, main text and choice setting, and
 * the left and right resolution views; it then wires the save and delete buttons to that card.
 * SaveCard writes every field back, clears the option rows and calls Close, which shows the
 * chapter or deck container again. Start runs Init once and closes the window. The story's current
 * card is shared state: EditCard sets it first, because the type dropdown's listener writes to it
 * through SetCardType.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Card editor handling. UI to change cards.
/// </summary>
public class CardView : MonoBehaviour
{

    public Button deleteButton;
    public GameObject window;
    public Button saveCardButton;
    public Dropdown cardTypeDropdown;
    public Toggle choicesToggle;
    public Toggle isEndCardToggle;
    public GameObject buttonPanel;
    public GameObject thisHappensTextLeft;
    public GameObject thisHappensTextRight;
    public IconsView iconsView;
    /// <summary>
    /// The tile being edited; the Card overload sets it to null when no tile shows the card.
    /// </summary>
    private EditorCard currentEditorCard;
    public ResolutionView leftResolution;
    public RequirementView requirement;
    public ResolutionView rightResolution;
    private InputField mainTextInput;
    /// <summary>
    /// Enforced by the main text listener set up in Init, which trims the field once it grows
    /// longer.
    /// </summary>
    public int maxTextLength;
    public Image piktogramImage;
    EditorHandler editorHandler;
    CGD4EEditor editor;
    Settings settings; 



    /// <summary>
    /// Close reads editorHandler, so the handler references are fetched first; the window then
    /// starts hidden.
    /// </summary>
    private void Start()
    {
        editorHandler = EditorHandler.Instance;
        editor = editorHandler.editor;
        settings = editorHandler.settings;
        Init();
        Close();
    }

    /// <summary>
    /// Sets card picture.
    /// </summary>
    /// <param name="s"></param>
    public void SetPiktogram(Sprite s)
    {
        piktogramImage.sprite = s;
    }

    /// <summary>
    /// Initialises this card editor window.
    /// </summary>
    public void Init()
    {
        leftResolution.InitialiseAddButton();
        rightResolution.InitialiseAddButton();
        requirement.InitialiseAddButton();

        // Options are appended in enum order and the chosen index is cast back to CardType, which
        // matches while the enum's values run 0, 1, 2 and so on. Each call adds another full set
        // of options and listeners, so Init should run once.
        foreach (CardType cardType in System.Enum.GetValues(typeof(CardType)))
        {
            cardTypeDropdown.options.Add(new Dropdown.OptionData() { text = cardType.ToString() });
        }

        cardTypeDropdown.onValueChanged.AddListener(
            delegate (int value) {
                SetCardType((CardType)value);
            }
        );

        // With choices off, the right resolution's title and text fields become read-only; their
        // content is kept and is still saved.
        choicesToggle.onValueChanged.AddListener(
            delegate (bool enable) {
                rightResolution.titleField.interactable = enable;
                rightResolution.textField.interactable = enable;
            }
        );

        // The requirement view's text field serves as the card's main text.
        mainTextInput = requirement.textField;
        mainTextInput.onValueChanged.AddListener(
            delegate (string value) {
                if (value.Length > maxTextLength)
                {
                    Debug.Log(value.Length);
                    Debug.Log(mainTextInput.text.Length );
                    new Alert(AlertType.Warning).SetMessage("Text too long! 100 characters maximum").AddButton("Okay", null).Show();
                    // Only the last character goes, and setting text raises this listener again,
                    // so the check repeats until the text fits; a paste three characters over the
                    // limit is trimmed three times, each time with its own alert.
                    mainTextInput.text = mainTextInput.text.Remove(mainTextInput.text.Length - 1);
                }

            }
        );
    }

    /// <summary>
    /// Opens the UI.
    /// </summary>
    public void Open()
    {
        window.gameObject.SetActive(true);
        buttonPanel.gameObject.SetActive(true);
        GSparks.Instance.GetComponent<TabSelect>().GetSelectables();
    }

   /// <summary>
   /// Closes UI without saving.
   /// </summary>
    public void CloseUnsaved()
    {
        // Nothing was written to the card, so discarding the option rows leaves it as it was.
        ClearResolutions();
        Close();
    }

    /// <summary>
    /// Closes UI and sets active UI.
    /// </summary>
    public void Close()
    {
        // Restores whichever container matches the handler's current view; in the card view every
        // EditorContainer repaints so previews show the saved values, and the card view opened
        // over the deck gives way to the deck view.
        if (editorHandler.GetEditorView() == EditorHandler.EditorView.ChapterView)
        {
            editorHandler.chapterContainer.gameObject.SetActive(true);
            editorHandler.cardContainer.gameObject.SetActive(false);
        }
        else
        {
            editorHandler.chapterContainer.gameObject.SetActive(false);
            editorHandler.cardContainer.gameObject.SetActive(true);
            editorHandler.GetComponentsInChildren<EditorContainer>().ToList().ForEach(eC => eC.RepaintCards());
            editorHandler.SetEditorView(EditorHandler.EditorView.DeckView);
            editorHandler.HighlightViewButton();
        }
        window.gameObject.SetActive(false);
        buttonPanel.gameObject.SetActive(false);
        GSparks.Instance.GetComponent<TabSelect>().GetSelectables();
    }


    /// <summary>
    /// Saves card to current editor card.
    /// </summary>
    /// <param name="editorCard"></param>
    public void SaveCard(EditorCard editorCard)
    {
        // Writes every field back in place; the out arguments replace the card's flag, resource
        // and requirement lists with the ones the views build from their rows. This must come
        // before ClearResolutions, which destroys those rows.
        Card thisCard = editorCard.GetCardObject();
        thisCard.title = requirement.GetTitle();
        thisCard.Text = requirement.GetText();
        thisCard.enableChoices = requirement.isMultipleChoices();
        // The piktogram is stored by sprite name and looked up again through
        // iconsView.GetPiktogram when the card is read.
        thisCard.piktogram = piktogramImage.sprite.name;
        thisCard.leftResolution.title = leftResolution.GetTitle();
        thisCard.rightResolution.title = rightResolution.GetTitle();
        thisCard.leftResolution.text = leftResolution.GetText();
        thisCard.rightResolution.text = rightResolution.GetText();

        leftResolution.SaveResolutionFields(out thisCard.leftResolution.flagChange, out thisCard.leftResolution.resourceChange);
        rightResolution.SaveResolutionFields(out thisCard.rightResolution.flagChange, out thisCard.rightResolution.resourceChange);
        requirement.SaveRequirementFields(out thisCard.requiredFlags, out thisCard.resourceRequirements);

        ClearResolutions();

        // Dropping the save listener stops a later press from saving into this card again; the
        // next EditCard adds a fresh one.
        saveCardButton.onClick.RemoveAllListeners();
        editorCard.Repaint();
        Close();
    }

    /// <summary>
    /// Saves card to current card.
    /// </summary>
    /// <param name="card"></param>
    public void SaveCard(Card card)
    {
        // Same as the tile overload but with no tile to repaint; Close repaints every container
        // when in the deck view.
        card.title = requirement.GetTitle();
        card.Text = requirement.GetText();
        card.enableChoices = requirement.isMultipleChoices();
        card.piktogram = piktogramImage.sprite.name;
        card.leftResolution.title = leftResolution.GetTitle();
        card.rightResolution.title = rightResolution.GetTitle();
        card.leftResolution.text = leftResolution.GetText();
        card.rightResolution.text = rightResolution.GetText();

        leftResolution.SaveResolutionFields(out card.leftResolution.flagChange, out card.leftResolution.resourceChange);
        rightResolution.SaveResolutionFields(out card.rightResolution.flagChange, out card.rightResolution.resourceChange);
        requirement.SaveRequirementFields(out card.requiredFlags, out card.resourceRequirements);

        ClearResolutions();
        saveCardButton.onClick.RemoveAllListeners();
        
        Close();
    }

   /// <summary>
   /// Clears resolutions UI.
   /// </summary>
    public void ClearResolutions()
    {
        // Unity destroys the rows at the end of the frame, so the view lists are cleared too,
        // which drops the references to them at once.
        foreach (Transform resolutionContainer in leftResolution.optionsContainer.transform)
        {
            Destroy(resolutionContainer.gameObject);
        }
        foreach (Transform resolutionContainer in rightResolution.optionsContainer.transform)
        {
            Destroy(resolutionContainer.gameObject);
        }
        foreach (Transform resolutionContainer in requirement.optionsContainer.transform)
        {
            Destroy(resolutionContainer.gameObject);
        }
        leftResolution.resolutionViews.Clear();
        rightResolution.resolutionViews.Clear();
        requirement.requirementViews.Clear();
    }

    /// <summary>
    /// Returns current card.
    /// </summary>
    /// <returns></returns>
    public EditorCard GetCurrentEditorCard()
    {
        return currentEditorCard;
    }


    /// <summary>
    /// Opens the window for a card's tile. The story's current card is set before the dropdown
    /// value, since changing that value raises the listener that writes the type to the current
    /// card. Settings are saved on each open.
    /// </summary>
    public void EditCard(EditorCard editorCard)
    {
        var currentCard = editorCard.GetCardObject();
        editorHandler.GetStory().SetCurrentCard(currentCard);


        currentEditorCard = editorCard;
        settings.SaveSettings();
       


        // Start-key cards get no requirement add button; default cards keep it visible but
        // disabled.
        requirement.addButton.gameObject.SetActive(!currentCard.isStartKey);

        Open();

        thisHappensTextLeft.gameObject.SetActive(!currentCard.isEndKey && currentCard.type != CardType.End );
    

        thisHappensTextRight.gameObject.SetActive(!currentCard.isEndKey && currentCard.type != CardType.End);


        if (currentCard.isDefaultCard != true)
        {
            requirement.addButton.interactable = true;
        }
        else
        {
            requirement.addButton.interactable = false;
        }
        cardTypeDropdown.value = (int)currentCard.type;
       

        // End cards hide both resolutions and the choices toggle.
        if (editorCard.GetCardObject().type == CardType.End)
        {
            leftResolution.Hide();
            rightResolution.Hide();
            choicesToggle.gameObject.SetActive(false);
        }
        else
        {
            leftResolution.Show();
            rightResolution.Show();
            choicesToggle.gameObject.SetActive(true);
        }

        saveCardButton.onClick.RemoveAllListeners();
        // The card is checked again when save is pressed. An end card that is not an end key and
        // has no requirement rows gets a warning whose Okay saves anyway; any other non-end card
        // is refused while its left resolution has neither title nor text.
        saveCardButton.onClick.AddListener(() =>
        {
            // End Cards without conditions are always picked immediately
            if (GetCurrentEditorCard().GetCardObject().type == CardType.End &&
                GetCurrentEditorCard().GetCardObject().isEndKey == false && editorHandler.cardView.requirement.requirementViews.Count < 1)
            {

                new Alert(AlertType.Warning)
                .AddButton("Okay", () => {
                    SaveCard(editorCard);
                    editorHandler.chapterContainer.gameObject.SetActive(false);
                    editorHandler.cardContainer.gameObject.SetActive(true);
                })
                .AddButton("Cancel",() => { })
                .SetMessage("End Cards without conditions will ALWAYS be picked immediately!\nYou should probably add conditions.")
                .Show();
             }
            else
            {
                // Only the left resolution is checked, so a card with just its left side filled in
                // saves.
                if (GetCurrentEditorCard().GetCardObject().type != CardType.End &&
                string.IsNullOrEmpty(leftResolution.GetText()) &&
                string.IsNullOrEmpty(leftResolution.GetTitle()))
                {
                    new Alert(AlertType.Warning).SetMessage("Please insert at least one resolution!").AddButton("Okay.", null).Show();
                }
                else
                {
                     SaveCard(editorCard);
                     editorHandler.chapterContainer.gameObject.SetActive(false);
                     editorHandler.cardContainer.gameObject.SetActive(true);
                     
                }
            }      
            });

      
        // Reading comes after the listeners are set; it fills the requirement rows that the save
        // check counts.
        ReadCard(editorCard);

        deleteButton.onClick.RemoveAllListeners();
        // Default cards cannot be deleted. On Delete the story's current card is cleared and the
        // tile removes itself; the window is then hidden directly, not through Close.
        deleteButton.onClick.AddListener(() => {
            if (currentCard.isDefaultCard)
            {
                new Alert(AlertType.Warning).SetMessage("Can't delete default card.").AddButton("Okay", null).Show();
            }
            else
            {
                new Alert(AlertType.Warning).SetMessage("Delete this card?").AddButton("Delete", () => {
                        editorHandler.GetStory().SetCurrentCard(null);
                        editorCard.Remove();
                        editorHandler.cardContainer.gameObject.SetActive(true);
                        ClearResolutions();
                        transform.Find("OptionButons").gameObject.SetActive(false);
                        window.gameObject.SetActive(false);
                 
                    }).AddButton("Cancel", null).Show();
            }
        });
        // Binds the icon picker to this card.
        iconsView.BindToCard(editorCard.GetCardObject());

    }
    /// <summary>
    /// Sets currentEditorCard to the card's tile among the editor's views, hidden ones included, or
    /// to null when no tile shows the card; the delete handler below removes that tile.
    /// </summary>
    public void EditCard(Card currentCard)
    {
        editorHandler.GetStory().SetCurrentCard(currentCard);
        // Passing true includes inactive tiles, so a card whose tile sits in a hidden container is
        // still found.
        currentEditorCard = editorHandler.GetComponentsInChildren<EditorCard>(true).FirstOrDefault(e => e.GetCardObject() == currentCard);
        settings.SaveSettings();
      

        requirement.addButton.gameObject.SetActive(!currentCard.isStartKey);

        Open();

        // Like the other overload, an end card hides its outcomes and choices.
        thisHappensTextLeft.gameObject.SetActive(!currentCard.isEndKey && currentCard.type != CardType.End);
        thisHappensTextRight.gameObject.SetActive(!currentCard.isEndKey && currentCard.type != CardType.End);
        if (currentCard.type == CardType.End)
        {
            leftResolution.Hide();
            rightResolution.Hide();
        }
        else
        {
            leftResolution.Show();
            rightResolution.Show();
        }
        choicesToggle.gameObject.SetActive(currentCard.type != CardType.End);

        if (currentCard.isDefaultCard != true)
        {
            requirement.addButton.interactable = true;

        }
        else
        {
            requirement.addButton.interactable = false;
        }
        cardTypeDropdown.value = (int)currentCard.type;

        Debug.Log("AAAA");
        saveCardButton.onClick.RemoveAllListeners();
        // This overload saves without the end-card and empty-resolution checks.
        saveCardButton.onClick.AddListener(() => {
            SaveCard(currentCard);
            Close();
        });

        deleteButton.onClick.RemoveAllListeners();



        ReadCard(currentCard);
        deleteButton.onClick.AddListener(() => {
            if (currentCard.isDefaultCard)
            {
                new Alert(AlertType.Warning).SetMessage("Can't delete default card.").AddButton("Okay.", null).Show();
            }
            else
            {
                 new Alert(AlertType.Warning).SetMessage("Delete this card ? ").AddButton("Delete",() => {
                        editorHandler.GetStory().SetCurrentCard(null);
                 
                        // The owning list is found before anything is removed; currentCard must be
                        // in a list that GetListOfCard searches.
                        List<Card> cardList = editor.GetListOfCard(currentCard);

                        // A card with no tile is only removed from its list.
                        if (currentEditorCard != null)
                            currentEditorCard.Remove();
                        cardList.Remove(currentCard);
                        editorHandler.cardContainer.gameObject.SetActive(true);
                        transform.Find("OptionButons").gameObject.SetActive(false);
                        window.gameObject.SetActive(false);

                        ClearResolutions();
                  
                    }).AddButton("Cancel",null).Show();
                        
            }
        });
        iconsView.BindToCard(currentCard);
    }
    /// <summary>
    /// Sets card type of current card.
    /// </summary>
    /// <param name="type"></param>
    public void SetCardType(CardType type)
    {
        // Writes to the story's current card, which EditCard sets before the dropdown can fire.
        editorHandler.GetStory().GetCurrentCard().type = type;
    }

    /// <summary>
    /// Fills the views from the card behind the tile. Requirement rows are loaded only for
    /// non-default cards, so a default card opens with none.
    /// </summary>
    private void ReadCard(EditorCard card)
    {
        var c = card.GetCardObject();
        requirement.SetTitle(c.title);
        requirement.SetText(c.Text);
        if (c.isDefaultCard == false)
        {
            requirement.LoadRequirementFields(c.requiredFlags, c.resourceRequirements);
        }
        requirement.SetMultipleChoices(c.enableChoices);

        leftResolution.SetTitle(c.leftResolution.title);
        leftResolution.SetText(c.leftResolution.text);
        leftResolution.LoadResolutionFields(c.leftResolution.flagChange, c.leftResolution.resourceChange);

        rightResolution.SetTitle(c.rightResolution.title);
        rightResolution.SetText(c.rightResolution.text);
        rightResolution.LoadResolutionFields(c.rightResolution.flagChange, c.rightResolution.resourceChange);


        if (!string.IsNullOrEmpty(card.GetCardObject().piktogram))
        {
            piktogramImage.sprite = iconsView.GetPiktogram(card.GetCardObject().piktogram);
        }
        else
        {
            // An empty piktogram shows the first icon, and a later save then stores that icon's
            // name on the card.
            piktogramImage.sprite = iconsView.icons[0];
        }


    }
    /// <summary>
    /// Same steps as the tile overload, for a bare Card.
    /// </summary>
    private void ReadCard(Card c)
    {
        requirement.SetTitle(c.title);
        requirement.SetText(c.Text);
        if (c.isDefaultCard == false)
        {
            requirement.LoadRequirementFields(c.requiredFlags, c.resourceRequirements);
        }
        requirement.SetMultipleChoices(c.enableChoices);

        leftResolution.SetTitle(c.leftResolution.title);
        leftResolution.SetText(c.leftResolution.text);
        leftResolution.LoadResolutionFields(c.leftResolution.flagChange, c.leftResolution.resourceChange);

        rightResolution.SetTitle(c.rightResolution.title);
        rightResolution.SetText(c.rightResolution.text);
        rightResolution.LoadResolutionFields(c.rightResolution.flagChange, c.rightResolution.resourceChange);


        if (!string.IsNullOrEmpty(c.piktogram))
        {
            piktogramImage.sprite = iconsView.GetPiktogram(c.piktogram);
        }
        else
        {
            piktogramImage.sprite = iconsView.icons[0];
        }
    }

}
