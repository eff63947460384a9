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
        this.addButton.onClick.AddListener(() => { Debug.Log("AAAAA"); this.AddRequirmentResource(); });
    }
    public void SetMultipleChoices(bool enable) { this.choices.isOn = enable; }

    public bool isMultipleChoices() { return this.choices.isOn; }

    /// <summary>
    /// Bracket requirements fill a min and a max field. Any other type fills a single value.
    /// </summary>
    public void AddRequirmentResource(Requirement requirement = null) {

        GameObject goTmp = GameObject.Instantiate(Resources.Load("EditorPrefabs/Requirement"),
            optionsContainer.transform) as GameObject;
        RequirementOptionElement podcastControl = goTmp.GetComponent<RequirementOptionElement>();
        podcastControl.Initialise();
        podcastControl.UpdateResources();
        if (requirement != null)
        {
            podcastControl.SetName(requirement.name);
            podcastControl.SetRequirementType(requirement.type);
            if (requirement.type == Requirement.RequirementType.BRACKET)
            {
                podcastControl.SetMax(requirement.MaxValue);
                podcastControl.SetMin(requirement.MinValue);
            }
            else
                podcastControl.SetResourceValue(requirement.Value);
        }
        // Deleting removes the requirement from the current card at once. For a new row the
        // requirement is null, and Remove finds nothing and returns false.
        podcastControl.SetDeleteButtonListener(() => {
            podcastControl.isDeleted = true;
            podcastControl.gameObject.SetActive(false);
            EditorHandler.Instance.GetStory().GetCurrentCard().resourceRequirements.Remove(requirement);
        });
        this.requirementViews.Add(podcastControl);
    }

    public void AddRequirementFlag(Flag flag = null) {

        GameObject goTmp = GameObject.Instantiate(Resources.Load("EditorPrefabs/Requirement"),
            optionsContainer.transform) as GameObject;
        RequirementOptionElement podcastControl = goTmp.GetComponent<RequirementOptionElement>();
        podcastControl.Initialise();
        podcastControl.typeDropdown.value = 1;
        podcastControl.UpdateFlags();
        if (flag != null)
        {
            podcastControl.SetFlagPublic(flag.isPublic);
            podcastControl.SetName(flag.name);
            podcastControl.SetDeleteButtonListener(() => {
                podcastControl.isDeleted = true;
                podcastControl.gameObject.SetActive(false);
                // Only flag rows loaded from the card remove their flag on delete. New rows are
                // just hidden.
                EditorHandler.Instance.GetStory().GetCurrentCard().requiredFlags.Remove(flag);
            });
        }
        else
        {
            podcastControl.SetDeleteButtonListener(() => {
                podcastControl.isDeleted = true;
                podcastControl.gameObject.SetActive(false);

            });
        }
        this.requirementViews.Add(podcastControl);
    }

    public void SaveRequirementFields(out List<Flag> flags, out List<Requirement> requirements)
    {
        List<Flag> savedFlags = new List<Flag>();
        List<Requirement> savedRequirements = new List<Requirement>();
        for (int i = 0; i < this.requirementViews.Count; i++)
        {
            if (this.requirementViews[i].isDeleted) continue;
            else if (this.requirementViews[i].isFlag())
            {
                Flag flag = new Flag(this.requirementViews[i].GetName(), this.requirementViews[i].isPublic);
                savedFlags.Add(flag);

            }
            else if (this.requirementViews[i].isResource())
            {
                Requirement resource = new Requirement(this.requirementViews[i].requirementType, this.requirementViews[i].GetName(), this.requirementViews[i].GetResourceValue(), 0);
                resource.type = this.requirementViews[i].GetRequirmenetType();
                // For BRACKET the row's bounds are saved, e.g. min 2 and max 5 give MinValue 2 and
                // MaxValue 5. Other types store only Value.
                if (this.requirementViews[i].GetRequirmenetType() == Requirement.RequirementType.BRACKET)
                {
                    resource.MinValue = this.requirementViews[i].Min();
                    resource.MaxValue = this.requirementViews[i].Max();
                }
                else
                    resource.Value = this.requirementViews[i].GetResourceValue();
               
                savedRequirements.Add(resource);

            }
        }


        flags = savedFlags;
        requirements = savedRequirements;
    }

    /// <summary>
    /// Appends rows without clearing existing ones. Flags come first, then requirements. Null lists
    /// throw.
    /// </summary>
    public void LoadRequirmentFields(List<Flag> flags, List<Requirement> requirments)
    {
        for (int i = 0; i < flags.Count; i++)
        {
            AddRequirementFlag(flags[i]);

        }

        for (int i = 0; i < requirments.Count; i++)
        {
            AddRequirmentResource(requirments[i]);

        }

    }
}
