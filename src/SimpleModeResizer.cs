/*
 * Switches a RectTransform between its authored layout and a basic-mode layout when EditorHandler
 * raises onBasicMode. Init caches the authored offsets for stretched rects or the sizeDelta for
 * the other rects. Resize(true) then applies the inspector values, and Resize(false) restores the
 * cached ones.
 */
using UnityEngine;

[RequireComponent(typeof(RectTransform))]
public class SimpleModeResizer : MonoBehaviour
{
    public Vector2 offsetMin;
    public Vector2 offsetMax;

    public Vector2 sizeDelta;

    public float top;
    public float bottom;
    public float right;
    public float left;

    public float width;
    public float heigth;

    private RectTransform r;

    /// <summary>
    /// Init must run before Resize or isStretched, since r is only assigned here.
    /// </summary>
    public void Init()
    {
        r = GetComponent<RectTransform>();
        // The handler is added on every call, so calling Init twice would make Resize run twice
        // per event.
        EditorHandler.Instance.onBasicMode += (basicMode) => { Resize(basicMode); };
        if (isStretched())
        {
            offsetMin = r.offsetMin;
            offsetMax = r.offsetMax;
        }
        else
        {
            sizeDelta = r.sizeDelta;
        }
    }

    public void Resize(bool mode)
    {
        if (mode)
        {
            if(isStretched())
            {
                r.offsetMin = new Vector2(left, bottom);
                // The max offsets are negated so that each value is an inset; for example, right =
                // 20 puts the right edge 20 units inside the parent.
                r.offsetMax = new Vector2(-right, -top);
            }
            else
            {
                r.sizeDelta = new Vector2(width, heigth);
            }
        }
        else
        {
            if(isStretched())
            {
                r.offsetMin = offsetMin;
                r.offsetMax = offsetMax;
            }
            else
            {
                r.sizeDelta = sizeDelta;
            }
        }
    }

    public bool isStretched()
    {
        // Only anchors stretched exactly over the whole parent, (0,0) to (1,1), count as
        // stretched.
        return r.anchorMin == Vector2.zero && r.anchorMax == Vector2.one;
    }

}
