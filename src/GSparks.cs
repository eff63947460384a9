/*
 * Manages the game's GameSparks account session as a scene-persistent singleton: login, sign-up,
 * password recovery and reset, account changes and deletion, plus the player's cloud story list.
 * Input is read from the gsUI holder, and requests are sent with callbacks that update fields,
 * PlayerPrefs, alerts and the info text when the server answers. A successful login caches the
 * token, display name, new-player flag and user id, then SetAuthState(LoggedIn) loads the start
 * scene and hides the login UI. Cloud story ids and titles are kept as two parallel '&'-terminated
 * strings, and the full lists are re-sent after every change.
 */
using GameSparks.Api.Responses;
using GameSparks.Api.Requests;

using UnityEngine;
using UnityEngine.UI;
using System;
using GameSparks.Core;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;
using GameSparks.RT;
using System.Linq;

public class GSparks : MonoBehaviour
{
    public GameManager gm;
    [HideInInspector]
    public UploadManager uploadManager;
    public SearchMachine searchMachine;
    public EditorHandler storyEditor;
    public PlayModeManager playMode;

    public string downloadedStoriesIds;
    public string downloadedStoriesTitles;

    /// <summary>
    /// Only LoggedIn triggers side effects in SetAuthState; the other values are just stored.
    /// </summary>
    [System.Serializable]
    public enum AuthState { LoggedOut, LoggedIn, LogInFailed, SignUp, SignUpFailed, ChangeUserInfosSuccessfull, ChangeUserInfosFailed}
    private AuthState authState;

    private bool changePassword;
    public bool tutorialFlag = true;

    /// <summary>
    /// Set by the first Awake; any later copy destroys its own GameObject.
    /// </summary>
    public static GSparks Instance;

    public GSUi gsUI;

    public string[] categories;

    private string userName;
    private string displayName;
    private string authToken;
    private string email;
    private bool? isNewPlayer;
    private string userId;

    private bool saveLogin;

    public string UserName { get { return userName; } set { userName = value; } }
	public string DisplayName { get { return displayName; } set { displayName = value; } }
	public string Email { get { return email; } set { email = value; } }
    public string AuthToken { get { return authToken; } }
	/// <summary>
	/// Valid only after a successful login, because Nullable.Value throws while isNewPlayer has no
	/// value.
	/// </summary>
	public bool isFirstRegistration { get { return isNewPlayer.Value; } }
	public string UserId { get { return userId; } }
    /// <summary>
    /// Read live from the toggle, so it reflects the choice at the moment a login or account change
    /// succeeds.
    /// </summary>
    public bool SaveLogin { get { return gsUI.saveLoginToggle.isOn; } }

    private void Awake()
    {
        if (Instance == null)
            Instance = this;
        else
            Destroy(this.gameObject);

        DontDestroyOnLoad(this.gameObject);
        Application.targetFrameRate = 60;
        ToggleUI(true);
        // Starts at the login scene; loading it fires OnLevelWasLoaded, which fades the overlay
        // out.
        SceneManager.LoadScene("LogInScreen");
        gsUI.loadingUI.SetActive(false);
    }

    private void OnLevelWasLoaded(int level)
    {
        StartCoroutine(gsUI.Fade(false, string.Empty));
    }

    private void Start()
    {
        gm = GameManager.Instance;
        gsUI.InitUI();
        searchMachine = this.GetComponent<SearchMachine>();
        uploadManager = this.GetComponent<UploadManager>();
        GetCategories();

        // GetInt returns 0 for a missing key, so a device that has never logged in starts with the
        // tutorial off until LogIn stores the server's flag.
        tutorialFlag = PlayerPrefs.GetInt("newPlayer") == 1;
    }

    void GetCategories()
    {
        gsUI.dropDownMenu.AddOptions(categories.ToList<string>());
    }

    public AuthState GetAuthState()
    {
        return this.authState;
    }

    public void SetInfoText(string text)
    {
        if (!gsUI.infoText.gameObject.activeSelf)
        {
            gsUI.infoText.gameObject.SetActive(true);
        }
        gsUI.infoText.text = text;
    }

    /// <summary>
    /// Same-state calls return at once, so a second LoggedIn doesn't reload the start scene. The
    /// new value is stored after the switch, so during LogInSuccessful GetAuthState still returns
    /// the previous state.
    /// </summary>
    public void SetAuthState(AuthState authState)
    {
        if (GetAuthState() == authState) return;

        switch (authState)
        {
            case AuthState.LoggedOut:
                break;
            case AuthState.LoggedIn:
                LogInSuccessful();
                ToggleUI(false);
                break;
            case AuthState.LogInFailed:
                break;
            case AuthState.SignUp:
                break;
            case AuthState.SignUpFailed:
                break;
        }
        this.authState = authState;
    }

