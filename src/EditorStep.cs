/*
 * One key step in the editor: a card container with a label and a delete button. Initialise must
 * run first, since it links the container to this step and fetches the handler and editor. Add
 * then builds card views through the editor and records each card in the handler's allCards. Start
 * and end steps hide their add and delete buttons and show their own labels.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class EditorStep : EditorObject
{
    public Button deleteButton;
    public Text idText;
    
    public Card standardCard;

    public EditorCardContainer editorCardContainer;
    public EditorStepContainer myStepContainer;

    EditorHandler editorHandler;

    CGD4EEditor editor;

    [SerializeField]
    bool isStartStep;
    [SerializeField]
    bool isEndStep;

    public void Initialise()
    {
        editorHandler = EditorHandler.Instance;
        editorCardContainer.SetStepContainer(this);
        editorCardContainer.Init();
        editor = editorHandler.editor;
    }

    /// <summary>
    /// Setting this to true hides the add and delete buttons; setting it to false does not show
    /// them again.
    /// </summary>
    public bool IsStartStep
    {
        get { return isStartStep; }
        set
        {
            isStartStep = value;

            if(isStartStep)
            {
                editorCardContainer.addButton.gameObject.SetActive(false);
                deleteButton.gameObject.SetActive(false);
            }
        }
    }
    public bool IsEndStep
    {
        get { return isEndStep; }
        set
        {
            isEndStep = value;

            if (isEndStep)
            {
                editorCardContainer.addButton.gameObject.SetActive(false);
                deleteButton.gameObject.SetActive(false);
            }
        }
    }

    public void SetCardsOfType(CardType cardType)
    {
        editorCardContainer.cardType = cardType;
    }

    /// <summary>
    /// Id 3 shows "STEP 3". An end step shows "Last Step" whatever its id, and the end flag wins if
    /// both flags are set.
    /// </summary>
    public void UpdateIdText(int id)
    {
        this.id = id;
        // fixes rotation error from parent
        idText.transform.rotation = Quaternion.Euler(0, 0, 90);
        // fix appearance error
        idText.fontSize = 30;
        string text = string.Empty;

        if (isEndStep)
        {
            text = "Last Step";
        }
        else if (isStartStep)
        {
            text = "Start Step";
        }
        else
        {
            text = "STEP " + id;
        }

        idText.text = text;
    }

    /// <summary>
    /// An end step reports one less than its stored id: a stored 5 gives 4. Other steps return the
    /// id unchanged.
    /// </summary>
    public int GetID()
    {
        if (isEndStep)
            return id - 1;

        return id;
    }

    /// <summary>
    /// Each call adds another listener, so repeated calls stack their actions.
    /// </summary>
    public void SetDeleteButtonListener(Action action)
    {
        deleteButton.onClick.AddListener(() => action());
    }

    /// <summary>
    /// Needs Initialise to have run, since editor is set there.
    /// </summary>
    public void Add(Card c)
    {
        EditorHandler.Instance.allCards.Add(c);
        EditorCard newCard = editor.CreateCard(c, editorCardContainer);
    }

    /// <summary>
    /// Builds a "Default" card with two empty resolutions and marks it isDefaultCard. It is kept in
    /// standardCard but not added to the container or to allCards.
    /// </summary>
    public Card AddStandardCard(CardType cardType)
    {
        Card cardData = new Card(cardType, "Default", string.Empty, string.Empty, string.Empty, null, null);
        cardData.rightResolution = new Resolution(string.Empty, string.Empty, new System.Collections.Generic.List<Flag>(), new System.Collections.Generic.List<Resource>());
        cardData.leftResolution = new Resolution(string.Empty, string.Empty, new System.Collections.Generic.List<Flag>(), new System.Collections.Generic.List<Resource>());
        cardData.isDefaultCard = true;

        standardCard = cardData;

        return standardCard;
    }

    public EditorCardContainer GetContainer()
    {
        return editorCardContainer;
    }
}
