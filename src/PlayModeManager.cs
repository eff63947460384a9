/*
 * On Start, initialises the UIResolutionHandler, takes the StorySelection from the save games
 * panel, shows the panels used in play and registers itself with GSparks.Instance; ShowAlert asks
 * to quit and loads the StartScreen scene on Yes.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PlayModeManager : MonoBehaviour
{
    UIResolutionHandler uiHandler;
    GameObject alertObject;
    Button button;
    public StorySelection storySelection;
    // Start is called before the first frame update
    void Start()
    {
        uiHandler = GetComponent<UIResolutionHandler>();
        uiHandler.Initialise();
        UIReference savegamesReference = uiHandler.GetReference("SaveGamesPanel");
        storySelection = savegamesReference.GetGameObject().GetComponent<StorySelection>();
        // Card_Manager.InitCardManager hides this panel again.
        savegamesReference.SetActive(true);
        uiHandler.GetReference("ResourcesView").SetActive(true);
        uiHandler.GetReference("CardContainer").SetActive(true);
        uiHandler.GetReference("Exit").SetActive(true);

        GSparks.Instance.playMode = this;
    }

    public void ShowAlert()
    {
        new Alert(AlertType.Warning).SetMessage("Quit?").AddButton("Yes", () => SceneManager.LoadScene("StartScreen")).AddButton("Cancel", null).Show();
    }
}
