/*
 * Loads scenes by name in response to UI button events. DoAction picks the scene from the
 * inspector-set buttonType. BackToMenu can first ask for confirmation through an Alert, and calls
 * itself with false once the user confirms.
 */
using UnityEngine;
using UnityEngine.UI;

public class ActionButton : MonoBehaviour
{
    [System.Serializable]
    public enum ButtonType
    {
        BackToMenu, GoToPlay, GoToEditor
    }
    public ButtonType buttonType;


    public void DoAction()
    {
        switch (buttonType)
        {
            case ButtonType.BackToMenu:
                UnityEngine.SceneManagement.SceneManager.LoadScene("StartScreen");
                break;
            case ButtonType.GoToEditor:
                UnityEngine.SceneManagement.SceneManager.LoadScene("Editor");
                break;
            case ButtonType.GoToPlay:
                UnityEngine.SceneManagement.SceneManager.LoadScene("Test_Till");
                break;
            default:
                break;
        }
    }

    public void BackToMenu(bool useAlert = true) {
        if (useAlert)
        {
            // Yes re-enters this method with useAlert false so the start screen loads. Cancel
            // passes a null action, so pressing it only runs the close step that Show appends to
            // every button.
            new Alert(AlertType.Warning).SetMessage("Quit?").AddButton("Yes", () => BackToMenu(false)).AddButton("Cancel", null).Show();
        }
        else
        {
            UnityEngine.SceneManagement.SceneManager.LoadScene("StartScreen");
        }
    }
}
