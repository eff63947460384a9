/*
 * Card editor section for a card's requirements. Each row is a RequirementOptionElement prefab
 * instance under optionsContainer, set up either as a flag or as a resource requirement. A
 * resource requirement holds one value, or a min and max for BRACKET. LoadRequirementFields adds
 * one row per stored flag and requirement. A row's delete button marks it isDeleted and hides it
 * rather than destroying it. SaveRequirementFields builds fresh Flag and Requirement lists from
 * the rows still present.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

[Serializable]
public class RequirementView : CardSectionView
{
    public Toggle choices;
    public List<RequirementOptionElement> requirementViews = new List<RequirementOptionElement>();

    public void InitialiseAddButton()
    {
        // The add button always creates a blank resource row; flag rows come only from
        // AddRequirementFlag.
        this.addButton.onClick.AddListener(() => { Debug.Log("AAAAA"); this.AddRequirementResource(); });
    }
    public void SetMultipleChoices(bool enable) { this.choices.isOn = enable; }

    public bool isMultipleChoices() { return this.choices.isOn; }

    public void AddRequirementResource(Requirement requirement = null) {

        GameObject goTmp = GameObject.Instantiate(Resources.Load("EditorPrefabs/Requirement"),
            optionsContainer.transform) as GameObject;
        RequirementOptionElement optionElement = goTmp.GetComponent<RequirementOptionElement>();
        optionElement.Initialise();
        optionElement.UpdateResources();
        // With no requirement given, the row stays blank for the user to fill.
        if (requirement != null)
        {
            optionElement.SetName(requirement.name);
            optionElement.SetRequirementType(requirement.type);
            // BRACKET requirements carry a min and max; every other type carries a single value.
            if (requirement.type == Requirement.RequirementType.BRACKET)
            {
                optionElement.SetMax(requirement.MaxValue);
                optionElement.SetMin(requirement.MinValue);
            }
            else
                optionElement.SetResourceValue(requirement.Value);
        }
        // The listener captures this row's requirement and removes that same object from the
        // current card's resourceRequirements; for a blank row the captured value is null.
        optionElement.SetDeleteButtonListener(() => {
            optionElement.isDeleted = true;
            optionElement.gameObject.SetActive(false);
            EditorHandler.Instance.GetStory().GetCurrentCard().resourceRequirements.Remove(requirement);
        });
        this.requirementViews.Add(optionElement);
    }

    public void AddRequirementFlag(Flag flag = null) {

        GameObject goTmp = GameObject.Instantiate(Resources.Load("EditorPrefabs/Requirement"),
            optionsContainer.transform) as GameObject;
        RequirementOptionElement optionElement = goTmp.GetComponent<RequirementOptionElement>();
        optionElement.Initialise();
        // Switches the row to the Flag source type before filling its flag choices.
        optionElement.typeDropdown.value = (int)OptionElement.SourceType.Flag;
        optionElement.UpdateFlags();
        if (flag != null)
        {
            optionElement.SetFlagPublic(flag.isPublic);
            optionElement.SetName(flag.name);
            // Only a loaded flag exists on the card, so only that case removes anything from
            // requiredFlags.
            optionElement.SetDeleteButtonListener(() => {
                optionElement.isDeleted = true;
                optionElement.gameObject.SetActive(false);
                EditorHandler.Instance.GetStory().GetCurrentCard().requiredFlags.Remove(flag);
            });
        }
        else
        {
            optionElement.SetDeleteButtonListener(() => {
                optionElement.isDeleted = true;
                optionElement.gameObject.SetActive(false);

            });
        }
        this.requirementViews.Add(optionElement);
    }

    /// <summary>
    /// Rebuilds both lists from the rows, so the results reflect the edited UI values rather than
    /// the objects passed to Load.
    /// </summary>
    public void SaveRequirementFields(out List<Flag> flags, out List<Requirement> requirements)
    {
        List<Flag> savedFlags = new List<Flag>();
        List<Requirement> savedRequirements = new List<Requirement>();
        for (int i = 0; i < this.requirementViews.Count; i++)
        {
            // Deleted rows are only hidden and stay in requirementViews, so they are skipped here
            // to keep them out of the saved card.
            if (this.requirementViews[i].isDeleted) continue;
            else if (this.requirementViews[i].isFlag())
            {
                savedFlags.Add(new Flag(this.requirementViews[i].GetName(), this.requirementViews[i].isPublic));

            }
            else if (this.requirementViews[i].isResource())
            {
                // The constructor receives a starting value and 0; the type and then either
                // min/max or the single value are set again from the row below.
                Requirement requirement = new Requirement(this.requirementViews[i].requirementType, this.requirementViews[i].GetName(), this.requirementViews[i].GetResourceValue(), 0);
                requirement.type = this.requirementViews[i].GetRequirementType();
                if (this.requirementViews[i].GetRequirementType() == Requirement.RequirementType.BRACKET)
                {
                    requirement.MinValue = this.requirementViews[i].Min();
                    requirement.MaxValue = this.requirementViews[i].Max();
                }
                else
                    requirement.Value = this.requirementViews[i].GetResourceValue();
               
                savedRequirements.Add(requirement);

            }
        }


        flags = savedFlags;
        requirements = savedRequirements;
    }

    /// <summary>
    /// Flags are added before requirements, and each new row goes to the end of optionsContainer,
    /// so flag rows appear first.
    /// </summary>
    public void LoadRequirementFields(List<Flag> flags, List<Requirement> requirements)
    {
        for (int i = 0; i < flags.Count; i++)
        {
            AddRequirementFlag(flags[i]);

        }

        for (int i = 0; i < requirements.Count; i++)
        {
            AddRequirementResource(requirements[i]);

        }

    }
}
