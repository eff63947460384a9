/*
 * Lists chapter tiles and opens a chapter into the card views. The add button builds a chapter
 * with a START card, an END key card and an empty Deck, adds it to the story, makes it current and
 * appends its tile. Each appended tile gets an edit handler that opens the chapter, copies the
 * title field into the chapter and refreshes header texts, and a delete handler that confirms
 * first. Open makes a chapter current and fills the normal, key-step and end-card containers from
 * it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EditorChapterContainer : EditorContainer
{
	private EditorHandler editorHandler;
	private CGD4EEditor editor;
	private List<EditorChapter> editorChapters = new List<EditorChapter>();

	public void Init()
	{
		editorHandler = EditorHandler.Instance;
		editor = editorHandler.editor;

		addButton.onClick.AddListener(() =>
		{
			// The closing card is created as CardType.Key, not as an end card.
			Chapter chapter = new Chapter(string.Empty, editor.CreateCardInstance(CardType.Start, "START", string.Empty, string.Empty, string.Empty), editor.CreateCardInstance(CardType.Key, "END", string.Empty, string.Empty, string.Empty), new Deck());
			editorHandler.GetStory().chapters.Add(chapter);
			editorHandler.GetStory().SetCurrentChapter(chapter);
			EditorChapter editorChapter = editor.CreateChapter(chapter);
			editorChapter.myContainer = this;
			Append(editorChapter);
		});
	}

	public void Append(EditorChapter editorChapter)
	{
		editorChapter.transform.SetParent(container);
		// After SetParent the tile is the last child; childCount - 2 places it just ahead of the
		// child that was last before it.
		editorChapter.gameObject.transform.SetSiblingIndex(container.transform.childCount - 2);
		editorChapter.transform.localScale = Vector2.one;
		editorChapters.Add(editorChapter);

		editorChapter.SetEditButtonListener(() =>
		{
			Open(editorChapter.chapter);
			// The title field is copied into the chapter only when the chapter is opened, after
			// Open has run.
			editorChapter.chapter.title = editorChapter.GetTitle();
			editorHandler.settings.UpdateHeaderTexts();
		});

		editorChapter.SetDeleteButtonListener(() =>
		{
			new Alert(AlertType.Warning)
				.SetMessage("Delete chapter?")
				.AddButton("Delete", () =>
				{
					Remove(editorChapter);
				})
				.AddButton("Cancel", null)
				.Show();
		});
	}

	public void AppendAtIndex(EditorChapter editorChapter, int index)
	{
		editorChapter.transform.SetParent(container);
		editorChapter.gameObject.transform.SetSiblingIndex(index);
		editorChapter.transform.localScale = Vector2.one;
		// editorChapters keeps append order, which need not match sibling order, so GetChapter
		// indexes this list rather than the visible position.
		editorChapters.Add(editorChapter);

		editorChapter.SetEditButtonListener(() =>
		{
			Open(editorChapter.chapter);
			editorChapter.chapter.title = editorChapter.GetTitle();
			editorHandler.settings.UpdateHeaderTexts();
		});

		editorChapter.SetDeleteButtonListener(() =>
		{
			new Alert(AlertType.Warning)
				.SetMessage("Delete chapter?")
				.AddButton("Delete", () =>
				{
					Remove(editorChapter);
				})
				.AddButton("Cancel", null)
				.Show();
		});
	}

	public void Remove(EditorChapter editorChapter)
	{
		// The story's current chapter is cleared first, so it is not left pointing at the deleted
		// chapter.
		if(editorHandler.GetStory().GetCurrentChapter() == editorChapter.chapter)
		{
			editorHandler.GetStory().SetCurrentChapter(null);
		}
		editor.RemoveChapter(editorChapter);
		editorChapters.Remove(editorChapter);
	}

	public void Open(Chapter chapter)
	{
		editorHandler.SetEditorView(EditorHandler.EditorView.DeckView);
		editorHandler.HighlightViewButton();
		editorHandler.chapterContainer.gameObject.SetActive(false);
		editorHandler.cardContainer.gameObject.SetActive(true);
		editorHandler.GetStory().SetCurrentChapter(chapter);

		// Keys are only reordered outside basic mode.
		if(!editorHandler.GetStory().basicMode)
		{
			editorHandler.GetStory().GetCurrentChapter().OrderKeys();
		}
  
		editorHandler.randomCardsContainer.Open(chapter.normalDeck.cards);
		editorHandler.keyStepContainer.Open(chapter.keySteps);
		editorHandler.endCardsContainer.Open(editorHandler.GetStory().endCards);
		editorHandler.backButton.SetActive(true);
	}

	public EditorChapter GetChapter(int index)
	{
		return editorChapters[index];
	}
}
