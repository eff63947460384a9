/*
 * Wires a side-menu button's click to a supplied callback and sets its label. It also plays its
 * linked tab's in/out animation by flipping the Animator bool "isIn".
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System; 

[RequireComponent(typeof(Button))]
public class EditorSideMenuButton : MonoBehaviour
{
    public EditorTabContent content;
    public Dictionary<string, object> values = new Dictionary<string, object>();

    public void Build(Action callback)
    {
        Button b = GetComponent<Button>();
        b.onClick.AddListener(() => { callback();});
    }

    public void SetTitle(string title)
    {
        // This assumes the button's first child carries the Text label.
        transform.GetChild(0).GetComponent<Text>().text = title;
    }

    public void DisplayContent()
    {
        // Reading and setting "isIn" needs content.anim, which EditorSideMenu.Build assigns.
        if (content.anim.GetBool("isIn"))
        {
            content.anim.SetBool("isIn", false);
            Debug.Log("anim in");
        }
        else
        {
            //makes sure that when the inverse animation starts, the object is not disabled
            //before it is finished
            content.SetActive(true);
            Debug.Log("anim out");
            content.anim.SetBool("isIn", true);
        }
    }

    
          
}
