/*
 * Builds the editor side menu at runtime by pairing each category name with a foldout button and
 * the content prefab at the same index, both placed under one container. Each button's click
 * toggles its own tab. Tabs are stored in a list in category order, which lets GetTab and GetField
 * find a tab by category name. Build must run before any lookup or toggle.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;

/// <summary>
/// put all of the elements of the side menu in the container
/// and add the categories
/// 
/// </summary>


public class EditorSideMenu : MonoBehaviour
{
    [Header("Enter a main container")]
    public Transform container;
    public GameObject foldoutButtonPrefab;

    [Header("Enter categories")]
    public List<string> categories = new List<string>();
    
    [Header("Enter content prefabs")]
    public List<GameObject> content = new List<GameObject>();

    List<EditorTabContent> tabContents = new List<EditorTabContent>();

    //instantiate the items of the menu
    //each button is linked to its own content

    public void Build()
    {
        // content must hold at least as many prefabs as categories, because content[i] throws
        // otherwise; any extra prefabs are ignored.
        for (int i = 0; i < categories.Count; i++)
        {
            GameObject butt = Instantiate(foldoutButtonPrefab, container);
            EditorSideMenuButton butScript = butt.GetComponent<EditorSideMenuButton>();
            
            GameObject cont = Instantiate(content[i], container);
            EditorTabContent contScript = cont.GetComponent<EditorTabContent>();


            tabContents.Add(contScript);
            butScript.content = contScript;
            // contScript is declared inside the loop, so each lambda captures its own tab and not
            // the last one built.
            butScript.Build(() => ToggleContent(contScript));
            
            contScript.anim = contScript.gameObject.GetComponent<Animator>();
            contScript.anim.SetBool("isIn", true);
            
            butScript.SetTitle(categories[i]);
        }
    }

    public void ToggleContent(EditorTabContent c)
    {
        // Clicking a tab that is already active only closes it and leaves the other tabs
        // untouched.
        if (c.gameObject.activeSelf)
        {
            c.SetActive(false);
            return;
        }

        foreach (EditorTabContent tab in tabContents)
        {
            if(tab != c)
            {
                tab.SetActive(false);
            }
            else
            {
                tab.SetActive(true);
            }
        }
    }

    public T GetField<T>(string tab, string field)
    {
        // An unknown tab name gives index -1, and indexing tabContents with -1 throws
        // ArgumentOutOfRangeException.
        int index = categories.FindIndex(t => t == tab);
        EditorTabContent c = tabContents[index];
        return c.FindProperty<T>(field);
    }

    public EditorTabContent GetTab(string name)
    {
        int index = categories.FindIndex(c => c == name);
        return tabContents[index];
    }
}
