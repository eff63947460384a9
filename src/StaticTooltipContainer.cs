/*
 * Toggles a tooltip between its simple and advanced text, showing the close button while expanded
 * and the expand button otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class StaticTooltipContainer : MonoBehaviour
{
    public Text simpleText;
    public Text advancedText;
    public Button expandButton;
    public Button closeButton;
    public Image panel;
    public bool isExpanded;

    public void Expand()
    {
        // An empty advanced text leaves the tooltip unexpanded, so it stays in simple view.
        if(advancedText.text == string.Empty)
        {
            return;
        }

        isExpanded = !isExpanded;
        advancedText.gameObject.SetActive(isExpanded);
        expandButton.gameObject.SetActive(!isExpanded);
        closeButton.gameObject.SetActive(isExpanded);
        simpleText.gameObject.SetActive(!isExpanded);
    }
    
}
