using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hands out the parts of the play board by name, e.g. "SaveGamesPanel" or "CardContainer".
/// </summary>
public class UIResolutionHandler : MonoBehaviour
{
    public List<UIReference> references = new List<UIReference>();

    /// <summary>
    /// Adds each child of the board that the list does not name yet, under its own name.
    /// </summary>
    public void Initialise()
    {
        foreach (Transform child in transform)
        {
            if (!references.Exists(r => r.name == child.name))
            {
                references.Add(new UIReference() { name = child.name, gameObject = child.gameObject });
            }
        }
    }

    /// <summary>
    /// Initialises first when the name is not known yet, so Card_Manager can ask before
    /// PlayModeManager's Start has run.
    /// </summary>
    public UIReference GetReference(string name)
    {
        if (!references.Exists(r => r.name == name))
        {
            Initialise();
        }
        return references.Find(r => r.name == name);
    }
}
