/*
 * Builds and tears down the editor's Unity objects for cards, steps and chapters from prefabs
 * under Resources, and keeps the story's card lists matched to what is shown. Initialise has to
 * run first, because most other methods read the handler, editor and icon references it fetches
 * from EditorHandler.Instance. GetListOfCard is the shared lookup that finds which story list owns
 * a card, and CloneCard relies on it. Most methods end by asking the TabSelect on the GSparks
 * instance to gather selectables again, so tab order follows the objects just added or removed.
 * Redundo moves one recorded ObjectData entry between undoAction and redoAction per call,
 * rebuilding or destroying a card tile on the way.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class CGD4EEditor : MonoBehaviour
{
    EditorHandler editorHandler;
	/// <summary>
	/// The handler's editor; Redundo rebuilds card tiles through this reference rather than through
	/// this instance.
	/// </summary>
	CGD4EEditor editor;
	CardView cardView;
	IconsView iconsView;

    List<EditorObject> editorObjectsUndoStack = new List<EditorObject>();
    List<EditorObject> editorObjectsRemovedStack = new List<EditorObject>();


    #region UNDO/REDO
    Stack<ObjectData> undoStack = new Stack<ObjectData>();
    Stack<GameObject> redoStack = new Stack<GameObject>();
    /// <summary>
    /// The stack Redundo pops from on undo. RecordUndo pushes here, each undo moves the popped
    /// entry to redoAction and each redo moves it back, so one entry travels between the two
    /// stacks.
    /// </summary>
    public Stack<ObjectData> undoAction = new Stack<ObjectData>();
    public Stack<ObjectData> redoAction = new Stack<ObjectData>();
    #endregion


    /// <summary>
    /// Must run before the methods that use these fields; CreateCard also needs iconsView to hold
    /// at least one icon.
    /// </summary>
    public void Initialise()
    {
        editorHandler = EditorHandler.Instance;
        editor = editorHandler.editor;
        cardView = editorHandler.cardView;
        iconsView = editorHandler.iconsView;
    }

    /// <summary>
    /// Makes a tile for an existing Card and fills it from the card's fields, so the card and both
    /// of its resolutions must be set, as their titles are read. The Card is not added to any story
    /// list here; callers such as CloneCard and Redundo put it in a list themselves.
    /// </summary>
    public EditorCard CreateCard(Card card, EditorCardContainer container)
    {
        var cardPrefab = Instantiate((GameObject)Resources.Load("EditorPrefabs/Card"));
        EditorCard editorCard = cardPrefab.GetComponent<EditorCard>();
        editorCard.Init();

        container.Append(editorCard);

        editorCard.SetContainer(container);
        editorCard.SetCardObject(card);
        editorCard.SetMainTextPreview(card.Text);
        editorCard.SetFrontTitle(card.title);
        editorCard.SetLeftResolutionText(card.leftResolution.title);
        editorCard.SetRightResolutionText(card.rightResolution.title);
        
        editorCard.InitialiseButtonListeners();
        // An empty piktogram is replaced with the first icon's name and written to the Card
        // itself, so the card keeps that icon when saved.
        if (string.IsNullOrEmpty(card.piktogram))
        {
            card.piktogram = iconsView.icons[0].name;
        }

        // Rebuilds the tab order now that the tile exists.
        GSparks.Instance.GetComponent<TabSelect>().GetSelectables();

        return editorCard;
    }

    /// <summary>
    /// Deep-copies the card: each resource change, flag and requirement gets a new object, so
    /// editing an entry on the clone leaves the original alone. The clone goes into the same story
    /// list as the original and gets a new tile in the same container; for example, a card in the
    /// chapter's third key step has its copy appended to that step's list.
    /// </summary>
    public EditorCard CloneCard(EditorCard editorCard)
    {
        Card oldCard = editorCard.GetCardObject();
        
        // CreateCardInstance titles the resolutions from LeftText and RightText with empty texts,
        // so the next four lines overwrite them with the original resolutions' own titles and
        // texts.
        Card newCard = CreateCardInstance(oldCard.type, oldCard.title, oldCard.Text, oldCard.LeftText, oldCard.RightText);
        newCard.rightResolution.text = oldCard.rightResolution.text;
        newCard.leftResolution.text = oldCard.leftResolution.text;
        newCard.rightResolution.title = oldCard.rightResolution.title;
        newCard.leftResolution.title = oldCard.leftResolution.title;
        newCard.enableChoices = oldCard.enableChoices;
        newCard.piktogram = oldCard.piktogram;

        // The original has to be in one of the lists GetListOfCard searches; otherwise list is
        // null here.
        List<Card> list = GetListOfCard(oldCard);
        list.Add(newCard);

        // Each Resource is rebuilt from its name, Value and operator type rather than shared.
        for (int i = 0; i < oldCard.leftResolution.resourceChange.Count; i++)
        {
            newCard.leftResolution.resourceChange.Add(new Resource(
                                                 oldCard.leftResolution.resourceChange[i].name,
                                                 oldCard.leftResolution.resourceChange[i].Value,
                                                 oldCard.leftResolution.resourceChange[i].operatorType
                ));
        }
        for (int i = 0; i < oldCard.rightResolution.resourceChange.Count; i++)
        {
            newCard.rightResolution.resourceChange.Add(new Resource(
                                                       oldCard.rightResolution.resourceChange[i].name,
                                                       oldCard.rightResolution.resourceChange[i].Value,
                                                       oldCard.rightResolution.resourceChange[i].operatorType
                ));
        }
        for (int i = 0; i < oldCard.leftResolution.flagChange.Count; i++)
        {
            Flag f = oldCard.leftResolution.flagChange[i];
            newCard.leftResolution.flagChange.Add(new Flag
                                                  (
                                                        f.name,
                                                        f.isPublic
                ));
        }        
        for (int i = 0; i < oldCard.rightResolution.flagChange.Count; i++)
        {
            Flag f = oldCard.rightResolution.flagChange[i];
            newCard.rightResolution.flagChange.Add(new Flag
                                                  (
                f.name,
                f.isPublic
                ));
        }
        for (int i = 0; i < oldCard.resourceRequirements.Count; i++)
        {
            Requirement r = oldCard.resourceRequirements[i];
            Requirement copy = new Requirement(r.type,r.name,r.Value, 0f
                                                  );
            // A BRACKET requirement's bounds are its MinValue and MaxValue.
            if (r.type == Requirement.RequirementType.BRACKET)
            {
                copy.MinValue = r.MinValue;
                copy.MaxValue = r.MaxValue;
            }
            newCard.resourceRequirements.Add(copy);

        }
        for (int i = 0; i < oldCard.requiredFlags.Count; i++)
        {
            Flag f = oldCard.requiredFlags[i];
            newCard.requiredFlags.Add(new Flag
                                                  (
                                                        f.name,
                                                        f.isPublic
                ));
        }

        return CreateCard(newCard, editorCard.GetContainer());
    }
    /// <summary>
    /// Builds a Card in memory only, with no tile and no story list. Each resolution takes its
    /// title from the left or right text, an empty body text and its own empty flag and resource
    /// lists; the requirement and flag collections go straight to the Card constructor.
    /// </summary>
    public Card CreateCardInstance(CardType cType, string cTitle, string cText, string cLText, string cRText, ICollection<Requirement> cResourceRequirements = null, ICollection<Flag> cRequiredFlags =  null)
    {

        Card card = new Card(cType,cTitle, cText, cLText,cRText, cResourceRequirements, cRequiredFlags);
        card.rightResolution = new Resolution(cRText,string.Empty, new List<Flag>(), new List<Resource>());
        card.leftResolution = new Resolution(cLText, string.Empty, new List<Flag>(), new List<Resource>());


        GSparks.Instance.GetComponent<TabSelect>().GetSelectables();
        return card;
    }

    public Card CloneCardInstance(Card card)
    {
        // Unlike CloneCard, this copies only the requirement, flag and resource lists, not their
        // entries, so adding to or removing from one card's lists leaves the other's alone.
        Card newCard = new Card(card.type,card.title, card.Text, card.leftResolution.title, card.rightResolution.title, card.resourceRequirements, card.requiredFlags);
        // Titles and texts come from the source resolutions; the empty lists passed here are
        // replaced on the next lines.
        newCard.rightResolution = new Resolution(card.rightResolution.title, card.rightResolution.text, new List<Flag>(), new List<Resource>());
        newCard.leftResolution = new Resolution(card.leftResolution.title, card.leftResolution.text, new List<Flag>(), new List<Resource>());
        newCard.rightResolution.resourceChange = new List<Resource>(card.rightResolution.resourceChange);
        newCard.leftResolution.resourceChange = new List<Resource>(card.leftResolution.resourceChange);
        newCard.rightResolution.flagChange = new List<Flag>(card.rightResolution.flagChange);
        newCard.leftResolution.flagChange = new List<Flag>(card.leftResolution.flagChange);
        // Both resolutions stay the clone's own: SetChoice(false) would make the right one the
        // left one, so a side edited later would overwrite the other. enableChoices keeps the choice.
        newCard.SetChoice(true);
        newCard.enableChoices = card.enableChoices;
        // The result lives in memory only: no tile is made and no story list receives it.
        newCard.piktogram = card.piktogram;
        GSparks.Instance.GetComponent<TabSelect>().GetSelectables();
        return newCard;
    }

    /// <summary>
    /// Removes the card from its story list and from editorHandler.allCards and destroys its tile.
    /// GetCardObject is still read after Destroy, which works because Unity destroys objects at the
    /// end of the frame, not at once.
    /// </summary>
    public void RemoveCard(EditorCard editorCard)
    {
        GetListOfCard(editorCard.GetCardObject()).Remove(editorCard.GetCardObject());
        Destroy(editorCard.gameObject);
        editorHandler.allCards.Remove(editorCard.GetCardObject());

        GSparks.Instance.GetComponent<TabSelect>().GetSelectables();
    }

    /// <summary>
    /// The step's card list is removed from the story by index, so the step's ID must equal its
    /// position in the chapter's keySteps or the story's seriesSteps. For a container of any other
    /// card type nothing is removed from the story, only the tile.
    /// </summary>
    public void RemoveStep(EditorStep editorStep, EditorStepContainer container)
    {
        if (editorStep.GetContainer().cardType == CardType.Key)
        {
            editorHandler.GetStory().GetCurrentChapter().keySteps.RemoveAt(editorStep.GetID());
            Debug.Log(editorStep.GetID());
        }
        else if (editorStep.GetContainer().cardType == CardType.Series)
        {
            editorHandler.GetStory().seriesSteps.RemoveAt(editorStep.GetID());
            Debug.Log(editorStep.GetID());
        }


        // Unparenting first keeps the removed step out of GetComponentsInChildren, so the
        // remaining steps are renumbered from 0 without a gap: removing the middle one of three
        // steps leaves IDs 0 and 1.
        editorStep.transform.SetParent(null);
        EditorStep[] steps = container.GetComponentsInChildren<EditorStep>();
        foreach (EditorStep step in steps)
        {
            step.UpdateIdText(Array.IndexOf(steps, step));
        }
        Destroy(editorStep.gameObject);
        
        container.GetSteps().Remove(editorStep);
    }

	/// <summary>
	/// Returns the list of desered card.
	/// </summary>
	/// <returns>The list of card.</returns>
	/// <param name="card">Card.</param>
	public List<Card> GetListOfCard(Card card)
	{
		// Searches in a fixed order and returns the first list holding the card: the current
		// chapter's normal deck, then its key steps in order, then the story's series steps, then
		// its end cards. With no current chapter the first two are skipped, and a card found in
		// none of them gives null.
		Card returnCard = null;
		Chapter chapter = editorHandler.GetStory().GetCurrentChapter();
		if (chapter != null)
		{

			// Each search matches with Equals, which List.Contains in the series search uses as
			// well.
			returnCard = chapter.normalDeck.cards.Find((Card c) => { return c.Equals(card); });
			if (returnCard != null)
			{
				return chapter.normalDeck.cards;
			}

			for (int i = 0; i < chapter.keySteps.Count; i++)
			{
				returnCard = chapter.keySteps[i].Find((Card c) => { return c.Equals(card); });
				if (returnCard != null)
				{
					return chapter.keySteps[i];
				}

			}
		}
		List<Card> seriesStep = editorHandler.GetStory().seriesSteps.Find(s => s.Contains(card));
		if (seriesStep != null)
		{
			return seriesStep;
		}
		returnCard = editorHandler.GetStory().endCards.Find((Card c) => { return c.Equals(card); });
		if (returnCard != null)
		{
			return editorHandler.GetStory().endCards;
		}
		return null;
	}


	/// <summary>
	/// Instantiates a step tile under the container, fills it with the given cards and registers a
	/// default card in the story at stepIndex when the step has none. cards must not be null, as it
	/// is searched before anything else.
	/// </summary>
	public EditorStep CreateStep(List<Card> cards, EditorStepContainer container, int stepIndex, CardType type)
	{
		GameObject editorStepPrefab = Instantiate((GameObject)Resources.Load("EditorPrefabs/Step"),container.container);
		EditorStep editorStep = editorStepPrefab.GetComponent<EditorStep>();
		editorStep.Initialise();
		editorStep.SetCardsOfType(type);
		editorStep.SetDeleteButtonListener(() => {
			// Only the alert's Delete button removes the step and renumbers the steps left in the
			// container.
			new Alert(AlertType.Warning).SetMessage("Delete Step?").AddButton("Delete",()=> {
				container.Remove(editorStep);
				container.UpdateStepIds();
			}).AddButton("Cancel", null).Show();
		});

		// Start and end keys take priority: if any card is one, no default card is looked for or
		// added. Find returns the first card with either flag, and that card's end flag is checked
		// before its start flag.
		Card keyCard = cards.Find(c => c.isStartKey || c.isEndKey);
		if (keyCard == null)
		{
			// A default card counts here only when it is not also a key.
			Card defaultCard = cards.Find(cc => cc.isDefaultCard && !cc.isStartKey && !cc.isEndKey);
			if (defaultCard == null)
			{
				defaultCard = editorStep.AddStandardCard(type);
				// A series step's default card goes into its own list among the story's series steps.
				if (type == CardType.Series)
					editorHandler.GetStory().AddSeriesCard(stepIndex, defaultCard);
				else
					editorHandler.GetStory().GetCurrentChapter().AddKeyCard(stepIndex, defaultCard);
			}
			else if (type == CardType.Key)
			{
				// An existing default card is passed to the chapter only for key steps; a series
				// step's existing default card is left where it is.
				editorHandler.GetStory().GetCurrentChapter().AddKeyCard(stepIndex, defaultCard);
			}
		}
		else if(keyCard.isEndKey)
		{
			editorStep.IsEndStep = true;
        }

		else if (keyCard.isStartKey)
		{	
			editorStep.IsStartStep = true;
		}

		// Key ordering runs only outside basic mode.
		if (!editorHandler.GetStory().basicMode)
		{
			editorHandler.GetStory().GetCurrentChapter().OrderKeys();
		}
    
        
        if(cards != null)
		{
			for (int i = 0; i < cards.Count; i++)
			{
				editorStep.Add(cards[i]);
			}
		}
		// Keeps the add button after the card tiles just added.
		editorStep.editorCardContainer.addButton.transform.SetAsLastSibling();

		GSparks.Instance.GetComponent<TabSelect>().GetSelectables();
    
        return editorStep;
	}

	/// <summary>
	/// Creates a chapter.
	/// </summary>
	/// <returns>The chapter.</returns>
	/// <param name="chapter">Chapter.</param>
	public EditorChapter CreateChapter(Chapter chapter)
	{
		// The chapter tile is created without a parent and moved to the first sibling position; it
		// shows chapter.title and refers to the same Chapter object.
		GameObject chapterPrefab = (GameObject)Instantiate(Resources.Load("EditorPrefabs/Chapter"));
		EditorChapter editorChapter = chapterPrefab.GetComponent<EditorChapter>();
		editorChapter.chapter = chapter;
		chapterPrefab.transform.SetAsFirstSibling();
		editorChapter.SetTitle(chapter.title);

		GSparks.Instance.GetComponent<TabSelect>().GetSelectables();

		return editorChapter;
	}

	/// <summary>
	/// Destroys editorChapter and removes its chapter from the story.
	/// </summary>
	/// <param name="editorChapter">Editor chapter.</param>
	public void RemoveChapter(EditorChapter editorChapter)
	{
		// Removes the Chapter from the story by reference before destroying its tile.
		editorHandler.GetStory().chapters.Remove(editorChapter.chapter);
		Destroy(editorChapter.gameObject);

		GSparks.Instance.GetComponent<TabSelect>().GetSelectables();
	}

	/// <summary>
	/// Adds object data to undo list.
	/// </summary>
	/// <param name="objectData">Object data.</param>
	public void AttachToUndoList(ObjectData objectData) 
	{
		// The push happens at any size; ten or more entries only add a log line.
		if (undoStack.Count >= 10)
		{
			Debug.Log("Dude slowly! Are you trying to kill the stack?");
		}
		undoStack.Push(objectData);
    }

	/// <summary>
	/// Creates the instance of the story.
	/// </summary>
	/// <returns>The story.</returns>
	/// <param name="title">Title.</param>
	/// <param name="description">Description.</param>
	/// <param name="author">Author.</param>
	public Story CreateStory(string title, string description, string author)
	{
		// The new story is only returned; nothing here stores it.
		return new Story(title, description, author);
	}
	/// <summary>
	/// Clears undoAction, redoAction-Stack.
	/// </summary>
	public void ClearRecords()
	{
		// Empties both history stacks, so neither undo nor redo does anything until new entries
		// are recorded.
		undoAction.Clear();
		redoAction.Clear();
	}
	/// <summary>
	/// Records the undo step.
	/// </summary>
	/// <param name="data">Data.</param>
	public void RecordUndo(ObjectData data)
	{
		undoAction.Push(data);
	}
	/// <summary>
	/// Records the redo step.
	/// </summary>
	/// <param name="data">Data.</param>
	public void RecordRedo(ObjectData data)
	{
		redoAction.Push(data);
	}
	/// <summary>
	/// Manages Undo and Redo. If undo is true --> Do a undo step else redo step.
	/// </summary>
	/// <param name="undo">If set to <c>true</c> undo.</param>
	public void Redundo(bool undo)
	{
		// An empty source stack makes the call do nothing.
		if ((undo ? undoAction.Count : redoAction.Count) < 1)
		{
            return;
		}

        ObjectData objectData = undo ? undoAction.Pop() : redoAction.Pop();

		// Each entry is a keyed bag holding "type", "isDestroyed" and "container", and for
		// destroyed cards also "card" and "list". Only EditorCard entries change anything; others
		// are just moved to the opposite stack.
		System.Type type = (System.Type)objectData.GetValue("type");

		// An entry describes either a destroyed card, which is rebuilt, or a live one, which is
		// destroyed, and the flag is flipped so the next step reverses it. For example, with
		// isDestroyed true, undo re-adds the card to its list, builds a tile, sets the flag false
		// and pushes the entry to redoAction; redo then destroys that tile and sets the flag true
		// again.
		if ((bool)objectData.GetValue("isDestroyed"))
		{
			if (type == typeof(EditorCard))
			{
				Card card = objectData.GetValue("card") as Card;
				EditorCardContainer container = objectData.GetValue("container") as EditorCardContainer;
				List<Card> list = (List<Card>)objectData.GetValue("list");
				list.Add(card);

				EditorCard editorCard = editor.CreateCard(card, container);
				// The entry now points at the new tile, so the next step on it destroys that one.
				objectData.gameObject = editorCard.gameObject;
				objectData.values["isDestroyed"] = false;
			}
		}
		else
		{
			// A tile that is already gone, by Unity's null check, ends the call; the entry was
			// popped already, so it is dropped from both stacks.
			if (!objectData.gameObject)
			{
				return;
			}
			if (type == typeof(EditorCard))
			{
				// Destroy takes effect at the end of the frame, so the next lines can still read
				// the EditorCard from the object.
				Destroy(objectData.gameObject);
				EditorCardContainer container = objectData.GetValue("container") as EditorCardContainer;
				container.Remove(objectData.gameObject.GetComponent<EditorCard>());
				objectData.values["isDestroyed"] = true;
			}
		}

		if (undo)
		{
			redoAction.Push(objectData);
		}
		else
		{
			undoAction.Push(objectData);
		}
	}							
}
