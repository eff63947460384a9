/*
 * Wraps a list of cards, started empty or copied from a given collection; AddCard appends to its
 * end.
 */
using System;
using System.Collections.Generic;
using System.Linq;

[Serializable]
public class Deck
{
    public List<Card> cards;

    // Deck Constructors
    public Deck()
    {
        cards = new List<Card>();
    }

    public Deck(ICollection<Card> cards)
    {
        this.cards = cards.ToList();
    }

    public void AddCard(Card c)
    {
        cards.Add(c);
    }
}
