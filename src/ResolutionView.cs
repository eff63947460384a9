/*
 * Card editor section for a card's resolution outcomes. Each row is a ResolutionOptionElement
 * prefab instance under optionsContainer, set up as a flag change or as a resource change with a
 * value and an operator. Hide and Show toggle the title, text, options and add button together.
 * LoadResolutionFields adds one row per stored flag and resource. A row's delete button marks it
 * isDeleted and hides it. SaveResolutionFields builds fresh Flag and Resource lists from the rows
 * still present.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.SceneManagement;

[Serializable]
public class ResolutionView : CardSectionView
{
    public List<ResolutionOptionElement> resolutionViews = new List<ResolutionOptionElement>();


    public void InitialiseAddButton()
    {
        // The add button always creates a blank resource row; flag rows come only from
        // AddResolutionFlag.
        this.addButton.onClick.AddListener(() => { this.AddResolutionResource(); });
    }

    public void Hide()
    {
        this.titleField.gameObject.SetActive(false);
        this.textField.gameObject.SetActive(false);
        this.optionsContainer.gameObject.SetActive(false);
        this.addButton.gameObject.SetActive(false);
    }

    public void Show()
    {
        this.titleField.gameObject.SetActive(true);
        this.textField.gameObject.SetActive(true);
        this.optionsContainer.gameObject.SetActive(true);
        this.addButton.gameObject.SetActive(true);
    }


    public void AddResolutionFlag(Flag flag = null)
    {
        GameObject goTmp = GameObject.Instantiate(Resources.Load("EditorPrefabs/Resolution"),
           optionsContainer.transform) as GameObject;
        ResolutionOptionElement optionElement = goTmp.GetComponent<ResolutionOptionElement>();
        optionElement.Initialise();
        // Sets both the visible dropdown and the element's own source type to Flag, so the UI and
        // the element's state match.
        optionElement.typeDropdown.value = (int)OptionElement.SourceType.Flag;
        optionElement.SetSourceType(OptionElement.SourceType.Flag);
        if (flag != null)
        {
            optionElement.SetName(flag.name);
            optionElement.SetFlagPublic(flag.isPublic);
            optionElement.SetDeleteButtonListener(() =>
            {
                optionElement.isDeleted = true;
                optionElement.gameObject.SetActive(false);
                // Looks up the captured flag by reference in the left resolution's flagChange, and
                // in the right resolution's list when the left has no match.
                Flag remove = EditorHandler.Instance.GetStory().GetCurrentCard().leftResolution.flagChange.Find(re => re == flag);
                if(remove == null)
                    remove = EditorHandler.Instance.GetStory().GetCurrentCard().rightResolution.flagChange.Find(re => re == flag);
            });
        }
        else
        {
            optionElement.SetDeleteButtonListener(() =>
            {
                optionElement.isDeleted = true;
                optionElement.gameObject.SetActive(false);
            });
        }
        this.resolutionViews.Add(optionElement);
    }

    public void AddResolutionResource(Resource resource = null)
    {
        GameObject goTmp = GameObject.Instantiate(Resources.Load("EditorPrefabs/Resolution"),
            optionsContainer.transform) as GameObject;
        ResolutionOptionElement optionElement = goTmp.GetComponent<ResolutionOptionElement>();
        optionElement.Initialise();
        optionElement.UpdateResources();
        // Only a loaded resource sets the source type and values; a blank row keeps the element's
        // starting state after UpdateResources.
        if (resource != null)
        {
            optionElement.SetSourceType(OptionElement.SourceType.Resource);
            optionElement.SetName(resource.name);
            optionElement.SetResourceValue(resource.Value);
            // The operator enum is cast straight to a dropdown index, so the enum order must match
            // the order of the action dropdown's options.
            optionElement.actionDropdown.value = (int)resource.operatorType;
            optionElement.SetDeleteButtonListener(() =>
            {
                optionElement.isDeleted = true;
                optionElement.gameObject.SetActive(false);
                // Looks up the captured resource by reference in the left resolution's
                // resourceChange, then in the right's when absent.
                Resource remove = EditorHandler.Instance.GetStory().GetCurrentCard().leftResolution.resourceChange.Find(re => re == resource);
                if(remove == null)
                    remove = EditorHandler.Instance.GetStory().GetCurrentCard().rightResolution.resourceChange.Find(re => re == resource);
            });
        }
        else
        {
            optionElement.SetDeleteButtonListener(() =>
            {
                optionElement.isDeleted = true;
                optionElement.gameObject.SetActive(false);
            });
        }
        this.resolutionViews.Add(optionElement);
    }

    public void SaveResolutionFields(out List<Flag> flags, out List<Resource> resources)
    {
        List<Flag> savedFlags = new List<Flag>();
        List<Resource> savedResources = new List<Resource>();
        for (int i = 0; i < this.resolutionViews.Count; i++)
        {
            // Hidden, deleted rows remain in resolutionViews and are skipped so they are not
            // saved.
            if (this.resolutionViews[i].isDeleted) continue;
            else if (this.resolutionViews[i].isFlag())
            {
                savedFlags.Add(new Flag(this.resolutionViews[i].GetName(), this.resolutionViews[i].isPublic));

            }
            else if (this.resolutionViews[i].isResource())
            {
                Resource resource = new Resource(this.resolutionViews[i].GetName(), this.resolutionViews[i].GetResourceValue());
                // The operator is read back from the row's action dropdown, mirroring the cast
                // used when loading.
                resource.operatorType = this.resolutionViews[i].GetOperator();
                savedResources.Add(resource);

            }
        }


        flags = savedFlags;
        resources = savedResources;
    }

    /// <summary>
    /// Flags first, then resources; each row is appended to optionsContainer, so flag rows come
    /// before resource rows.
    /// </summary>
    public void LoadResolutionFields(List<Flag> flags, List<Resource> resources)
    {
        for (int i = 0; i < flags.Count; i++)
        {
            AddResolutionFlag(flags[i]);

        }

        for (int i = 0; i < resources.Count; i++)
        {
            AddResolutionResource(resources[i]);

        }

    }
}
