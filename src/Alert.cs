/*
 * Builds a modal alert through a fluent chain: construct it with a type, set the message, add
 * title/action pairs, optionally set a canvas, then call Show. Show removes an alert already in
 * the scene, instantiates the AlertMobile prefab under the canvas and fills it according to the
 * type. Warning alerts get one button per added pair, and each button runs its action and then
 * destroys the alert. Info alerts show timed text that AlertUtility removes. Progress alerts stay
 * up until ProgressDone destroys them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

public class Alert{
    public string message;
    public AlertType type;
    /// <summary>
    /// Parallel to buttonActions: AddButton appends to both, so index i pairs a title with its
    /// action.
    /// </summary>
    public List<string> buttons = new List<string>();
    public List<Action> buttonActions = new List<Action>();
    public Func<bool> isDone;
    Canvas canvas;
	public Alert(AlertType type){
		this.type = type;
	}

	public Alert SetMessage(string message){
		this.message = message;
		return this;
	}

	public Alert AddButton(string title, Action action){
		buttons.Add (title);
		buttonActions.Add (action);
		return this;
	}

    public Alert SetCanvas(Canvas canvas)
    {
        this.canvas = canvas;
        return this;
    }

	public void Show() {
		// An AlertUtility already present, whatever its type, is destroyed so the new alert
		// replaces it.
		if (GameObject.FindObjectOfType<AlertUtility> () != null)
			GameObject.Destroy (GameObject.FindObjectOfType<AlertUtility> ().gameObject);
        if (canvas == null)
            canvas = GSparks.Instance.gsUI.GetComponent<Canvas>();
        GameObject alertPrefab = Resources.Load ("Prefabs/AlertMobile") as GameObject;
		GameObject alert = GameObject.Instantiate (alertPrefab, canvas.transform);
		AlertUtility alertScript = alert.GetComponent<AlertUtility> ();
		
		// Relies on the prefab layout: child 0 is the spinner and child 1 is the content panel.
		GameObject spinner = alert.transform.GetChild(0).gameObject;
		GameObject content = alert.transform.GetChild(1).gameObject;

        EventSystem.current.SetSelectedGameObject(alert);

        switch (type) {
		case AlertType.Warning:
                spinner.gameObject.SetActive(false);
                alertScript.message.text = message;

			for (int i = 0; i < buttonActions.Count; i++) {
				// Combining with the destroy delegate means a null action (for example Cancel)
				// becomes just the destroy step, so every button closes the alert.
				buttonActions[i] += delegate() {
					GameObject.Destroy (alert);
				};

				GameObject buttonInstance = GameObject.Instantiate(alertScript.buttonPrefab, alertScript.buttonsContainer);
				Button buttonInstanceScript = buttonInstance.GetComponent<Button>();
				// A per-iteration copy, so each listener calls its own action instead of the final
				// value of i.
				int index = i;
				buttonInstanceScript.onClick.AddListener(() => buttonActions[index]());
				buttonInstanceScript.transform.GetChild (0).GetComponent<Text> ().text = buttons[i];
			}
				break;
			case AlertType.Info:
                // Hides the content panel and leaves only the info text, which AlertUtility
                // removes together with the alert after 2 seconds.
                content.SetActive(false);
				alertScript.ShowInfoText (message, 2.0f);
				break;
			case AlertType.Progress:
			// Keeps the spinner visible and adds no buttons; the alert stays until ProgressDone or
			// another Show removes it.
			alertScript.message.text = message;
				break;
		}
	}

	public static void ProgressDone(){
		// Destroys the AlertUtility object it finds, whatever type of alert that is.
		var spinner = GameObject.FindObjectOfType<AlertUtility> ();
		if (spinner)
			GameObject.Destroy (spinner.gameObject);
	}
}

public enum AlertType{
	Warning,
	Info,
	Progress
}
