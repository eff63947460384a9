/*
 * Places a tooltip's RectTransform just outside one edge of its parent by setting pivot, anchors
 * and offset together, and tests whether a rect is anchored to stretch over its whole parent.
 */
using UnityEngine;

public class TooltipUtility : MonoBehaviour
{
    /// <summary>
    /// The pivot is the child point pinned to the anchor. For DownEdge the child's top-centre
    /// therefore sits on the parent's bottom-centre, and a margin of 10 moves it to y = -10. Left
    /// and right tips align the child's top with the parent's top. Any other orientation value
    /// changes nothing.
    /// </summary>
    public static void Align(RectTransform child, RectTransform parent, TipOrientation orientation, float marginToParent = 0)
    {
        // Pivot is the start of the calculation.
        switch (orientation)
        {
            // Bottom Edge
            case TipOrientation.DownEdge:
                child.pivot = new Vector2(0.5f, 1f);
                child.anchorMin = new Vector2(0.5f, 0f);
                child.anchorMax = new Vector2(0.5f, 0f);
                child.anchoredPosition = new Vector2(0f, -1f * marginToParent);
                break;
            // Top Edge
            case TipOrientation.TopEdge:
                child.pivot = new Vector2(0.5f, 0f);
                child.anchorMin = new Vector2(0.5f, 1f);
                child.anchorMax = new Vector2(0.5f, 1f);
                child.anchoredPosition = new Vector2(0f, marginToParent);
                break;
            // Left Edge
            case TipOrientation.LeftEdge:
                child.pivot = new Vector2(1f, 1f);
                child.anchorMin = new Vector2(0f, 1f);
                child.anchorMax = new Vector2(0f, 1f);
                child.anchoredPosition = new Vector2(-1f * marginToParent, 0);
                break;
            // Right Edge
            case TipOrientation.RightEdge:
                child.pivot = new Vector2(0f, 1f);
                child.anchorMin = new Vector2(1f, 1f);
                child.anchorMax = new Vector2(1f, 1f);
                child.anchoredPosition = new Vector2(marginToParent, 0);
                break;
        }
    }

    public static bool isStretched(RectTransform r)
    {
        return ((r.anchorMin == Vector2.zero) && r.anchorMax == Vector2.one);
    }
}
