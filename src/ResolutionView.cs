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


    /// <summary>
    /// Given a flag, the row is filled from it. Without one, an empty flag row is added.
    /// </summary>
    public void AddResolutionFlag(Flag flag = null)
    {
        GameObject goTmp = GameObject.Instantiate(Resources.Load("EditorPrefabs/Resolution"),
           optionsContainer.transform) as GameObject;
        ResolutionOptionElement podcastControl = goTmp.GetComponent<ResolutionOptionElement>();
        podcastControl.Initialise();
        podcastControl.typeDropdown.value = 1;
        podcastControl.SetSourceType(OptionElement.SourceType.Flag);
        if (flag != null)
        {
            podcastControl.SetName(flag.name);
            podcastControl.SetFlagPublic(flag.isPublic);
            podcastControl.SetDeleteButtonListener(() =>
            {
                // Marking the row is what keeps it out of SaveResolutionFields. Hiding alone would
                // not.
                podcastControl.isDeleted = true;
                podcastControl.gameObject.SetActive(false);
                Flag remove = EditorHandler.Instance.GetStory().GetCurrentCard().leftResolution.flagChange.Find(re => re == flag);
                if(remove == null)
                    remove = EditorHandler.Instance.GetStory().GetCurrentCard().rightResolution.flagChange.Find(re => re == flag);
            });
        }
        else
        {
            podcastControl.SetDeleteButtonListener(() =>
            {
                podcastControl.isDeleted = true;
                podcastControl.gameObject.SetActive(false);
            });
        }
        this.resolutionViews.Add(podcastControl);
    }

    public void AddResolutionResource(Resource resource = null)
    {
        GameObject goTmp = GameObject.Instantiate(Resources.Load("EditorPrefabs/Resolution"),
            optionsContainer.transform) as GameObject;
        ResolutionOptionElement podcastControl = goTmp.GetComponent<ResolutionOptionElement>();
        podcastControl.Initialise();
        podcastControl.UpdateResources();
        if (resource != null)
        {
            podcastControl.SetSourceType(OptionElement.SourceType.Resource);
            podcastControl.SetName(resource.name);
            podcastControl.SetResourceValue(resource.Value);
            // The dropdown index is the integer value of operatorType, so the dropdown entries
            // must stay in enum order.
            podcastControl.actionDropdown.value = (int)resource.operatorType;
            podcastControl.SetDeleteButtonListener(() =>
            {
                podcastControl.isDeleted = true;
                podcastControl.gameObject.SetActive(false);
                Resource remove = EditorHandler.Instance.GetStory().GetCurrentCard().leftResolution.resourceChange.Find(re => re == resource);
                if(remove == null)
                    remove = EditorHandler.Instance.GetStory().GetCurrentCard().rightResolution.resourceChange.Find(re => re == resource);
            });
        }
        else
        {
            podcastControl.SetDeleteButtonListener(() =>
            {
                podcastControl.isDeleted = true;
                podcastControl.gameObject.SetActive(false);
            });
        }
        this.resolutionViews.Add(podcastControl);
    }

    /// <summary>
    /// Builds new Flag and Resource objects from the rows that are not deleted. Rows that are
    /// neither flag nor resource are dropped. The caller has to store the returned lists for the
    /// edits to take effect.
    /// </summary>
    public void SaveResolutionFields(out List<Flag> flags, out List<Resource> resources)
    {
        List<Flag> savedFlags = new List<Flag>();
        List<Resource> savedResources = new List<Resource>();
        for (int i = 0; i < this.resolutionViews.Count; i++)
        {
            if (this.resolutionViews[i].isDeleted) continue;
            else if (this.resolutionViews[i].isFlag())
            {
                Flag flag = new Flag(this.resolutionViews[i].GetName(), this.resolutionViews[i].isPublic);
                savedFlags.Add(flag);

            }
            else if (this.resolutionViews[i].isResource())
            {
                Resource resource = new Resource(this.resolutionViews[i].GetName(), this.resolutionViews[i].GetResourceValue());
                resource.operatorType = this.resolutionViews[i].GetOperator();
                savedResources.Add(resource);

            }
        }


        flags = savedFlags;
        resources = savedResources;
    }

    /// <summary>
    /// Appends rows without clearing existing ones, so loading twice shows duplicates. Flags are
    /// added before resources. Null lists throw.
    /// </summary>
    public void LoadResolutionFields(List<Flag> flags, List<Resource> resource)
    {
        for (int i = 0; i < flags.Count; i++)
        {
            AddResolutionFlag(flags[i]);

        }

        for (int i = 0; i < resource.Count; i++)
        {
            AddResolutionResource(resource[i]);

        }

    }
}