    void LogInSuccessful()
    {
        SceneManager.LoadScene("StartScreen");
    }

    void LogInFailed()
    {
        SetInfoText("Wrong password or user doesn't exists!");
    }

    void SignUpFailed()
    {
        SetInfoText("Sign Up Failed");
        Alert alert = new Alert(AlertType.Warning);
        alert.SetMessage("Signup Failed!").AddButton("ok", () => { }).Show();
    }
    void SignUpSuccessful()
    {
        SetInfoText("Thanks");
        Alert alert = new Alert(AlertType.Warning);
        alert.SetMessage("SignUp successful! \nLogin to begin.").AddButton("ok", () => { }).Show();
    }

    /// <summary>
    /// Proceeds only when the new and old password fields hold identical text, then sends a
    /// script-data authentication request with empty credentials and ignores the response.
    /// </summary>
    public void ResetPassword()
    {
        if (gsUI.userNewPasswordField.text != gsUI.userOldPasswordField.text) return;

        GSRequestData data = new GSRequestData();
        data.Add("token", gsUI.securityToken.text);
        data.Add("password", gsUI.userNewPasswordField.text);
        data.Add("action", "resetpassword");
        new AuthenticationRequest().SetScriptData(data).SetUserName(string.Empty).SetPassword(string.Empty).Send((response) =>
        {
        });
    }

    /// <summary>
    /// Rejects an empty name; the same name becomes both user name and display name.
    /// </summary>
    public void SignUp(string email, string userName, string setPassword)
    {
        if (userName == string.Empty)
        {
            new Alert(AlertType.Warning).SetMessage("Please use a valid Name.").AddButton("Okay", null).Show();
            return;
        }

        GSRequestData data = new GSRequestData();
        data.Add("email", email);
        new RegistrationRequest()
            .SetDisplayName(userName)
            .SetUserName(userName)
            .SetPassword(setPassword).Send((response) =>
        {
            Debug.Log(response.ScriptData.JSON);

            if (response.HasErrors) // Bei z.B bestehenden Account
            {
                new Alert(AlertType.Warning).SetMessage("User exists! Please use another username.").AddButton("Okay", null).Show();
            }
            else
            {
                new Alert(AlertType.Warning).SetMessage("Sign Up successfull.").AddButton("Okay", () => { OpenSignUp(false); }).Show();
            }
        });
        // Set right after Send is called rather than in the callback, so it becomes false whatever
        // the server answers.
        tutorialFlag = false;
    }

    public void SendPasswordRecoveryRequest(string email)
    {
        GSRequestData data = new GSRequestData();
        data.Add("email", email);
        data.Add("action", "passwordRecoveryRequest");

        new AuthenticationRequest().SetScriptData(data).SetUserName(string.Empty).SetPassword(string.Empty).Send((response) =>
        {
            if (!response.HasErrors)
            {
                new Alert(AlertType.Warning).SetMessage("Check your email").AddButton("Okay", null).Show();
            }
            else
            {
                new Alert(AlertType.Warning).SetMessage("ERROR").AddButton("Okay", null).Show();
            }
        });
    }

    /// <summary>
    /// Sends the same request as ResetPassword, but with caller-supplied values and no comparison
    /// of fields.
    /// </summary>
    public void ResetPasswort(string password, string token)
    {
        GSRequestData data = new GSRequestData();
        data.Add("action", "resetpassword");
        data.Add("token", token);
        data.Add("password", password);
        new AuthenticationRequest().SetScriptData(data).SetPassword(string.Empty).SetUserName(string.Empty).Send((response) =>
        {

        });
    }

    void LogInMobile()
    {
        LogIn(string.Empty, string.Empty);
    }

