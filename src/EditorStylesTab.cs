/*
 * Declares the front and back card style pickers and previews, plus the text size controls, of a
 * styles tab.
 */
using UnityEngine;
using UnityEngine.UI;

public class EditorStylesTab : EditorTabContent
{
    public Dropdown cardStyleDropdownFront;
    public Dropdown cardStyleDropdownBack;
    public Image cardStylePreviewFront;
    public Image cardStylePreviewBack;

    //this bit is for the text
    public Slider textSizeSlider;
    public Text textSizePreview;

}
