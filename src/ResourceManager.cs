/*
 * Tracks the player's resources and story flags and applies card effects to them. Each change is
 * rounded to two decimals, then checked against the resource's min and max. A value that reaches
 * either bound picks a random matching end card from the story and makes it the card manager's
 * current card. PickMatchedCards filters cards by their resource requirements (all must hold) and
 * required flags (one must match). Removing a resource also strips it from the cards of the
 * current chapter's normal deck. InitResourceManager must run first, because it creates
 * resourceDict and caches the GameManager that the bounds checks and end-card picks use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class ResourceManager : MonoBehaviour
{
    /// <summary>
    /// The resources or stats of the player.
    /// </summary>
    public List<Resource> resources;
    
    /// <summary>
    /// The story-specific flags of the story.
    /// </summary>
    public List<Flag> flags; //stores the player's decisions throughout the game. This determines how the story branches out
    /// <summary>
    /// Keys compare case-insensitively, while the list lookups below use ==, so "Gold" and "gold"
    /// share one dictionary key but are different resources in the list.
    /// </summary>
    public Dictionary<string, float> resourceDict;

    public List<Text> debugResourceNames;
    public List<Text> debugResourceValues;

    private GameManager gm;

    public void InitResourceManager()
    {
        resourceDict = new Dictionary<string, float>(StringComparer.InvariantCultureIgnoreCase);
        gm = GameManager.Instance;
    }

    public void AddResource(string name, float value)
    {
        // Dictionary.Add throws on a duplicate name, including one that differs only in case;
        // UpdateDictionary checks the keys first to avoid this.
        resourceDict.Add(name, value);
    }

    public void AddResource(Resource r)
    {
        resourceDict.Add( r.name, r.Value);
    }

    public void AlterResource(string name, float changeBy)
    {
        // Only resources already in the list are changed; an unknown name does nothing.
        Resource resource = resources.Find(res => res.name == name);

        if (resource != null)
        {
            resource.Value = resource.Value + changeBy;
            // Rounding happens before the bounds check, so 9.996 becomes 10 and meets a max of 10.
            resource.Value = (float)Math.Round(resource.Value, 2);
            CheckResourceBoundaries(resource);
        }
    }

    public void AlterResource(Resource amount)
    {
        Resource resource = resources.Find(res => res.name == amount.name);

        if (resource != null)
        {
            // With debug mode on, each case logs the operand and the value held before the change,
            // then applies it; an operator not listed here leaves the value as it was but still
            // rounds and checks it.
            switch (amount.operatorType)
            {
                case OperatorType.Plus:
                    if (gm.debugMode)
                    {
                        gm.debugMode.Log(resource.name + " : +" + amount.Value + " (" + resource.value + ")", PlayModeDebug.LogType.Text);
                    }
                    resource.Value += amount.Value;
                    break;
                case OperatorType.Minus:
                    if (gm.debugMode)
                    {
                        gm.debugMode.Log(resource.name + " : -" + amount.Value + " (" + resource.value + ")", PlayModeDebug.LogType.Text);
                    }
                    resource.Value -= amount.Value;
                    break;
                case OperatorType.Divide:
                    if (gm.debugMode)
                    {
                        gm.debugMode.Log(resource.name + " : /" + amount.Value + " (" + resource.value + ")", PlayModeDebug.LogType.Text);
                    }
                    // A zero divisor gives float infinity (NaN for 0/0) instead of an exception;
                    // positive infinity then meets the max check, while NaN meets neither bound.
                    resource.Value /= amount.Value;
                    break;
                case OperatorType.Multiply:
                    if (gm.debugMode)
                    {
                        gm.debugMode.Log(resource.name + " : *" + amount.Value + " (" + resource.value + ")", PlayModeDebug.LogType.Text);
                    }
                    resource.Value *= amount.value;
                    break;
                case OperatorType.Set:
                    if (gm.debugMode)
                    {
                        gm.debugMode.Log(resource.name + " : =" + amount.Value + " (" + resource.value + ")", PlayModeDebug.LogType.Text);
                    }
                    resource.Value = amount.value;
                    break;
			}

            if (GameManager.Instance.debugMode)
            {
                GameManager.Instance.debugMode.UpdateView();
            }
            // Example: 3 * 1.1 gives 3.3000002 as a float, which rounds to 3.3 here.
            resource.Value = (float)Math.Round(resource.Value, 2);

            CheckResourceBoundaries(resource);
        }
    }
    
    private void CheckResourceBoundaries(Resource r)
    {
        // Both comparisons are inclusive, so landing exactly on MaxValue or MinValue counts, and
        // when the two bounds are equal both branches fire.
        if (r.Value >= r.MaxValue)
        {
            //add end-event ressource reach max
            if (PickEndCard() != null)
                gm.cardManager.currentCard = PickEndCard();

            if (gm.debugMode)
            {
                gm.debugMode.Log(r.name + " reached Max Value!. Min(" + r.MinValue + ")/Max(" + r.MaxValue + ")", PlayModeDebug.LogType.Text);
            }
        }

        if (r.Value <= r.MinValue)
        {
            //add end-event resource reach min
            if (PickEndCard() != null)
                gm.cardManager.currentCard = PickEndCard();

			if (gm.debugMode)
            {
                gm.debugMode.Log(r.name + " reached Min Value!. Min(" + r.MinValue + ")/Max(" + r.MaxValue + ")", PlayModeDebug.LogType.Text);
            }
        }
    }

    public Card CheckEndCardsFlags()
    {
        // Passing true counts only required flags, so an end card without required flags leaves
        // reqMet empty and is never returned.
        var cards = PickMatchedCards(gm.cardManager.story.endCards, true);
        if (cards.Count > 0)
        {
            // The int overload of Random.Range excludes its upper bound, so the index stays within
            // 0..Count-1.
            return cards[UnityEngine.Random.Range(0, cards.Count)];
        }
        return null;
    }


        
    /// <summary>
    /// Pick an end card 
    /// </summary>
    public Card PickEndCard()
    {
		var cards = PickMatchedCards(gm.cardManager.story.endCards); //get all matching endCards.
        if (cards.Count > 0)
        {
            return cards[UnityEngine.Random.Range(0, cards.Count)];
        }
        else
        {
            // With no matching end card, gameOver is set to false and null is returned, so
            // CheckResourceBoundaries leaves the current card unchanged.
            gm.cardManager.gameOver = false;
			return null;
        }
    }

    /// <summary>
    /// Gets the cards that matches the given resource and flag condtions.
    /// </summary>
    /// <param name="cards">Cards.</param>
    public List<Card> PickMatchedCards(List<Card> cards, bool checkOnlyFlags = false)
    {
        List<Card> matchingCards = new List<Card>();
        // prüft, ob die vorgegeben Resource und Flag Bedingungen EINER Karte den Anforderungen genügen
        foreach (Card card in cards)
        {
            // reqMet gets at most one entry for resources and one for flags; a card matches only
            // if at least one check ran and none failed.
            List<bool> reqMet = new List<bool>();

			if (!checkOnlyFlags)
			{
				// Resource requirements are tested only when both the player and the card have
				// some, and then every one of them must hold.
				if (resources.Count > 0 && card.resourceRequirements.Count > 0)
				{
					if (card.resourceRequirements != null && RequirementMet(card.resourceRequirements))
						reqMet.Add(true);
					else
						reqMet.Add(false);
				}
			}


            // Flags work the other way: one of the card's required flags matching the player's
            // flag state is enough.
            if (card.requiredFlags.Count > 0 && flags.Count > 0)
            {
                if (card.requiredFlags != null && card.requiredFlags.Any(f => RequirementMet(f)))
                    reqMet.Add(true);
                else
                    reqMet.Add(false);
            }

            // Example: two resource requirements with one unmet, plus a matching flag, gives
            // [false, true] and the card is left out; a card with no requirements gives an empty
            // list and is left out too.
            if (!reqMet.Contains(false) && reqMet.Count > 0)
                matchingCards.Add(card);
        }
        return matchingCards;        
    }

    public void SetResource(Resource rResource)
    {
        Resource res = resources.Find(r => r.name == rResource.name);

        if (res != null)
        {
            res.Value = rResource.Value;
            // A direct set skips rounding but still runs the bounds check, which can switch to an
            // end card.
            CheckResourceBoundaries(res);
        }
    }

    public void SetResource(Resource rResource, float value)
    {
        Resource res = resources.Find(r => r.name == rResource.name);

        if (res != null)
        {
            res.Value = value;
            CheckResourceBoundaries(res);
        }
    }

    public void SetResource(string name, float value)
    {
        Resource res = resources.Find(r => r.name == name);

        if (res != null)
        {
            res.Value = value;
            CheckResourceBoundaries(res);
        }
    }

    public void RemoveResource(string name)
    {
        // The dictionary removal ignores case, while the list match below is exact.
        resourceDict.Remove(name);

        Resource res = resources.Find(r => r.name == name);
        resources.Remove(res);
        if (res != null)
            RemoveResourceFromCards(res);
    }

    public void RemoveResource(Resource r)
    {
        resourceDict.Remove(r.name);
        resources.Remove(resources.Find(res => res.name == r.name)); 
        // Cards are cleaned by r's name even when no list entry matched it.
        RemoveResourceFromCards(r);
    }

    /// <summary>
    /// Removes the resource from all cards. DON'T call manually. either use RemoveResource(Resource) or RemoveResource(string) after that, it is called automatically for you. 
    /// </summary>
    private void RemoveResourceFromCards(Resource r)
    {
        // Only the current chapter's normal deck is cleaned; end cards and key cards keep their
        // references.
        var cards = GameManager.Instance.cardManager.chapter.normalDeck.cards;
        foreach (Card card in cards)
        {
            if (card.resourceRequirements.Any(rR => rR.name == r.name))
            {
                card.resourceRequirements.RemoveAll(req => req.name == r.name);
            }

            if (card.leftResolution != null && card.leftResolution.resourceChange != null && card.leftResolution.resourceChange.Any(rC => rC.name == r.name))
            {
                // A resolution loses only its first change with this name, whereas RemoveAll above
                // drops every matching requirement.
                card.leftResolution.resourceChange.Remove(card.leftResolution.resourceChange.ToList().Find(rC => rC.name == r.name));
            }

            if (card.rightResolution != null && card.rightResolution.resourceChange != null && card.rightResolution.resourceChange.Any(rC => rC.name == r.name))
            {
                card.rightResolution.resourceChange.Remove(card.rightResolution.resourceChange.ToList().Find(rC => rC.name == r.name));
            }
        }
    }

    public void SetFlag(string name, bool on)
    {
        Flag f = flags.Find(flag => flag.name == name);
        // The on/off state lives in isPublic, which RequirementMet(Flag) compares against.
        f.isPublic = on;
        if (GameManager.Instance.debugMode)
        {
            GameManager.Instance.debugMode.Log("Flag:" + f.name + " is " + f.isPublic, PlayModeDebug.LogType.Text); 
        }
    }

    public void SetFlag(Flag flag)
    {
        flags.Find(f => f.name == flag.name).isPublic = flag.isPublic;
        if (GameManager.Instance.debugMode)
        {
            GameManager.Instance.debugMode.Log("Flag:" + flag.name + " is " + flag.isPublic, PlayModeDebug.LogType.Text);
        }
    }

    /// <summary>
    /// Update Ressource Dictionary. Mostly for Debug purposes. Not sure Resource Dictionary will be used for more than debugging.
    /// </summary>
    public void UpdateDictionary()
    {
        foreach (Resource r in resources)
        {
            // Existing keys are overwritten and missing ones added; keys for resources that have
            // left the list stay.
            if (resourceDict.Keys.Contains(r.name))
            {
                resourceDict[r.name] = r.Value;
            }
            else
            {
                AddResource(r);
            }
        }
    }

    public bool RequirementMet(List<Requirement> requirements)
    {
        // Starts true, so an empty list counts as met; any missing resource or unfulfilled
        // requirement makes it false, and the loop has no early exit.
        bool req = true;
        foreach (Requirement requirement in requirements)
        {
            Resource r = resources.Find(res => res.name == requirement.name);
            if (r != null)
            {
                if (!requirement.Fulfilled(r.Value))
                {
                    req = false;
                }
            }
            else
            {
                req = false;
            }
        }
        return req;
    }

    public bool RequirementMet(Requirement requirement)
    {
        // Same rules as the list overload, applied to a single requirement.
        bool req = true;

        Resource r = resources.Find(res => res.name == requirement.name);
        if (r != null)
        {
            if (!requirement.Fulfilled(r.Value))
            {
                req = false;
            }
        }
        else
        {
            req = false;
        }

        return req;
    }

    public bool RequirementMet(Flag requirement)
    {
        Flag f = flags.Find(flag => flag.name == requirement.name);
        if (f != null)
        {
            // A required false matches only a flag that exists and is switched off, not a flag
            // missing from the list.
            if (f.isPublic == requirement.isPublic)
            {
                return true;
            }
            return false;
        }
        return false;
    }
}
