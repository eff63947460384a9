/*
 * Makes a card follow the pointer and turns a long enough swipe into a choice. Drag moves the card
 * by the offset from where the touch began, only for a single touch on the card at sibling index
 * 1, and asks Card_Manager to show the waiting card beneath. On release, PointerUp either starts
 * Fall, past 300 units from the start, or lets Update ease the card back. Update highlights a side
 * and previews its resource changes beyond 100 units left or right. Fall flies the card off, then
 * calls ToggleNextCard(false), OnCardDropped and ToggleInput(true) in that order.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class FollowFinger : MonoBehaviour
{
    Card_Manager cm;
    public Vector3 startPos;

    public Transform fallPoint;
    Vector3 touchStartPos;
    bool lerp, fall, pointerIsUp, dragging;

    //HIGHLIGHT CHOICES
    public Image leftImage;
    public Image rightImage;

    public Color colorLeft;
    public Color colorRight;
    // Whether the counters show a side's effects, so the stored values are put back once, not every frame.
    bool previewing;

    private void Awake()
    {
        cm = GameManager.Instance.cardManager;
    }

    public void Init()
    {
        // The parent's position is the rest point the card is offset from while dragged and eased
        // back to.
        startPos = transform.parent.position;
    }

    public void Drag()
    {
        // First event frame
        if (!dragging)
        {
            // The touch start is taken on the first Drag call after OnDragEnd cleared dragging.
            touchStartPos = new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0);
            dragging = true;
            pointerIsUp = false;
            Debug.Log("Drag start");
        }
        // Responds when touch count is 1
        if (Input.touches.Length < 2 && transform.GetSiblingIndex() == 1)
        {
            if (fall)
            {
                return;
            }

            if (lerp)
            {
                lerp = false;
            }
            cm.ToggleNextCard(true);

            Vector3 currPos = new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0);
            Vector3 distance = currPos - touchStartPos;
            transform.position = startPos + distance;
        }
    }

    public void OnDragEnd()
    {
        Debug.Log("Drag End");
        dragging = false;
    }

    public void PointerUp()
    {
        Debug.Log("Pointer Up");
        if (Input.touches.Length < 2 && transform.GetSiblingIndex() == 1)
        {
            if (!pointerIsUp)
            {
                pointerIsUp = true;
                Debug.Log("true");

                lerp = true;
            }

            if ((startPos - transform.position).magnitude > 300f && pointerIsUp)
            {
                lerp = false;
                StartCoroutine(Fall());
                pointerIsUp = false;
                Debug.Log("false");
            }
        }
        pointerIsUp = false;
        Debug.Log("false");
    }

    private void Update()
    {
        if (lerp && !fall)
        {
            // Moves a fifth of the remaining gap each frame: 100 units off becomes 80, then 64.
            transform.position += (startPos - transform.position) * 0.2f;
        }
        else if (!lerp && !fall && cm.activeCardObject && dragging)
        {
            if (((transform.position.x - startPos.x) < -100) && cm.activeCardObject == GetComponent<VisualCard>())
            {
                HighlightChoice(true); //left
            }

            else if ((transform.position.x - startPos.x) > 100 && cm.activeCardObject == GetComponent<VisualCard>())
            {
                HighlightChoice(false); //right
            }
            else
            {
                leftImage.color = colorLeft;
                rightImage.color = colorRight;
                ResetPreview();
            }
        }

        if (lerp || fall)
        {
            Debug.Log("ALALALALALLONG");
            leftImage.color = colorLeft;
            rightImage.color = colorRight;
            ResetPreview();
        }

        /* Rotate */
        transform.rotation = Quaternion.Euler(0f, 0f, -(0.05f * transform.localPosition.x));
    }

    void HighlightChoice(bool left)
    {
        // The counters show what the chosen side would give; the other side's are shown as stored.
        cm.PreviewResourcesView(!left, true);
        cm.PreviewResourcesView(left, false);
        previewing = true;
        if (left)
        {

            leftImage.color = new Color(0.8f, 0.8f, 0.8f);
        }
        else
        {
            rightImage.color = new Color(0.8f, 0.8f, 0.8f);
        }
    }

    void ResetPreview()
    {
        if (!previewing)
        {
            return;
        }
        previewing = false;
        cm.PreviewResourcesView(true, true);
        cm.PreviewResourcesView(false, true);
    }

    // Rotate
    public IEnumerator Fall()
    {
        Debug.Log("falling");
        fall = true;
        cm.ToggleInput(false);

        Vector2 pos = fallPoint.position;

        bool left = false;

        // Left is judged by which side of the start the card ended on; the fall target's x is
        // mirrored for it.
        if (transform.position.x - startPos.x < 0)
        {
            left = true;
            pos.x *= -1;
        }

        float timer = 0;
        float duration = 1.2f;

        while (Vector2.Distance(transform.position, pos) > 1f)
        {
            timer += Time.deltaTime;
            transform.Rotate(0, 0, 5);
            // The factor timer / duration reaches 1 after 1.2 seconds, where the card lands
            // exactly on pos and the loop ends.
            transform.position = Vector2.Lerp(transform.position, pos, timer / duration);
            yield return null;
        }

        transform.rotation = Quaternion.Euler(0f, 0f, 0f);
        // Swaps active cards before OnCardDropped, which writes the next text onto the new active
        // card.
        cm.ToggleNextCard(false);
        transform.position = Card_Manager.offScreenPos;
        fall = false;

        cm.OnCardDropped(left);
        cm.ToggleInput(true);
    }
}