    /// <summary>
    /// Empty names return early with a message. On success the token, display name, new-player flag
    /// and user id are cached before the state change loads the start scene.
    /// </summary>
    public void LogIn(string username, string password)
    {
        if(username == string.Empty)
        {
            SetInfoText("Please use a valid username.");
            return;
        }

        new AuthenticationRequest()
            .SetUserName(username)
            .SetPassword(password)
            .Send((response) =>
        {
            if (response.HasErrors)
            {
                SetInfoText("False username or password.");
                SetAuthState(AuthState.LogInFailed);
            }
            else
            {
                authToken = response.AuthToken;
                displayName = response.DisplayName;
                isNewPlayer = response.NewPlayer;
                tutorialFlag = isNewPlayer.Value;
                

                // Persisted as 1 or 0 so that Start can restore tutorialFlag on the next launch.
                PlayerPrefs.SetInt("newPlayer", tutorialFlag == true ? 1 : 0);

                GSData scriptData = response.ScriptData;
                AuthenticationResponse._Player switchSummary = response.SwitchSummary;

                userId = response.UserId;

                Debug.Log("LOGGED IN AS: "+displayName);
                SetAuthState(AuthState.LoggedIn);
                // Credentials are written to PlayerPrefs only when the save-login toggle is on,
                // and they stay there until overwritten.
                if (SaveLogin)
                {
                    PlayerPrefs.SetString("Username", username);
                    PlayerPrefs.SetString("Password", password);
                }
            }
        });
    }

    /// <summary>
    /// Asks the server to run the DEL_PLAYER event; the local teardown waits until the user
    /// confirms the success alert. GS.Reset clears the session, then the login scene is loaded and
    /// the login UI is shown again.
    /// </summary>
    public void DeleteAccount()
    {
        new LogEventRequest()
            .SetEventKey("DEL_PLAYER")
            .Send((response) =>
        {
            if(response.HasErrors)
            {
                Debug.LogError("Player not deleted! "+response.Errors.JSON);
            }
            else
            {
                Debug.Log("Player deleted!");
                new Alert(AlertType.Warning).SetMessage("Player successfully deleted!").AddButton("Ok", ()=> {
                    GS.Reset();
                    SetAuthState(AuthState.LoggedOut);
                    SceneManager.LoadScene("LogInScreen");
                    GSparks.Instance.gsUI.logInStuff.gameObject.SetActive(true);
                }).Show();
            }
        });
    }

    /// <summary>
    /// Sends DEL_STORY with the file name; the result is only logged.
    /// </summary>
    public void DeleteStory(string storyName)
    {
        new LogEventRequest()
        .SetEventKey("DEL_STORY")
        .SetEventAttribute("fileName", storyName)
        .SetEventAttribute("playerName", "deinemudder")
        .Send((response) =>
        {
            if (response.HasErrors)
            {
                Debug.LogError(response.Errors.JSON);
            }
            else //file delted on Server
            {
                Debug.Log("Story deleted: " + storyName);
            }
        });
    }

    public bool GSisConnected()
    {
        return GS.Authenticated;
    }

    /// <summary>
    /// Hides the offline panel first; the coroutine shows it again if the connectivity check fails,
    /// independently of GS.Reconnect.
    /// </summary>
    public void ReconnectToSparks()
    {
        gsUI.noConnectPanel.SetActive(false);
        StartCoroutine(CheckInternetConnection());
        GS.Reconnect();
    }

    /// <summary>
    /// Requests a fixed public web page as a reachability probe. On any error it shows the offline
    /// panel, and Debug.Break pauses play mode in the Editor.
    /// </summary>
    public IEnumerator CheckInternetConnection()
    {
        WWW w = new WWW("https://www.google.com");
        yield return w;
        if(w.error != null)
        {
            gsUI.noConnectPanel.SetActive(true);
            Debug.Break();
        }
    }

    /// <summary>
    /// The new name becomes both display name and user name. A TAKEN value under USERNAME in the
    /// errors gets a specific message, while other errors only set the failed state. On success the
    /// local names are updated, the panel is closed and, if saving is on, the stored credentials
    /// are replaced.
    /// </summary>
    public void ChangePlayerDetails(string newPlayerName, string newPassword, string oldPassword)
    {
        if(newPlayerName == string.Empty)
        {
            SetInfoText("Please use a valid username.");
            return;
        }
        new ChangeUserDetailsRequest().SetDisplayName(newPlayerName).SetNewPassword(newPassword).SetOldPassword(oldPassword).SetUserName(newPlayerName).Send((response)=> {
            if(response.HasErrors)
            {
                SetAuthState(AuthState.ChangeUserInfosFailed);
                if(response.Errors.GetString("USERNAME") == "TAKEN")
                {
                    SetInfoText("User Name is taken!");
                }
            }
            else
            {
                SetAuthState(AuthState.ChangeUserInfosSuccessfull);
                DisplayName = newPlayerName;
                UserName = newPlayerName;
                gsUI.accountInfosPanel.gameObject.SetActive(false);
                SetInfoText("Username/Password changed successfully to: "+newPlayerName);
                Debug.Log("SEND NEW DATA");
                if (SaveLogin)
                {
                    PlayerPrefs.SetString("Username", newPlayerName);
                    PlayerPrefs.SetString("Password", newPassword);
                }
            }
            GSData sd = response.ScriptData;
        });
    }

