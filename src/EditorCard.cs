/*
 * Shows one story card as an editor tile and routes its buttons into the editor. Init caches the
 * handler, editor and card view; SetCardObject and SetContainer must run before
 * InitialiseButtonListeners and Repaint, which read cardObject, and before Clone or Remove, which
 * use container. Edit hides the chapter and card containers and passes this tile to the card view.
 * Delete asks for confirmation, records undo data from GetObjectData and then removes the tile
 * through its container.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EditorCard : EditorObject
{
	public Button deleteButton;
	public Button cloneButton;
	public Button editButton;

	public Text cardTitle;
	public Text maintextPreview;
	public Text leftResolutionText;
	public Text rightResolutionText;

	private Card cardObject;
	private EditorCardContainer container;
	private EditorHandler editorHandler;
	private CGD4EEditor editor;
	private CardView cardView;

	public void Init()
	{
		editorHandler = EditorHandler.Instance;
		editor = editorHandler.editor;
		cardView = editorHandler.cardView;
	}

	public void InitialiseButtonListeners()
	{
		// The edit listener is attached for every card, including start and end cards.
		SetOnEditListener(() =>
		{
			editorHandler.chapterContainer.gameObject.SetActive(false);
			editorHandler.cardContainer.gameObject.SetActive(false);
			cardView.EditCard(this);
		});

		//If this is a start card or an end card, disable delete and clone buttons.
		if(cardObject.isEndKey || cardObject.isStartKey)
		{
			deleteButton.gameObject.SetActive(false);
			cloneButton.gameObject.SetActive(false);
		}
		else
		{
			// Captured in a local, so the delete check keeps using this card even if SetCardObject
			// is called again later.
			Card cardToRemove = cardObject;
			SetDeleteButtonListener(() =>
			{
				// Default cards only get an informational alert; nothing is removed.
				if(!cardToRemove.isDefaultCard)
				{
					new Alert(AlertType.Warning)
						.SetMessage("Delete this card?")
						.AddButton("Delete", () => 
						{
							Remove();
							// After the removal the story's current card is cleared to null.
							editorHandler.GetStory().SetCurrentCard(null);
						})
						.AddButton("Cancel", null)
						.Show();
				}
				else
				{
					new Alert(AlertType.Warning)
						.SetMessage("You can't delete a default card.")
						.AddButton("Okay", null)
						.Show();
				}
			});

			SetCloneButtonListener(() =>
			{
				Clone();
			});
		}
	}

	public void SetCardObject(Card cardObject)
	{
		this.cardObject = cardObject;
	}

	public Card GetCardObject()
	{
		return cardObject;
	}

	public void SetFrontTitle(string title)
	{
		// The empty check reads cardObject.title rather than the argument; Repaint passes that
		// same value, so there the two agree.
		if(cardObject.title == string.Empty)
		{
			cardTitle.text = "No Title";
		}
		else
		{
			cardTitle.text = title;
		}
	}

	public void SetLeftResolutionText(string text)
	{
		leftResolutionText.text = text;
	}

	public void SetRightResolutionText(string text)
	{
		rightResolutionText.text = text;
	}

	public void SetMainTextPreview(string text)
	{
		maintextPreview.text = text;
	}

	/// <summary>
	/// AddListener appends, so calling this twice makes one click run the actions twice.
	/// </summary>
	public void SetDeleteButtonListener(params Action[] actions)
	{
		deleteButton.onClick.AddListener(() =>
		{
			foreach(Action a in actions)
			{
				a.Invoke();
			}
		});
	}

	public void SetCloneButtonListener(params Action[] actions)
	{
		cloneButton.onClick.AddListener(() =>
		{
			foreach (Action a in actions)
			{
				a.Invoke();
			}
		});
	}

	public void SetOnEditListener(params Action[] actions)
	{
		editButton.onClick.AddListener(() =>
		{
			foreach (Action a in actions)
			{
				a.Invoke();
			}
		});
	}

	public void Clone()
	{
		// Does nothing once the container holds itemRange tiles; otherwise the clone and then the
		// add button are moved to the end, keeping the add button last.
		if(!container.isItemRangeReached())
		{
			EditorCard c = editor.CloneCard(this);
			c.transform.SetAsLastSibling();
			container.addButton.transform.SetAsLastSibling();
		}
	}

	public void Remove()
	{
		// Recorded before the removal, while GetObjectData still finds the card's list.
		editor.RecordUndo(GetObjectData(true));
		container.Remove(this);
	}

	public override ObjectData GetObjectData(bool removed)
	{
		// The card is stored through editor.CloneCardInstance, alongside its container, its owning
		// list and the removed flag as isDestroyed.
		ObjectData d = new ObjectData(typeof(EditorCard)).Add("type", typeof(EditorCard))
															.Add("card", editor.CloneCardInstance(cardObject))
															.Add("container", container)
															.Add("list", editor.GetListOfCard(cardObject))
															.Add("isDestroyed", removed);

		// The tile's gameObject is only attached for a record made while the tile stays; for a
		// removal it is left unset.
		if(!removed)
		{
			d.gameObject = gameObject;
		}

		return d;
	}

	public EditorCardContainer GetContainer()
	{
		return container;
	}

	public void SetContainer(EditorCardContainer container)
	{
		this.container = container;
	}

	public void Repaint()
	{
		SetMainTextPreview(cardObject.Text);
		SetFrontTitle(cardObject.title);
		SetLeftResolutionText(cardObject.leftResolution.title);
		SetRightResolutionText(cardObject.rightResolution.title);
	}
}
