using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Serializable]
public class Resolution
{
    public string title;
    public string text;
    public List<Flag> flagChange;
    public List<Resource> resourceChange;
    public int resolutionIndex;

    /// <summary>
    /// Initialized here so SetText(Resolution) finds a list even if the constructor was not given
    /// one.
    /// </summary>
    public List<string> textResolutions = new List<string>();

    public Resolution(string title, string text, List<Flag> flagChange = null, List<Resource> resourceChange = null)
    {
        this.title = title;
        this.text = text;
        this.flagChange = flagChange;
        this.resourceChange = resourceChange;
    }
}

/// <summary>
/// Class for a generic card.
/// </summary>
[Serializable]
public class Card
{
    public int uID;
    public CardType type;
    public bool isStartKey;
    public bool isDefaultCard;
    public bool isEndKey;
    public string piktogram;
    public bool isFinalID;
    public int bodyType; //type of body. -> VisualCard1 or VisualCard2
    public string title; //The Card Main Title
    public string Text; //The Card Main Text
    public string LeftText; //The Left Choice Text
    public string RightText; //The Right Choice Text
    public string imageID;
    public bool enableChoices; //Is this Card clickable? Or is it just for presentation purposed?
    public bool replayable;//if false, the cards can't be picked or chosen. No visuals as well.
    public List< Requirement> resourceRequirements; //The resource requirements needed to draw this card
    public List<Flag> requiredFlags; //the List of boolean Flags that are required to even show the Event

    

    [SerializeField]
    public Resolution leftResolution; //Resource increments for the left Choice.
    [SerializeField]
    public Resolution rightResolution; //Resource increments for the right Choice.

    [SerializeField]
    public ImageContainer image;
    [SerializeField]
    public AudioContainer audioClip;

    /// <summary>
    /// True, if Card has a left and right choice. Default.
    /// </summary>

    private bool hasChoice = true;

    /// <summary>
    /// Gets or sets the global ID of cards when creating them without specifing a custom ID.
    /// </summary>
    public static int globalID = 0; //use automatically given uID when a card is created

    /// <summary>
    /// Blank Card Constructor.
    /// </summary>
    /// <param name="cType">Card type.</param>
    /// <param name="cTitle">Card title as text.</param>
    /// <param name="cText">Card text as text.</param>
    /// <param name="cLText">Card left decision text as text.</param>
    /// <param name="cRText">Card right decision text as text.</param>
    /// <param name="cResourceRequirements">list of resource requirements to draw this card.</param>
    /// <param name="cRequiredFlags">list of flags required to draw this card.</param>
    public Card(CardType cType, string cTitle, string cText, string cLText, string cRText, ICollection< Requirement> cResourceRequirements = null, ICollection<Flag> cRequiredFlags = null)
    {
        type = cType;
        title = cTitle;
        uID = globalID++;
        Text = cText;
        LeftText = cLText;
        RightText = cRText;
        // The given collections are copied, so later changes to them do not affect the card.
        resourceRequirements = cResourceRequirements != null ? new List< Requirement>(cResourceRequirements) : new List< Requirement>();
        requiredFlags = cRequiredFlags != null ? new List<Flag>(cRequiredFlags) : new List<Flag>();
    }

    public void SetAudioClip()
    {
        audioClip.audioClip = AudioManager.Instance.FindClip(audioClip.id.ToString());
    }

    public void SetImage()
    {
        image.image = ImageManager.Instance.FindImage(image.id.ToString());
    }

    /// <summary>
    /// Adds the resolution to left (bool isLeft = true) or right(bool isLeft = false)
    /// </summary>
    /// <param name="isLeft">If set to <c>true</c> is left.</param>
    /// <param name="res">Resolution.</param>
    public void AddResolution(bool isLeft, Resolution res)
    {
        if (isLeft)
            leftResolution = res;
        else
            rightResolution = res;
    }

    public void AddResolution(bool isLeft, string rTitle, string rText, List<Flag> rFlagChange = null, List<Resource> rResourceChange = null)
    {
        Resolution res = new Resolution(rTitle, rText, rFlagChange, rResourceChange);
        // Without a choice, every resolution goes to the left and is then mirrored to the right.
        if (isLeft || !hasChoice)
        {
            leftResolution = res;
            SetChoice(hasChoice);
        }
        else
            rightResolution = res;
    }

    /// <summary>
    /// Disables or enables the possibility to choice between a left and right decision.
    /// </summary>
    public void SetChoice(bool hasChoice) 
    {
        if (hasChoice == false)
            rightResolution = leftResolution;

        this.hasChoice = hasChoice;
    }
}

public class EndCard : Card
{
    public Chapter nextChapter;
    public EndCard(string cTitle, string cText, string cLText, string cRText, Chapter cNextChapter, ICollection< Requirement> cResourceRequirements = null, ICollection<Flag> cRequiredFlags = null)
        : base(CardType.End, cTitle, cText, cLText, cRText, cResourceRequirements, cRequiredFlags)
    {
        nextChapter = cNextChapter;
    }
}

public class SeriesCard : Card
{
    private int currentStep;

    public List<List<Card>> series;

    public SeriesCard(string cTitle, string cText, string cLText, string cRText, ICollection< Requirement> cResourceRequirements = null, ICollection<Flag> cRequiredFlags = null)
        : base(CardType.Series, cTitle, cText, cLText, cRText, cResourceRequirements, cRequiredFlags)
    {
        series = new List<List<Card>>();
        this.replayable = true;
        // The series card itself is always step 0.
        AddStep(0, this);
    }

    public void AddStep(int step, Card card)
    {
        // Asking for a step beyond the end appends one new step rather than filling the gap.
        if (series.Count > step)
        {
            if (!series[step].Contains(card))
                series[step].Add(card);
        }
        else
        {
            series.AddRange(new List<List<Card>>() { new List<Card>() { card } });
        }
    }

    public List<Card> NextStep
    {
        get
        {
            // Each read advances the step. Reading past the last step throws
            // ArgumentOutOfRangeException.
            List<Card> tmpStep = series[currentStep];
            currentStep++;
            return tmpStep;
        }
    }
}
