/*
 * Shows a hover tooltip built from the Resources prefab "Prefabs/StaticTooltip". Start
 * instantiates the prefab as a child, aligns it with TooltipUtility, fills in the simple and
 * advanced texts, and hides the panel. Pointer enter starts a coroutine that waits for delay,
 * activates the panel and raises its alpha. Pointer exit stops that coroutine and starts a
 * fade-out. The running coroutine is kept in one field so that exit can cancel a pending fade-in.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(Image))]
public class StaticTooltip : MonoBehaviour, IPointerExitHandler, IPointerEnterHandler
{
    public TipOrientation orientation;
    public string message;
    public string advancedMessage;
    public float spacing;
    public float delay;
    private bool stopFading;

    private RectTransform orientateAt;
    private Color panelColor;
    private StaticTooltipContainer container;

    private IEnumerator coroutine;

    
    void Start()
    {
        // The tooltip is parented to this object, so it moves with it.
        GameObject containerObj = (GameObject)Instantiate(Resources.Load("Prefabs/StaticTooltip"), transform);

        orientateAt = gameObject.GetComponent<RectTransform>();
        container = containerObj.GetComponent<StaticTooltipContainer>();
        SetPosition(orientation);
        
        // The prefab panel colour is cached here, so only its alpha changes during fades.
        panelColor = container.panel.color;
        container.simpleText.text = message;
        container.advancedText.text = advancedMessage;
        container.advancedText.gameObject.SetActive(false);
        
        if(advancedMessage == string.Empty)
        {
            // With no advanced message there is nothing to expand, so the expand button is hidden.
            container.expandButton.gameObject.SetActive(false);
        }

        container.closeButton.gameObject.SetActive(false);
        container.gameObject.SetActive(false);

    }

    public void SetPosition(TipOrientation orientation)
    {
        // This uses container, so it throws if called before Start has run.
        TooltipUtility.Align(container.GetComponent<RectTransform>(), orientateAt, orientation, spacing);
    }

    Vector2 GetOrientation(float x, float y)
    {
        return new Vector2(x, y); 
    }

    

    public void OnPointerEnter(PointerEventData eventData)
    {
        Fade(true);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        // Stopping the coroutine keeps a fade-in still inside its delay from showing the tooltip
        // after the pointer has left.
        if(coroutine != null)
            StopCoroutine(coroutine);

        Fade(false);
        
    }

    public void Fade(bool fadeIn)
    {
        coroutine = Fading(fadeIn);
        StartCoroutine(coroutine);
    }

    IEnumerator Fading(bool fadeIn)
    {
        if(fadeIn)
            yield return new WaitForSeconds(delay);

        float opacity = fadeIn ? 0 : 1;
        // On fade-out the container is deactivated here, before the alpha loop runs.
        container.gameObject.SetActive(fadeIn);

        while(fadeIn ? opacity < 1 : opacity > 0)
        {
            // Alpha moves 0.2 each frame, so a fade takes about five frames.
            opacity += fadeIn ? .2f : -.2f;
            panelColor.a = opacity;
            container.panel.color = panelColor; 
            yield return new WaitForEndOfFrame();
        }

        yield return null;
    }

}
