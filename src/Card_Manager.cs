/*
 * Runs the card loop for one story. InitCardManager takes the story's first chapter, arms two
 * VisualCard objects that take turns as the visible card, and builds the public resource counters.
 * FollowFinger drives it, calling ToggleNextCard and ToggleInput around a swipe and OnCardDropped
 * after each one. Drops alternate between two phases held in resolution: one applies the left or
 * right choice's flags and resource changes, the next picks a new card from end cards, the normal
 * deck, the next key step or a default. The step index and gameOver decide when the chapter
 * advances or the game ends.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class Card_Manager : MonoBehaviour
{
    public Story story;
    public Chapter chapter;

    /// <summary>
    /// Parking spot far outside the screen; a card placed here is hidden without being disabled,
    /// and FollowFinger also parks a fallen card here.
    /// </summary>
    public static Vector2 offScreenPos = new Vector2(9999, 9999);
    int chapterIndex;
    /// <summary>
    /// Index into chapter.keySteps of the key step reached; GetNextStepCard looks at step + 1, and
    /// step == keySteps.Count - 1 marks the last step.
    /// </summary>
    public int step;
    public Card currentCard;
    public Vector2 cardPos;

    /* CONNECTION TEST */
    VisualCard[] cardObjects;   
    /// <summary>
    /// The one of the two cardObjects the player sees and drags; ToggleNextCard swaps it for the
    /// other.
    /// </summary>
    public VisualCard activeCardObject;

    ResourceManager rm;

    /* RESOURCE VIEW */
    public List<Resource> publicResources = new List<Resource>();

    /* PRIVATE */
    List<Card> possibleCards = new List<Card>();
    System.Random r = new System.Random();
    /// <summary>
    /// Static, so every Card_Manager draws its random card picks from one shared sequence.
    /// </summary>
    protected static System.Random rnd = new System.Random();
    bool endGame;
    /// <summary>
    /// Set once the shown card ends the chapter; the next picking phase then changes chapter or
    /// ends the game instead of showing a card.
    /// </summary>
    public bool gameOver;
    bool isResourceViewInit;
    /// <summary>
    /// Copied from the story; when set, key steps are left out of card searches and the chapter's
    /// endKeyCard is the fallback.
    /// </summary>
    public bool basicMode;

    /* AUDIO */
    AudioSource activeAudioSource;

    /* CONNECTION TEST */
    public bool resolution;

    /* RESOURCE VIEW */
    public Transform resourceViewContainer;

    /// <summary>
    /// isChapterChange skips rebuilding the resource view, so ResourceManager values and counters
    /// carry over.
    /// </summary>
    public void InitCardManager(bool isChapterChange = false)
    {
        // Always starts from the first chapter in the list and makes it the story's current one.
        chapter = story.chapters.First();
        story.SetCurrentChapter(chapter);

        possibleCards = new List<Card>();

        basicMode = story.basicMode;

        // Init card container
        UIResolutionHandler uiResolutionHandler = GameObject.Find("GameBoard").GetComponent<UIResolutionHandler>();

        // Hides the save game panel that PlayModeManager activates in Start.
        uiResolutionHandler.GetReference("SaveGamesPanel").SetActive(false);

        resourceViewContainer = uiResolutionHandler.GetReference("ResourcesView").GetGameObject().transform;

        GameObject cardContainer = uiResolutionHandler.GetReference("CardContainer").GetGameObject();

        // Card objects are wired only in the Play state; otherwise only the flags and step below
        // are reset.
        if (GameManager.Instance.state == GameManager.State.Play)
        {            
            // The first two VisualCards under the container become the alternating pair; any
            // further ones are ignored.
            cardObjects = new VisualCard[] { cardContainer.GetComponentsInChildren<VisualCard>()[0], cardContainer.GetComponentsInChildren<VisualCard>()[1] };

            cardContainer.GetComponentsInChildren<VisualCard>()[0].mainText.fontSize = story.fontSize;
            cardContainer.GetComponentsInChildren<VisualCard>()[1].mainText.fontSize = story.fontSize;

            cardPos = Vector2.zero;

            foreach (VisualCard card in cardObjects)
            {
                card.InitVisualCard();
                card.ClearAllText();
                card.GetComponent<FollowFinger>().Init();
            }

            // Card 0 waits off screen while card 1 becomes active with the chapter's start key
            // card.
            cardObjects[0].transform.position = offScreenPos; // reset

            currentCard = chapter.startKeyCard;
            activeCardObject = cardObjects[1];
            
            activeCardObject.SetText(currentCard);            
        }

        // With resolution false the first drop applies a choice of the start card rather than
        // picking a new one.
        endGame = gameOver = false;
        resolution = false;
        step = 0;
        
        /* INIT RESOURCE VIEW */
        if (!isChapterChange)
        {
            rm = GameManager.Instance.resourceManager;
            InitResourceView();
        }
    }

    /// <summary>
    /// True while dragging: the waiting card is placed at the start position under the dragged one.
    /// False after a fall: the fallen card is cleared and sent behind with SetAsFirstSibling, so
    /// the other card holds the sibling index 1 that FollowFinger requires, becomes active, and the
    /// fallen one is moved off screen.
    /// </summary>
    public void ToggleNextCard(bool enable)
    {
        if (!enable)
        {
            activeCardObject.ClearAllText();
            activeCardObject.transform.SetAsFirstSibling();
            activeCardObject = cardObjects.Where(c => c != activeCardObject).First().GetComponent<VisualCard>();
        }

        cardObjects.Where(c => c != activeCardObject).First().transform.position = enable ? (Vector2)activeCardObject.gameObject.GetComponent<FollowFinger>().startPos : offScreenPos;
    }

    /// <summary>
    /// FollowFinger.Fall turns raycasts off on both card images so they stop receiving pointer
    /// events until OnCardDropped has run.
    /// </summary>
    public void ToggleInput(bool enable)
    {
        for (int i = 0; i < 2; i++)
        {
            cardObjects[i].GetComponent<Image>().raycastTarget = enable;
        }
    }

    // Given an id finds the card among the searchable cards.
    // If card does not exist, throws an exception.
    Card GetCard(int uID)
    {
        // Refreshes the shared searchList first, so results follow the current chapter and
        // basicMode.
        GetSearchList();

        Card card = searchList.Find(c => c.uID == uID);

        if (card != null)
        {
            return card;
        }

        throw new System.Exception("CARD DOES NOT EXIST");
    }

    /// <summary>
    /// Result keeps search list order; a repeated id yields its card once, and an unknown id is
    /// left out instead of throwing as in GetCard.
    /// </summary>
    List<Card> GetCards(int[] uids)
    {
        GetSearchList();
        
        return searchList.Where(c => uids.Any(u => u == c.uID)).ToList();
    }

    List<Card> searchList = new List<Card>();
    void GetSearchList()
    {
        searchList.Clear();
        searchList.AddRange(chapter.normalDeck.cards);
        if (!basicMode)
        {
            chapter.keySteps.ForEach(ks => searchList.AddRange(ks));
        }
    }

    /* CONNECTION TEST */
    public void OnCardDropped(bool left)
    {
        Debug.Log("Card dropped, picking new card");

        if (activeAudioSource)
        {
            activeAudioSource.Stop();
        }

        if (currentCard.type == CardType.End)
        {
            resolution = true;
        }

        // continue button
        if (resolution)
        {
            Debug.Log("4");

            // Picking phase. Nothing is picked at the last key step or on an End card; currentCard
            // stays and the gameOver checks below act on it.
            Card nextCard = null;

            // don't pick card if step is at end, or current card is end card (last key card/end game from deck)
            if (step != chapter.keySteps.Count - 1 && currentCard.type != CardType.End)
            {
                // first try to get end card matching resources
                currentCard = rm.PickEndCard();                                
                
                // No end card from the ResourceManager: a random normal deck card is tried first,
                // then the next key step card.
                if (currentCard == null)
                {
                    if (nextCard == null)
                    {
                        nextCard = GetRandomCard(chapter.normalDeck);                                                
                    }

                    if (!basicMode)
                    {
                        // Key steps are only reached when the normal deck gives nothing, e.g. once
                        // GetRandomCard has removed every non replayable card.
                        if (chapter.keySteps[step].Count > 0 && nextCard == null)
                        {
                            nextCard = GetNextStepCard();                                                
                        }
                    }
                    
                    if(nextCard != null)
                    {
                        currentCard = nextCard;
                    }
                    //no cards found, show default
                    else
                    {
                        // Fallback: outside basic mode a second next step attempt, then the
                        // current step's default card; in basic mode the chapter's end key card.
                        Card defaultCard;

                        if (!basicMode)
                        {                        
                            defaultCard = GetNextStepCard();
                            
                            // no cards in the rest of the deck from this step or next
                            // search for default card
                            if (defaultCard == null)
                            {
                                defaultCard = chapter.keySteps[step].Find(cc => cc.isDefaultCard);
                            }
                        }
                        else
                        {
                            defaultCard = chapter.endKeyCard;
                        }

                        currentCard = defaultCard;
                    }                    
                }
            }

            // if no cards could be matched, fall back to the last key step
            if (currentCard == null)
            {
                // Nothing was found: jump to the first card of the last key step and mark that
                // step reached, so the check below sets gameOver.
                currentCard = chapter.keySteps.Last()[0];
                step = chapter.keySteps.Count - 1;
            }
            else
            {
                // Load Chapter here                
                if (story.chapters.Count > 1 && gameOver && step == chapter.keySteps.Count - 1)
                {                                        
                    // Reached on the pass after gameOver was set: with several chapters and the
                    // last step reached, NextChapter is called and InitCardManager(true) resets
                    // the cards while keeping resources.
                    chapter = story.NextChapter();
                    InitCardManager(true);
                    return;
                }

                if (gameOver)
                {
                    GameManager.Instance.EndGame();
                    return;
                }
            }

            // Showing an End card or any card of the last key step arms gameOver for the next
            // picking phase.
            if ((currentCard != null && currentCard.type == CardType.End) || chapter.keySteps[chapter.keySteps.Count - 1].Any(c => c == currentCard))
            {
                gameOver = true;
            }

            activeCardObject.SetText(currentCard);
            resolution = false;
        }

        // choices resolve
        else
        {
            Debug.Log("5");
            // A card without choices always takes its left resolution, whichever way it was
            // swiped.
            if (left || !currentCard.enableChoices)
            {
                Debug.Log("6");
                // Shows the chosen side's text, then raises its flags and applies its resource
                // changes through the ResourceManager; the right branch does the same.
                activeCardObject.SetText(currentCard.leftResolution);

                activeCardObject.ShowResolutionContainer(false);
                for (int i = 0; i < currentCard.leftResolution.flagChange.Count; i++)
                {
                    rm.SetFlag(currentCard.leftResolution.flagChange[i]);
                }

                foreach (Resource change in currentCard.leftResolution.resourceChange)
                {
                    rm.AlterResource(change);
                }
            }
            else
            {
                Debug.Log("7");
                activeCardObject.SetText(currentCard.rightResolution);

                activeCardObject.ShowResolutionContainer(false);
                Debug.Log(currentCard.title);
                for (int i = 0; i < currentCard.rightResolution.flagChange.Count; i++)
                {
                    rm.SetFlag(currentCard.rightResolution.flagChange[i]);
                }

                foreach (Resource change in currentCard.rightResolution.resourceChange)
                {
                    rm.AlterResource(change);
                }
            }

            // Counters are refreshed after the changes, and resolution true makes the next drop
            // pick a new card.
            UpdateResourcesView();
            resolution = true;
            Debug.Log("8");
        }
    }

    /* GET CARDS */
    public List<Card> GetCardsMatchingResources(List<Card> fromList)
    {
        // Cards with met requirements come first, then cards with none; e.g. from A (met), B
        // (none), C (unmet) the result is A, B.
        List<Card> list = fromList.Where(c => c.resourceRequirements != null && rm.RequirementMet(c.resourceRequirements)).ToList();
        list.AddRange(fromList.Where(c => c.resourceRequirements == null));

        return list.ToList();
    }

    List<Card> GetCardsMatchingResources(ICollection<int> idList)
    {
        int[] ids = new int[idList.Count];
        idList.CopyTo(ids, 0);

        return GetCardsMatchingResources(GetCards(ids));
    }

    public List<Card> GetCardsMatchingFlags(List<Card> fromList)
    {
        List<Card> list = new List<Card>();

        foreach (Card c in fromList)
        {
			// A card passes when each required flag has a ResourceManager flag with the same name
			// and isPublic; a card with no required flags always passes.
			if (c.requiredFlags.All(f => rm.flags.Any((rF => rF.name == f.name && rF.isPublic == f.isPublic))))
            {
                list.Add(c);
            } 
        }

        return list;
    }

    /// <summary>
    /// Filters by resources then flags, prefers a random card from the ResourceManager's matched
    /// subset, else any filtered card; null when nothing passes.
    /// </summary>
    Card GetRandomCard(Deck deck)
    {
        Card c = null;

        List<Card> possibleCards = GetCardsMatchingResources(deck.cards);        
        possibleCards = GetCardsMatchingFlags(possibleCards);

        List<Card> list = rm.PickMatchedCards(possibleCards);

        int listCount = list.Count;

        if (listCount > 0)
        {
            c = list[rnd.Next(listCount)];
        }
        else if (possibleCards.Count > 0)
        {
            c = possibleCards[rnd.Next(possibleCards.Count)];
        }

        // A non replayable card is removed from the deck so later draws from it skip that card.
        if (c != null && !c.replayable)
        {
            deck.cards.Remove(c);
        }

        return c;
    }

    /// <summary>
    /// Picks from the key step after step: a matched card at random, else that step's default; step
    /// advances only when a card is returned, e.g. step 0 with a default in keySteps[1] returns it
    /// and sets step to 1.
    /// </summary>
    Card GetNextStepCard()
    {
        Card c = null;

        Card defaultCard = chapter.keySteps[step + 1].Find(cc => cc.isDefaultCard);
        List<Card> list = rm.PickMatchedCards(chapter.keySteps[step + 1]);
                
        int listCount = list.Count;

        if (listCount > 0)
        {
            c = list[rnd.Next(listCount)];
        }
        else
        {
            c = defaultCard;
        }

        if (c != null)
        {
            step++;
        }

        if (GameManager.Instance.debugMode)
        {
            GameManager.Instance.debugMode.Log("Step: " + step, PlayModeDebug.LogType.Text);
        }

        return c;
    }

    /// <summary>
    /// Chooses at random among the series' next step cards whose resource requirements hold, or
    /// null; the possibleCards field is replaced by the filtered list.
    /// </summary>
    Card PickCardFromSeries(SeriesCard series)
    {        
        Card c = null;

        possibleCards.Clear();

        possibleCards = GetCardsMatchingResources(series.NextStep);

        int listCount = possibleCards.Count;

        if (listCount > 0)
        {
            c = possibleCards[rnd.Next(listCount)];
        }

        return c;
    }

    void PlayCardAudio()
    {
        if (currentCard.audioClip != null)
        {
            activeAudioSource.clip = currentCard.audioClip.audioClip;
            activeAudioSource.Play();
        }
    }

    void StopAudioPlayback()
    {
        activeAudioSource.Stop();
    }

    /// <summary>
    /// Builds one counter per public resource in the ResourceManager's order; UpdateResourcesView
    /// and PreviewResourcesView pair counters with publicResources by that index.
    /// </summary>
    void InitResourceView()
    {
        publicResources.Clear();
        
        for (int i = 0; i < rm.resources.Count; i++)
        {
            if (rm.resources[i].isPublic)
            {
                publicResources.Add(rm.resources[i]);
            }
        }

        Transform container = resourceViewContainer.transform.GetChild(0).transform;

        foreach (Transform child in container)
        {
            // Old counters under the container's first child are destroyed before ResourceTextView
            // prefabs are loaded from Resources and added there.
            Destroy(child.gameObject);
        }

        for (int i = 0; i < publicResources.Count; i++)
        {
            Instantiate(Resources.Load("ResourceTextView"), resourceViewContainer.transform.GetChild(0).transform);
        }

        UpdateResourcesView();
    }

    public void UpdateResourcesView()
    {
        ResourceCounter[] rct = resourceViewContainer.GetComponentsInChildren<ResourceCounter>();

        for (int i = 0; i < publicResources.Count; i++)
        {
            rct[i].SetResourceName(publicResources[i].name);
            rct[i].SetValue(publicResources[i].value);
        }
    }

    /// <summary>
    /// Reset shows the stored value again, e.g. Plus 3 on value 10 previews 13; reset then shows 10.
    /// </summary>
    public void PreviewResourcesView(bool left, bool reset)
    {
        // A resolution card's swipe changes nothing, and a card without choices applies its left
        // side either way, as OnCardDropped does.
        if (resolution)
        {
            return;
        }
        left = left || !currentCard.enableChoices;
        int count = left ? currentCard.leftResolution.resourceChange.Count : currentCard.rightResolution.resourceChange.Count;
        
        ResourceCounter[] rct = resourceViewContainer.GetComponentsInChildren<ResourceCounter>();
        
        for (int j = 0; j < count; j++)
        {
            Resource resourceToChange = left ? currentCard.leftResolution.resourceChange[j] : currentCard.rightResolution.resourceChange[j];

            // A change to a resource that is not public has no counter and is skipped; e.g.
            // Multiply by 2 on public value 5 previews 10 without touching the stored value.
            Resource publicResourceToChange = publicResources.Find(res => res.name == resourceToChange.name);
            
            int publicResourceIndex = publicResources.IndexOf(publicResourceToChange);

            if (publicResourceIndex < 0)
            {
                continue;
            }

            switch (resourceToChange.operatorType)
            {
                case OperatorType.Divide:
                    if (reset)
                    {
                        rct[publicResourceIndex].SetValue(publicResourceToChange.value);
                    }
                    else
                    {
                        rct[publicResourceIndex].SetValue(publicResourceToChange.value / resourceToChange.Value);
                    }
                    break;
                case OperatorType.Multiply:
                    if (reset)
                    {
                        rct[publicResourceIndex].SetValue(publicResourceToChange.value);
                    }
                    else
                    {
                        rct[publicResourceIndex].SetValue(publicResourceToChange.value * resourceToChange.Value);
                    }
                    break;
                case OperatorType.Minus:
                    if (reset)
                    {
                        rct[publicResourceIndex].SetValue(publicResourceToChange.value);
                    }
                    else
                    {
                        rct[publicResourceIndex].SetValue(publicResourceToChange.value - resourceToChange.Value);
                    }
                    break;
                case OperatorType.Plus:
                    if (reset)
                    {
                        rct[publicResourceIndex].SetValue(publicResourceToChange.value);
                    }
                    else
                    {
                        rct[publicResourceIndex].SetValue(publicResourceToChange.value + resourceToChange.Value);
                    }
                    break;
            }
        }
    }
}
