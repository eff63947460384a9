/*
 * Declares the story settings inputs a settings editor tab exposes, with no behaviour.
 */
using UnityEngine;
using UnityEngine.UI;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;



public class EditorSettingsTab : EditorTabContent
{
	public InputField storyName;
	public Toggle isEditable;
	public Dropdown genre;
	public InputField description;
	public InputField credits;
}
