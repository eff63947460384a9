using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// A Chapter serves as a "scene". The player(s) can play a chapter where all the game mechanics take place.
/// </summary>
[Serializable]
public class Chapter
{
    public string title;
    //Key Cards are cards that are hard coded in every story, always. They serve the purpose to advance or end the story. Art does not belongs to chapter, but to story.
    public Card startKeyCard; //First Card of the story. This card lead to the next event by descibing the world or any similar context. It's some sort of "exposition".
    public Card endKeyCard; //Final Card. This card explains the condition or reasons for the game to end.

    public List<List<Card>> keySteps = new List<List<Card>>();

    public Deck normalDeck;

    public List<Deck> decks = new List<Deck>();

    public Chapter(string title, Card startCard, Card endKeyCard, Deck deck = null)
    {
        this.title = title;
        this.startKeyCard = startCard;
        this.endKeyCard = endKeyCard;
        this.normalDeck = deck;

        // With a start card, step 0 holds it and step 1 the end key. endKeyCard must not be null
        // then.
        keySteps = new List<List<Card>>();
        if (startCard != null)
        {
            keySteps.Add(new List<Card>());
            startCard.isStartKey = true;
            keySteps[0].Add(startCard);

            keySteps.Add(new List<Card>());
            endKeyCard.isEndKey = true;
            endKeyCard.type = CardType.End;
            keySteps[1].Add(endKeyCard);
        }
    }

    public void AddKeyCard(int step, Card card)
    {
        if (!keySteps[step].Contains(card))
            keySteps[step].Add(card);
    }

    public void InsertKeyCard(int step, Card card)
    {
        // The card is inserted at the front of that step's list.
        if (!keySteps[step].Contains(card))
            keySteps[step].Insert(0, card);
    }

    public int GetNextStep(Card playedCard)
    {
        if (playedCard.type != CardType.End)
        {
           // Returns -1 when the card is in no step; end cards always return 0.
           return keySteps.IndexOf(keySteps.Find(s => s.Contains(playedCard)));
        }
        return 0;
    }

    public List<List<Card>> OrderKeys()
    {
        Debug.Log(keySteps.Count);
        // Sorts lists by the end-key card found in each, which needs Card to be comparable or
        // every list to have no end key.
        keySteps = keySteps.OrderBy(l => l.Find(c => c.isEndKey)).ToList();

        return keySteps;
    }

    public Card GetEndKey()
    {
        Card endKey = null;
        for(int i = 0; i < keySteps.Count; i++)
        {
            for(int j = 0; j< keySteps[i].Count; j++)
            {
                endKey = keySteps[i].Find(cc => cc.isEndKey == true);
                if (endKey != null)
                    return endKey;
            }
        }
        return endKey;
    }

    public Card GetStartKey()
    {
        Card startKey = null;
        for (int i = 0; i < keySteps.Count; i++)
        {
            for (int j = 0; j < keySteps[i].Count; j++)
            {
                startKey = keySteps[i].Find(cc => cc.isStartKey == true);
                if (startKey != null)
                    return startKey;
            }
        }
        return startKey;
    }
}
