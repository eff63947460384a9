/*
 * Holds a row of card tiles of one CardType, capped at itemRange. The add button creates an empty
 * card, stores it in the story list that matches cardType, adds it to editorHandler.allCards,
 * builds a tile and records it for undo. editorCards tracks the tiles, and the add button is
 * hidden once the count reaches the cap.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public sealed class EditorCardContainer : EditorContainer
{
	public CardType cardType;
	private EditorHandler editorHandler;
	private CGD4EEditor editor;
	private EditorStep editorStep;
	private int keyIndex;
	public List<EditorCard> editorCards = new List<EditorCard>();

	public void Init()
	{
		editorHandler = EditorHandler.Instance;
		editor = editorHandler.editor;

		addButton.onClick.AddListener(() =>
		{
			Card card = editorHandler.editor.CreateCardInstance(cardType, string.Empty, string.Empty, string.Empty, string.Empty);

			// A CardType other than Key, End or Normal matches no case, so that card goes only
			// into allCards.
			switch (cardType)
			{
				case CardType.Key:
					// Key cards need SetStepContainer to have run first, since editorStep supplies
					// the step ID.
					editorHandler.GetStory().GetCurrentChapter().AddKeyCard(editorStep.GetID(), card);
					break;
				case CardType.End:
					editorHandler.GetStory().endCards.Add(card);
					break;
				case CardType.Normal:
					editorHandler.GetStory().GetCurrentChapter().normalDeck.cards.Add(card);
					break;
			}

			editorHandler.allCards.Add(card);

			EditorCard editorObject = editor.CreateCard(card, this);
			editor.RecordUndo(editorObject.GetObjectData(false));
			addButton.transform.SetAsLastSibling();
		});
	}

	public void Append(EditorCard editorCard)
	{
		editorCard.transform.SetParent(container);
		editorCard.transform.SetAsLastSibling();
		addButton.transform.SetAsLastSibling();
		editorCard.transform.localScale = Vector2.one;
		editorCards.Add(editorCard);

		// With itemRange 3, the third Append hides the add button.
		if(editorCards.Count == itemRange)
		{
			addButton.gameObject.SetActive(false);
		}
	}

	public bool isItemRangeReached()
	{
		return editorCards.Count == itemRange;
	}

	public void SetStepContainer(EditorStep editorStep)
	{
		this.editorStep = editorStep;
	}

	public void Remove(EditorCard editorObject)
	{
		editorCards.Remove(editorObject);
		editor.RemoveCard(editorObject);

		if(editorCards.Count < itemRange)
		{
			addButton.gameObject.SetActive(true);
		}
	}

	public void Close()
	{
		// Destroys every child except the add button, then forgets the tiles.
		foreach(Transform t in container)
		{
			if(t.gameObject != addButton.gameObject)
			{
				Destroy(t.gameObject);
			}
		}

		editorCards.Clear();
	}

	public void Open(List<Card> cards)
	{
		// Clearing only drops references; destroying the old tile objects is done by Close.
		editorCards.Clear();

		for(int i = 0; i < cards.Count; i++)
		{
			EditorCard editorCard = editor.CreateCard(cards[i], this);
		}

		// Only shows the add button; nothing here hides it when the cap is already reached.
		if (editorCards.Count < itemRange)
		{
			addButton.gameObject.SetActive(true);
		}
	}

	public override void RepaintCards()
	{
		editorCards.ForEach(c =>
		{
			c.Repaint();
		});
	}
}
