using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// A story holds data such as title and description. Further on it can hold all the chapters of a story to play.
/// </summary>
[Serializable]
public class Story
{
    /// <summary>
    /// Gets the author name. Should not be changed.
    /// </summary>
    private string author;

    /// <summary>
    /// Gets the story title.
    /// </summary>
    [SerializeField]
    public string title;

    /// <summary>
    /// Gets the story description.
    /// </summary>
    [SerializeField]
    public string description;
    [SerializeField]
    public string credits;
    [SerializeField]
    public string category;
    [SerializeField]
    public bool editable;
    [SerializeField]
    public bool played;
    [SerializeField]
    public bool basicMode;

    /// <summary>
    /// The list of events in a story. Events are played in chronological order. Is only used in Gameplay mode and not in Editor.
    /// </summary>
    public List<Chapter> chapters;

    private Chapter currentChapter;
    private Card currentCard;

    /// <summary>
    /// All possible resources.
    /// </summary>
    public List<Resource> globalResources = new List<Resource>(); //gespeicherten Ressourcen

    /// <summary>
    /// All possible flags(story events/scenes).
    /// </summary>
    public List<Flag> globalFlags = new List<Flag>(); //gespeicherten Flags

    /// <summary>
    /// All possible end cards.  
    /// </summary>
    public List<Card> endCards = new List<Card>();

    public List<List<Card>> seriesSteps = new List<List<Card>>();

    public string cardStyleNameFront;
    public string cardStyleNameBack;
    public int fontSize;

	public Story(string sTitle, string sDescription, string author)
	{
		title = sTitle;
		description = sDescription;
		chapters = new List<Chapter>();
		seriesSteps = new List<List<Card>>();
		this.author = author;
	}

    public void AddSeriesCard(int step, Card card)
    {
        // seriesSteps starts empty, so the step list must already exist or this throws.
        if(!seriesSteps[step].Contains(card))
            seriesSteps[step].Add(card);
    }

    public string GetAuthor()
    {
        return author;
    }
    /// <summary>
    /// Gets the next event.
    /// </summary>
    public Chapter NextChapter()
    {
        if(currentChapter == null)
        {
            currentChapter = chapters.First();
        }
        else
        {
            // Removing the played chapter consumes the list. First throws once no chapters remain.
            chapters.Remove(currentChapter);
            currentChapter = chapters.First();
        }

        return currentChapter;
    }

    /// <summary>
    /// Adds the event to pool of events.
    /// </summary>
    public void AddChapter(Chapter chapter)
    {
        chapters.Add(chapter);
    }

    public void SetCurrentChapter(Chapter chapter)
    {
        currentChapter = chapter;
    }

    public Chapter GetCurrentChapter()
    {
        return currentChapter;
    }

    public void SetCurrentCard(Card c)
    {
        currentCard = c;
    }

    public Card GetCurrentCard()
    {
        return currentCard;
    }
}
