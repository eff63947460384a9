using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Tab moves the selection to the next active input field, after the last one back to the first.
/// </summary>
public class TabSelect : MonoBehaviour
{
    List<InputField> selectables = new List<InputField>();

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Tab))
        {
            // Gathered again on each press, since panels open and close without telling.
            GetSelectables();
            if (selectables.Count == 0)
            {
                return;
            }

            GameObject current = EventSystem.current.currentSelectedGameObject;
            int index = selectables.FindIndex(s => s.gameObject == current);
            EventSystem.current.SetSelectedGameObject(selectables[(index + 1) % selectables.Count].gameObject);
        }
    }

    /// <summary>
    /// Gathers the input fields on active objects.
    /// </summary>
    public void GetSelectables()
    {
        selectables = FindObjectsOfType<InputField>().ToList();
    }
}