    /// <summary>
    /// Passes the text of the new-name field as the recovery e-mail address.
    /// </summary>
    public void SendSecurityMail()
    {
        SendPasswordRecoveryRequest(gsUI.userNewNameField.text);
    }

    #region UI_Buttons

    public void LogInBtn()
    {
        LogIn(gsUI.userNameField.text, gsUI.userPasswordField.text);
    }

    /// <summary>
    /// Sign-up runs only after the user taps Okay on the notice, and the email is sent empty.
    /// </summary>
    public void SignUpBtn()
    {
        Alert alert = new Alert(AlertType.Warning);
        alert.SetMessage("I will never forget my password. - The password can not be restored. The contents that you will upload will be available for open access. Sign Up?").AddButton("Okay", () => {
            SignUp(string.Empty, gsUI.userNameFieldSignUp.text, gsUI.userPasswordFieldSignUp.text);
        }).Show();
    }

    public void OpenChangeAccountInfos(bool open)
    {
        gsUI.accountInfosPanel.SetActive(open);
    }

    public void OpenSignUp(bool open)
    {
        gsUI.signUpPanel.SetActive(open);
    }

    public void ToggleUI(bool enable)
    {
        gsUI.logInStuff.gameObject.SetActive(enable);
    }

    public void CloseSearchPanel()
    {
        gsUI.searchContainer.SetActive(false);
        searchMachine.ClearSearch();
    }

	/// <summary>
	/// Appends each value with a trailing '&amp;': starting from empty, adding a1 then b2 gives
	/// a1&amp;b2&amp;. The whole accumulated lists are sent under SET_PLAYER, not just the new
	/// entry.
	/// </summary>
	public void AddCloudStory(string storyId, string storyTitle)
	{
		downloadedStoriesIds += storyId + "&";
		downloadedStoriesTitles += storyTitle + "&";

		new LogEventRequest()
			.SetEventAttribute("stories", downloadedStoriesIds)
			.SetEventAttribute("storyTitles", downloadedStoriesTitles)
			.SetEventAttribute("playerName", GSparks.Instance.DisplayName)
			.SetEventKey("SET_PLAYER").Send((response) =>
			{
			});
    }

	/// <summary>
	/// Replaces both local lists wholesale and pushes them under SET_PLAYER; the response is
	/// ignored.
	/// </summary>
	public void UpdateCloudStories (string storyids, string storyTitles)
	{
		downloadedStoriesIds = storyids;
		downloadedStoriesTitles = storyTitles;

		new LogEventRequest()
			.SetEventAttribute("stories", storyids)
			.SetEventAttribute("storyTitles", storyTitles)
            .SetEventAttribute("playerName", DisplayName)
            .SetEventKey("SET_PLAYER").Send((response) =>
			{
			});
	}

	/// <summary>
	/// Removes every matching id and every matching title independently, then rebuilds both
	/// strings. Example: ids a1&amp;b2&amp; split into a1, b2 and an empty tail; dropping a1 and
	/// the empties leaves b2, which is rebuilt as b2&amp;.
	/// </summary>
	public void RemoveIdFromCloudStories(string idToRemove, string storyName)
    {
        List<string> ids = downloadedStoriesIds.Split('&').ToList<string>();
        List<string> titles = downloadedStoriesTitles.Split('&').ToList<string>();

        List<string> newFilteredList1 = (from s in ids where s != idToRemove select s).ToList<string>();
		List<string> newFilteredList = (from s in newFilteredList1 where s != string.Empty select s).ToList<string>();

        List<string> titleList1 = (from s in titles where s != storyName select s).ToList<string>();
        List<string> titleList = (from s in titleList1 where s != string.Empty select s).ToList<string>();

        string idString = string.Empty;
		for (int i = 0; i < newFilteredList.Count; i++)
		{
			idString += newFilteredList[i] + "&";
		}
		// Each kept entry is non-empty plus '&', so a rebuilt string is either empty or at least
		// two characters long; only an empty list reaches this branch.
		if (idString.Length < 2)
        {
            idString = string.Empty;
        }

        string titleString = string.Empty;
        for (int i = 0; i < titleList.Count; i++)
        {
            titleString += titleList[i] + "&";
        }
        if (titleString.Length < 2)
        {
            titleString = string.Empty;
        }
        UpdateCloudStories(idString, titleString);
    }
    #endregion
}
