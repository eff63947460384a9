/*
 * Holds the alert prefab's UI references for Alert to fill in, and runs the timed info message.
 * ShowInfoText starts a coroutine that shows the text, waits the given seconds, hides it and then
 * destroys the whole alert object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class AlertUtility : MonoBehaviour {
    public GameObject panel;
    public Text message;
    public Button cancelButton;
    public Button submitButton;
	public Text infoText;
	public Transform buttonsContainer;
	public GameObject buttonPrefab;

	public void ShowInfoText(string message, float duration) {
		StartCoroutine (InfoText (message, duration));
	}

	IEnumerator InfoText(string message, float duration) {
        infoText.text = message;
		infoText.enabled = true;
		yield return new WaitForSeconds (duration);
		infoText.enabled = false;
		Destroy (gameObject);
    }
}
