/*
 * Fades the attached Image's alpha: DoFade sets the starting alpha and starts a coroutine that
 * steps it by 0.2 at each frame end, taking about five frames. DoFade needs Start to have fetched
 * the Image first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Fade : MonoBehaviour
{
    Image image;

    void Start()
    {
        image = GetComponent<Image>();
    }

    public void DoFade(bool fadeIn)
    {
        image.color = new Color(image.color.r, image.color.g, image.color.b, (fadeIn) ? 0 : 1);
        StartCoroutine(StartFade(fadeIn));
    }

    IEnumerator StartFade(bool fadeIn)
    {
        float fadeValue = (fadeIn) ? 0 : 1;

        while ((fadeIn) ? fadeValue < 1 : fadeValue > 0)
        {
            fadeValue += (fadeIn) ? 0.2f : -0.2f;
            image.color = new Color(image.color.r, image.color.g, image.color.b, fadeValue);
            yield return new WaitForEndOfFrame();
        } 
    }
}
