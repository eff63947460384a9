using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tooltip that walks through a list of steps, reparenting itself to each step's target rect and
/// advancing on each button click.
/// </summary>
public class DynamicTooltipWindow : MonoBehaviour
{
	public Text title;
	public Text text;
	public Text buttonText;
	public Button button;
	public int index;
	public RectTransform rTransform;

	public Action onEnd;

	public List<TooltipStep> steps = new List<TooltipStep>();

	/// <summary>
	/// Steps must be non-empty, since step 0 is read unconditionally; rTransform is fetched before
	/// SetPosition because SetPosition scales it first.
	/// </summary>
	public void Init(List<TooltipStep> steps)
	{
		this.steps = steps;
		rTransform = GetComponent<RectTransform>();
		buttonText.text = GetStep(0).buttonText;
		text.text = GetStep(0).message;
		title.text = GetStep(0).title;
		SetPosition(GetStep(0).rect);
		SetOrientation(GetStep(0).tipOrientation);

		button.onClick.AddListener(() =>
		{
			// With a non-empty list index only reaches Count - 1, because the window ends (onEnd,
			// then destroyed) on the last step instead of incrementing past it.
			if(index != steps.Count) //I'm on an ongoing step.
			{
				if(GetStep(index).buttonAction != null)
				{
					GetStep(index).buttonAction.Invoke();
				}

				if(index == steps.Count - 1) //The current step is the last step.
				{
					if(onEnd != null)
					{
						onEnd.Invoke();
					}

					Destroy(gameObject);
				}
				else //Going to next step.
				{
					index++;

					// A step with no rect keeps the previous position and orientation; only the
					// texts change.
					if(GetStep(index).rect != null)
					{
						SetPosition(GetStep(index).rect);
						SetOrientation(GetStep(index).tipOrientation);
					}

					buttonText.text = GetStep(index).buttonText;
					title.text = GetStep(index).title;
					text.text = GetStep(index).message;
				}
			}
			else
			{
				if(onEnd != null)
				{
					onEnd.Invoke();
				}

				Destroy(gameObject);
			}
		});
	}

	public void SetOrientation(TipOrientation orientation)
	{
		// Aligns against the current step's rect and margin, so index must already point at the
		// step being shown.
		TooltipStep currentStep = GetStep(index);
		TooltipUtility.Align(rTransform, currentStep.rect, orientation, currentStep.margin); //Set this window's position.
	}

	public TooltipStep GetStep(int index)
	{
		return steps[index];
	}

	public void SetPosition(RectTransform rect)
	{
		// Reparenting under the target makes the window follow it when the target moves.
		transform.SetParent(rect.transform);
		rTransform.localScale = Vector2.one;
		rTransform = GetComponent<RectTransform>();
		rTransform.anchoredPosition = rect.anchoredPosition; //This is a workaround to the bug, custom tooltip position wont move according to the world space parent's movements.
	}

	public void AddOnEnd(Action call)
	{
		onEnd += call;
	}
}
