using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Klasse für Karteninhalt. Weist den Textboxen und Bildern für einzelne Karten die vorgegebenen Inhalte zu.
/// </summary>
public class VisualCard : MonoBehaviour
{
    public Text title;
    public Text mainText;
    public Text leftText;
    public Text rightText;
    public Image resolutions;

    public Sprite background;

    public GameObject leftResolutionContainer;
    public GameObject rightResolutionContainer;

    private Image image;
    public Image piktogram;

    /// <summary>
    /// Initialize VisualCard GameObject componets (Image, Texts, etc).
    /// </summary>
    public void InitVisualCard()
    {
        // textBoxes is filled here, so ClearText and ClearAllText fail until this runs.
        textBoxes = new Text[] { title, mainText, leftText, rightText };
        image = GetComponent<Image>();
        // Only cards tagged VisualCard2 get the background sprite; other bodies keep their own.
        if (gameObject.tag == "VisualCard2")
        {
            gameObject.GetComponent<Image>().sprite = background;
        }

    }

    public void ShowResolutionContainer(bool enable) 
    {
        leftResolutionContainer.gameObject.SetActive(enable);
        rightResolutionContainer.gameObject.SetActive(enable);
    }

    public void SetResolutionContainer(bool enable)
    {
        ShowResolutionContainer(enable);
    }

    public void SetPiktogram(string name)
    {
        // Loads from a Resources/Icons folder. A missing name gives a null sprite, not an error.
        piktogram.sprite = Resources.Load<Sprite>("Icons/" + name);
    }

    public Text[] textBoxes;

    /// <summary>
    /// Weist der Karte die übergebenen Texte zu.
    /// </summary>
    /// <param name="title">Text for the Title field.</param> 
    /// <param name="main">Text for the main text field.</param>
    /// <param name="left">Text for the left choice (optional).</param>
    /// <param name="right">Text for the right choice (optional).</param>
    public void SetText(string title, string main, string left, string right)
    {
        StartCoroutine(Flip(title, main, left, right));
    }

    /// <summary>
    /// Assings the text blocks with text from Card.
    /// </summary>
    /// <param name="fromCard">Text source.</param>
    public void SetText(Card fromCard)
    {
        StartCoroutine(Flip(fromCard));
    }

    /// <summary>
    /// Assigns resolution text and header text to visual card
    /// </summary>
    public void SetText(Resolution res)
    {
        // Only the first text resolution is shown; a null or empty entry falls back to res.text.
        if (res.textResolutions != null && res.textResolutions.Count > 0)
        {
            string resText = res.textResolutions[0];
            if (resText == string.Empty || resText == null)
                resText = res.text;
            StartCoroutine(Flip(res.title, resText, string.Empty, string.Empty));
        }
        else
            StartCoroutine(Flip(res.title, res.text, string.Empty, string.Empty));   
    }

    /// <summary>
    /// Clears single text field with given index.
    /// </summary>
    public void ClearText(int index)
    {
        textBoxes[index].text = string.Empty;
    }

    /// <summary>
    /// Clears all text fields.
    /// </summary>
    public void ClearAllText()
    {
        foreach (Text t in textBoxes)
        {
            t.text = string.Empty;
        }

        title.gameObject.SetActive(false);
        mainText.gameObject.SetActive(false);
        leftText.gameObject.SetActive(false);
        rightText.gameObject.SetActive(false);
        piktogram.gameObject.SetActive(false);

        leftResolutionContainer.gameObject.SetActive(false);
        rightResolutionContainer.gameObject.SetActive(false);

        
    }
    
    /// <summary>
    /// Simple class method. Kills card by size and rescales it. This is for no reason fot the moment. Just a demo.
    /// </summary>
    private IEnumerator Flip(string title, string main, string left, string right)
    {
        // Shrinks by 0.1 per frame until x reaches zero or below, so the width may briefly be
        // slightly negative before the text swap.
        while (transform.localScale.x > 0)
        {
            transform.localScale = new Vector3(transform.localScale.x - 0.1f, transform.localScale.y, transform.localScale.z);
            yield return new WaitForEndOfFrame();
        }
        
                this.title.gameObject.SetActive(true);
        mainText.gameObject.SetActive(true);
        leftText.gameObject.SetActive(true);
        rightText.gameObject.SetActive(true);
        // The plain-text flip always hides the icon; only the Card overload can show one.
        piktogram.gameObject.SetActive(false);

        this.title.text = title;
        mainText.text = main;
        leftText.text = left;
        rightText.text = right;

        // The card grows back only to the first step at or above 1, so floating-point steps can
        // leave the scale a little past 1.
        while (transform.localScale.x < 1)
        {
            transform.localScale = new Vector3(transform.localScale.x + 0.1f, transform.localScale.y, transform.localScale.z);
            yield return new WaitForEndOfFrame();
        }
    }

    private IEnumerator Flip(Card fromCard)
    {
        while (transform.localScale.x > 0)
        {
            transform.localScale = new Vector3(transform.localScale.x - 0.1f, transform.localScale.y, transform.localScale.z);
            yield return new WaitForEndOfFrame();
        }

        if(fromCard.isEndKey == true)
        {
            SetResolutionContainer(false);
        }
        else if (!GameManager.Instance.cardManager.resolution)
        {
            ShowResolutionContainer(fromCard.enableChoices);
        }

        title.gameObject.SetActive(true);

        mainText.gameObject.SetActive(true);
        leftText.gameObject.SetActive(true);
        rightText.gameObject.SetActive(true);

        title.text = fromCard.title;
        mainText.text = fromCard.Text;
        leftText.text = fromCard.LeftText;
        // The string "noicon" is a marker that hides the icon instead of loading a sprite.
        if (fromCard.piktogram == "noicon")
        {
            piktogram.gameObject.SetActive(false);
        }
        else
        {
            piktogram.gameObject.SetActive(true);
            SetPiktogram(fromCard.piktogram);
        }

        if (fromCard.enableChoices)
        {
            rightText.text = fromCard.RightText;
        }
        else
        {
            // With choices disabled, both sides show the left text, matching SetChoice copying the
            // left resolution to the right.
            rightText.text = fromCard.LeftText;
        }
        while (transform.localScale.x < 1)
        {
            transform.localScale = new Vector3(transform.localScale.x + 0.1f, transform.localScale.y, transform.localScale.z);
            yield return new WaitForEndOfFrame();
        }
    }
}
