/*
 * Declares the button and container references a resources editor tab exposes, with no behaviour
 * of its own.
 */
using UnityEngine;
using UnityEngine.UI;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;


public class EditorResourcesTab : EditorTabContent
{
	public Button addResourceButton;
	public Button addFlagButton;
	public RectTransform resourceContainer;
	public RectTransform flagContainer;
}
