/*
 * Chapter tile with an editable title field and edit and delete buttons; the chapter container
 * supplies both handlers and is linked back through myContainer.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class EditorChapter : EditorObject
{
   	public InputField title;
   	public Chapter chapter;
   	public Button editButton;
   	public Button deleteButton;
   	public EditorChapterContainer myContainer;

   	public void SetTitle(string title)
   	{
   		this.title.text = title;
   	}

   	public string GetTitle()
   	{
   		return title.text;
   	}

   	/// <summary>
   	/// The action is attached to editButton and to the Button on the tile itself, so clicking
   	/// either runs it.
   	/// </summary>
   	public void SetEditButtonListener(Action call)
   	{
   		editButton.onClick.AddListener(() =>
   		{
   			call.Invoke();
   		});

   		GetComponent<Button>().onClick.AddListener(() =>
   		{
   			call.Invoke();
   		});
   	}

   	public void SetDeleteButtonListener(Action call)
	{
		deleteButton.onClick.AddListener(() =>
		{
			call.Invoke();
		});
	}
}
