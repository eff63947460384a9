using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The pictograms a card can show, one button each. Picking one sets the card view's pictogram
/// image, which CardView.SaveCard stores on the card by the sprite's name.
/// </summary>
public class IconsView : MonoBehaviour
{
    public Sprite[] icons;
    public Transform iconsContainer;
    public GameObject iconButtonPrefab;

    List<Button> iconButtons = new List<Button>();
    string selectedIcon;

    void Start()
    {
        foreach (Sprite icon in icons)
        {
            GameObject iconButton = Instantiate(iconButtonPrefab, iconsContainer);
            iconButton.name = icon.name;
            iconButton.GetComponent<Image>().sprite = icon;
            Button button = iconButton.GetComponent<Button>();
            button.onClick.AddListener(() => PickIcon(icon));
            iconButtons.Add(button);
        }
        ShowSelected();
    }

    /// <summary>
    /// Returns the icon of that name, or the first icon when none has it.
    /// </summary>
    public Sprite GetPiktogram(string name)
    {
        foreach (Sprite icon in icons)
        {
            if (icon.name == name)
            {
                return icon;
            }
        }
        return icons[0];
    }

    /// <summary>
    /// Shows the card's pictogram as the chosen icon.
    /// </summary>
    public void BindToCard(Card card)
    {
        selectedIcon = string.IsNullOrEmpty(card.piktogram) ? icons[0].name : card.piktogram;
        ShowSelected();
    }

    public void PickIcon(Sprite icon)
    {
        EditorHandler.Instance.cardView.SetPiktogram(icon);
        selectedIcon = icon.name;
        ShowSelected();
    }

    /// <summary>
    /// The chosen icon's button is the one that can't be pressed.
    /// </summary>
    void ShowSelected()
    {
        foreach (Button button in iconButtons)
        {
            button.interactable = button.name != selectedIcon;
        }
    }
}
