/*
 * Builds a sequence of tooltip steps and shows them in one window. AddTip wraps a title, message,
 * button text, action, target rect, orientation and margin in a TooltipStep, appends it and
 * returns the same DynamicTooltip, so calls can be chained. Show instantiates the Tooltip prefab
 * from Resources, parents it to the canvas of the GSparks UI object and hands the steps, in the
 * order added, to the window's Init.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public class TooltipStep
{
    public string title;
    public string message;
    public string buttonText;
    public Action buttonAction;
    public RectTransform rect;
    public float margin;
    public TipOrientation tipOrientation;

    public TooltipStep(string title, string message,string buttonText)
    {
        this.title = title;
        this.message = message;
        this.buttonText = buttonText;
    }
}

public class DynamicTooltip
{

    RectTransform startPosition;
    public List<TooltipStep> steps = new List<TooltipStep>();

    public DynamicTooltip() { 
    }

    public DynamicTooltip AddTip(string title, string message, string buttonText, RectTransform target, TipOrientation orientation, Action call, float margin = 0)
    {
        TooltipStep step = new TooltipStep(title,message,buttonText);
        step.margin = margin;
        // Adding onto the new step's empty delegate leaves buttonAction equal to call, or null
        // when call is null.
        step.buttonAction += call;
        step.rect = target;
        step.tipOrientation = orientation;
        steps.Add(step);
        return this;
    }

    public void Show()
    {

        GameObject tooltipObject = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/Tooltip"));
        DynamicTooltipWindow tooltipWindow = tooltipObject.GetComponent<DynamicTooltipWindow>();
        tooltipWindow.transform.SetParent(GSparks.Instance.gsUI.GetComponent<Canvas>().transform);

        tooltipWindow.Init(steps);
    }



}
