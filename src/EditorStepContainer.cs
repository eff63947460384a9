/*
 * Keeps the editor's step views for one container in line with the current story's key steps. Open
 * builds one view per key step, the add button appends an empty key step to the current chapter
 * along with a matching view, and Remove hands a step to the editor. After each change OrderSteps
 * puts the start step first and the end step last, with the add button just before it.
 * UpdateStepIds numbers the steps by their place in the hierarchy. itemRange caps the step count
 * and decides whether the add button shows, and in the story's basic mode the add buttons are
 * hidden.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public sealed class EditorStepContainer : EditorContainer
{
    /// <summary>
    /// Tracks the step views this container created or was given; UpdateStepIds and RepaintCards
    /// read the hierarchy instead of this list.
    /// </summary>
    List<EditorStep> editorSteps = new List<EditorStep>();

    EditorHandler editorHandler;
    CGD4EEditor editor;

    /// <summary>
    /// Passed on to editor.CreateStep for each step this container builds.
    /// </summary>
    public CardType cardType;

    public EditorStepContainer()
    {
    }

    /// <summary>
    /// Must run before the add button is used or Remove is called, since both rely on the editor
    /// and editorHandler set here.
    /// </summary>
    public void Init()
    {
        editorHandler = EditorHandler.Instance;
        editor = editorHandler.editor;

        addButton.onClick.AddListener(() =>
        {
            // At the limit a click does nothing, even if the button is still visible.
            if (editorSteps.Count == itemRange)
            {
                return;
            }

            List<Card> emptyCards = new List<Card>();
            // The new key step goes to the end of the current chapter, so its index is Count - 1;
            // with 3 key steps before, the new step gets index 3.
            editorHandler.GetStory().GetCurrentChapter().keySteps.Add(emptyCards);
            
            EditorStep editorStep = editor.CreateStep(emptyCards, this, editorHandler.GetStory().GetCurrentChapter().keySteps.Count - 1, cardType);
            editorStep.myStepContainer = this;

            Append(editorStep);
            // The shown number comes from the hierarchy order, where the new step sits before the
            // end step, so it can differ from the data index passed to CreateStep.
            UpdateStepIds();
            OrderSteps();
        });
    }

    /// <summary>
    /// Drops every step that is neither start nor end, both as views and as key steps in every
    /// chapter; enable only decides whether the add button is hidden.
    /// </summary>
    public void SetToBasic(bool enable)
    {
        foreach (var editorStep in editorSteps)
        {
            if (!editorStep.IsEndStep && !editorStep.IsStartStep)
            {
                Destroy(editorStep.gameObject);
            }
        }

        for (int j = 0; j < EditorHandler.Instance.GetStory().chapters.Count; j++)
        {
            Debug.Log(EditorHandler.Instance.GetStory().chapters[j].keySteps.Count + "BEFORE");
            // A key step survives only if one of its cards is a start key or an end key.
            EditorHandler.Instance.GetStory().chapters[j].keySteps.RemoveAll(k => k.Find(c => c.isEndKey) == null && k.Find(c => c.isStartKey) == null);
            Debug.Log(EditorHandler.Instance.GetStory().chapters[j].keySteps.Count + "After");
        }


        if (editorHandler.editorView != EditorHandler.EditorView.ChapterView)
        {
            // The destroyed objects are dropped from the list wherever the steps are built: in the
            // deck view and in the card view opened over it. The chapter view has none.
            editorSteps.RemoveAll(c => !c.IsEndStep && !c.IsStartStep);
            addButton.gameObject.SetActive(!enable);
            // childCount - 2 is the slot just before the last child.
            addButton.transform.SetSiblingIndex(container.transform.childCount - 2);
        }
    }

    /// <summary>
    /// Parents a step view under the container, records it and reorders; once the count reaches
    /// itemRange the add button is hidden.
    /// </summary>
    public void Append(EditorStep editorStep)
    {
        editorStep.transform.SetParent(container);
        editorStep.gameObject.transform.SetSiblingIndex(container.transform.childCount - 2);
        editorStep.transform.localScale = Vector2.one;
        editorSteps.Add(editorStep);
        // OrderSteps fixes the final place: start first, then the other steps, the add button, and
        // the end step last.
        OrderSteps();

        if (EditorHandler.Instance.GetStory().basicMode)
        {
            editorStep.editorCardContainer.addButton.gameObject.SetActive(false);
        }

        if (editorSteps.Count == itemRange)
        {
            addButton.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Works like Append without the basic-mode handling; index is the sibling slot, which
    /// OrderSteps still overrides for start and end steps.
    /// </summary>
    public void AppendAtIndex(EditorStep editorStep, int index)
    {
        editorStep.transform.SetParent(container);

        editorStep.gameObject.transform.SetSiblingIndex(index);
        editorStep.transform.localScale = Vector2.one;
        editorSteps.Add(editorStep);
        OrderSteps();

        if (editorSteps.Count == itemRange)
        {
            addButton.gameObject.SetActive(false);
        }
    }

    public int GetStepsCount()
    {
        return editorSteps.Count;
    }

    public List<EditorStep> GetSteps()
    {
        // Returns the live list, so changes made by callers alter this container's record.
        return editorSteps;
    }

    public int GetItemLimit()
    {
        return itemRange;
    }

    public void Remove(EditorStep editorStep)
    {
        // Whatever RemoveStep does, the add button is shown again once the count is under
        // itemRange.
        editor.RemoveStep(editorStep, this);
        OrderSteps();

        if (editorSteps.Count < itemRange)
        {
            addButton.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Short fix to ensure the same card order like in the editor.
    /// </summary>
    public void OrderSteps()
    {
        // Finds only active EditorStep components under the container, in hierarchy order.
        var steps = container.GetComponentsInChildren<EditorStep>().ToList();

        EditorStep end = steps.Find(c => c.IsEndStep);
        EditorStep start = steps.Find(c => c.IsStartStep);

        // The add button is moved last before the end step is, so the end step ends up after it.
        addButton.transform.SetAsLastSibling();

        if (end != null)
        {
            end.transform.SetAsLastSibling();
        }

        if (start != null)
        {
            start.transform.SetAsFirstSibling();
        }
    }

    /// <summary>
    /// Clears views only: every child except the add button is destroyed, and the story's key steps
    /// are left as they are.
    /// </summary>
    public void RemoveAll()
    {
        foreach (Transform child in container)
        {
            if (child.gameObject != addButton.gameObject)
            {
                Destroy(child.gameObject);
            }
        }

        editorSteps.Clear();
    }

    public void Open(List<List<Card>> keySteps)
    {
        // Each key step's index i is handed to CreateStep, so view i matches keySteps[i].
        for (int i = 0; i < keySteps.Count; i++)
        {
            // Mark default, start and end cards as default cards
            for (int j = 0; j < keySteps[i].Count; j++)
            {
                if(keySteps[i][j].type == CardType.Default || keySteps[i][j].isEndKey || keySteps[i][j].isStartKey)
                {
                    keySteps[i][j].isDefaultCard = true;
                }
            }

            EditorStep editorStep = editor.CreateStep(keySteps[i], this, i, cardType);
            if (EditorHandler.Instance.GetStory().basicMode)
            {
                editorStep.editorCardContainer.addButton.gameObject.SetActive(false);
            }
            editorSteps.Add(editorStep);
        }


        // Outside basic mode the button shows while the count differs from itemRange and moves
        // before the last child; basic mode always hides it.
        if (!EditorHandler.Instance.GetStory().basicMode)
        {
            if (editorSteps.Count != itemRange)
            {
                if (!addButton.gameObject.activeSelf)
                {
                    addButton.gameObject.SetActive(true);
                }

                addButton.transform.SetSiblingIndex(container.transform.childCount - 2);
            }
            else
            {
                addButton.gameObject.SetActive(false);
            }
        }
        else
        {
            addButton.gameObject.SetActive(false);
        }

        UpdateStepIds();
    }

    public void UpdateStepIds()
    {
        // This local array shadows the field, so numbers follow hierarchy order: the start step,
        // placed first, gets 0.
        var editorSteps = container.GetComponentsInChildren<EditorStep>();
        foreach (var item in editorSteps)
        {
            item.UpdateIdText(System.Array.IndexOf(editorSteps, item));
        }
    }

    public override void RepaintCards()
    {
        var editorSteps = container.GetComponentsInChildren<EditorStep>();
        foreach (var item in editorSteps)
        {
            // Repaints every card of every active step view.
            item.editorCardContainer.editorCards.ForEach(c => c.Repaint());
        }
    }
}
