/*
 * Keeps the selected front and back card style names and the font size. It loads a style sprite
 * from Resources/Styles/ by name, and Resources.Load returns null when no sprite exists there.
 */
using System.Collections.Generic;
using UnityEngine;

public class EditorStyleManager : MonoBehaviour
{
    
    public string currentStyleNameFront;
    public string currentStyleNameBack;

    public List<string> styleNames = new List<string>();
    public int fontSize = 30;

    public static Sprite GetStyle(string name)
    {
        return Resources.Load<Sprite>("Styles/"+name);
    }

    public string GetStyleName(string name)
    {
        // This returns the name itself when it is listed, and null otherwise.
        return styleNames.Find(s => s == name);
    }

    public void SetStyleNameFront(string name)
    {
        currentStyleNameFront = name;
    }
    public void SetStyleNameBack(string name)
    {
        currentStyleNameBack = name;
    }

    public string GetCurrentStyleNameFront()
    {
        return currentStyleNameFront;
    }

    public string GetCurrentStyleNameBack()
    {
        return currentStyleNameBack;
    }
}
