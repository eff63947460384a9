using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The persistent canvas of the GSparks object: log-in, sign-up, password recovery, account,
/// search and no-connection panels, the info text and the loading overlay. Alerts and tooltips are
/// placed on its Canvas.
/// </summary>
public class GSUi : MonoBehaviour
{
    [Header("Log In")]
    public GameObject logInStuff;
    public InputField userNameField;
    public InputField userPasswordField;
    public Toggle saveLoginToggle;
    public Text infoText;

    [Header("Sign Up")]
    public GameObject signUpPanel;
    public InputField userNameFieldSignUp;
    public InputField userPasswordFieldSignUp;

    [Header("Account and password recovery")]
    public GameObject accountInfosPanel;
    public InputField userNewNameField;
    public InputField userNewPasswordField;
    public InputField userOldPasswordField;
    public InputField securityToken;

    [Header("Search")]
    public GameObject searchContainer;
    public Dropdown dropDownMenu;

    [Header("Connection and loading")]
    public GameObject noConnectPanel;
    public GameObject loadingUI;

    /// <summary>
    /// Fills the log-in that GSparks saved (when "save login" was on) back into the log-in fields.
    /// </summary>
    public void InitUI()
    {
        string savedName = PlayerPrefs.GetString("Username");
        if (savedName != string.Empty)
        {
            userNameField.text = savedName;
            userPasswordField.text = PlayerPrefs.GetString("Password");
            saveLoginToggle.isOn = true;
        }
    }

    /// <summary>
    /// Fades the loading overlay (an Image) in or out over five frames; fading out hides it at the
    /// end. A scene name, when given, is loaded afterwards.
    /// </summary>
    public IEnumerator Fade(bool fadeIn, string sceneName)
    {
        Image overlay = loadingUI.GetComponent<Image>();
        loadingUI.SetActive(true);
        for (int i = 0; i <= 5; i++)
        {
            float alpha = fadeIn ? i / 5f : 1 - i / 5f;
            overlay.color = new Color(overlay.color.r, overlay.color.g, overlay.color.b, alpha);
            yield return new WaitForEndOfFrame();
        }
        loadingUI.SetActive(fadeIn);

        if (!string.IsNullOrEmpty(sceneName))
        {
            SceneManager.LoadScene(sceneName);
        }
    }

    /// <summary>
    /// The account panel's button: new name, new password and the old password.
    /// </summary>
    public void ChangePlayerDetailsBtn()
    {
        GSparks.Instance.ChangePlayerDetails(userNewNameField.text, userNewPasswordField.text, userOldPasswordField.text);
    }
}
