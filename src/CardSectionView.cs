/*
 * Serializable group of the UI parts one card editor section uses: a title field, a text field, an
 * options container and an add button, with accessors that read and write the fields' text
 * directly.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
[Serializable]
public class CardSectionView
{
    public InputField titleField;
    public InputField textField;

    public GameObject optionsContainer;

    public Button addButton;

    public string GetTitle() { return this.titleField.text; }
    public void SetTitle(string title) { this.titleField.text = title; }

    public string GetText() { return this.textField.text; }
    public void SetText(string text) { this.textField.text = text; }


}
