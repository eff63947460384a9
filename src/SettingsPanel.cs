/*
 * Shows or hides the panel by toggling its GameObject's active state.
 */
using UnityEngine;

public class SettingsPanel : MonoBehaviour {

    public void Close () {
        gameObject.SetActive(false);
    }

    public void Open() {
        gameObject.SetActive(true);
    }
}
