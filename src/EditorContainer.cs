/*
 * Shared base for editor containers: item cap, item parent, add button.
 */
using UnityEngine;
using UnityEngine.UI;

public class EditorContainer : EditorObject
{
	public int itemRange;
	public Transform container;
	public Button addButton;

	public virtual void RepaintCards(){}
}
