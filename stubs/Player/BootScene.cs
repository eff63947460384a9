// Stand-in for the Unity player: scene 0 "Boot", the persistent objects GSparks (with its GSUi canvas and panels) and GameManager.
using GameSparks.Core;
using UnityEngine;
using UnityEngine.UI;

public static class BootScene
{
    public static void Build()
    {
        global::Build.Obj("Main Camera", null, "MainCamera").AddComponent<Camera>();

        var sparks = new GameObject("GSparks");
        var gs = sparks.AddComponent<GSparks>();
        var search = sparks.AddComponent<SearchMachine>();
        gs.searchMachine = search;
        gs.uploadManager = sparks.AddComponent<UploadManager>();
        sparks.AddComponent<TabSelect>();
        sparks.AddComponent<GameSparksUnity>().settings = new GameSparksSettings();
        gs.categories = new[] { "Adventure", "Fantasy", "Mystery", "Science fiction", "Everyday life" };
        gs.gsUI = Ui(sparks.transform, gs, search);

        var manager = new GameObject("GameManager");
        var gm = manager.AddComponent<GameManager>();
        gm.cardManager = manager.AddComponent<Card_Manager>();
        gm.resourceManager = manager.AddComponent<ResourceManager>();
        gm.am = manager.AddComponent<AudioManager>();
        gm.im = manager.AddComponent<ImageManager>();
        gs.gm = gm;

        global::Build.Defaults(sparks);
        global::Build.Defaults(manager);
    }

    static GSUi Ui(Transform parent, GSparks gs, SearchMachine search)
    {
        var canvas = global::Build.Obj("GSUi", parent);
        // Only a Canvas is added here, while a canvas made in Unity's editor also gets a
        // CanvasScaler and a GraphicRaycaster.
        canvas.AddComponent<Canvas>();
        var ui = canvas.AddComponent<GSUi>();
        var t = canvas.transform;

        var logIn = global::Build.Obj("LogInPanel", t);
        ui.logInStuff = logIn;
        global::Build.Label(logIn.transform, "Title", "Log in");
        ui.userNameField = global::Build.Field(logIn.transform, "UserName");
        ui.userPasswordField = global::Build.Field(logIn.transform, "Password");
        ui.saveLoginToggle = global::Build.Toggle(logIn.transform, "SaveLogin");
        global::Build.Label(ui.saveLoginToggle.transform, "Label", "Save login");
        global::Build.Button(logIn.transform, "LogIn", "Log in", gs.LogInBtn);
        global::Build.Button(logIn.transform, "SignUp", "Sign up", () => gs.OpenSignUp(true));
        global::Build.Button(logIn.transform, "ForgotPassword", "Forgot password", () => gs.OpenChangeAccountInfos(true));

        var signUp = global::Build.Obj("SignUpPanel", logIn.transform);
        ui.signUpPanel = signUp;
        global::Build.Label(signUp.transform, "Title", "Sign up: choose a name and a password");
        ui.userNameFieldSignUp = global::Build.Field(signUp.transform, "UserNameSignUp");
        ui.userPasswordFieldSignUp = global::Build.Field(signUp.transform, "PasswordSignUp");
        global::Build.Button(signUp.transform, "Register", "Register", gs.SignUpBtn);
        global::Build.Button(signUp.transform, "Back", "Back", () => gs.OpenSignUp(false));
        signUp.SetActive(false);

        // GSUi has one set of these fields for both the account details and the password recovery, so both live on one panel.
        var account = global::Build.Obj("AccountPanel", t);
        ui.accountInfosPanel = account;
        global::Build.Label(account.transform, "Title", "Account: a new name, a new password and your old password");
        ui.userNewNameField = global::Build.Field(account.transform, "NewName");
        ui.userNewPasswordField = global::Build.Field(account.transform, "NewPassword");
        ui.userOldPasswordField = global::Build.Field(account.transform, "OldPassword");
        global::Build.Button(account.transform, "Change", "Change", ui.ChangePlayerDetailsBtn);
        var recovery = global::Build.Obj("Recovery", account.transform);
        global::Build.Label(recovery.transform, "Hint", "Forgot your password? Your name in NewName, then Send token. The token in Token, the new password in NewPassword and again in OldPassword, then Reset password.");
        global::Build.Button(recovery.transform, "SendToken", "Send token", gs.SendSecurityMail);
        ui.securityToken = global::Build.Field(recovery.transform, "Token");
        global::Build.Button(recovery.transform, "Reset", "Reset password", gs.ResetPassword);
        global::Build.Button(account.transform, "Close", "Close", () => gs.OpenChangeAccountInfos(false));
        account.SetActive(false);

        var searchPanel = global::Build.Obj("SearchPanel", t);
        ui.searchContainer = searchPanel;
        global::Build.Label(searchPanel.transform, "Title", "Search stories");
        search.titleField = global::Build.Field(searchPanel.transform, "TitleField");
        search.authorField = global::Build.Field(searchPanel.transform, "AuthorField");
        ui.dropDownMenu = global::Build.Dropdown(searchPanel.transform, "Category", "All");
        global::Build.Button(searchPanel.transform, "Search", "Search", search.Search);
        search.resultsContainer = global::Build.Obj("Results", searchPanel.transform).transform;
        search.resultButtonPrefab = CommonPrefabs.SearchResult;
        global::Build.Button(searchPanel.transform, "Close", "Close", gs.CloseSearchPanel);
        searchPanel.SetActive(false);

        var offline = global::Build.Obj("NoConnectionPanel", t);
        ui.noConnectPanel = offline;
        global::Build.Label(offline.transform, "Message", "No connection to the server.");
        global::Build.Button(offline.transform, "Reconnect", "Reconnect", gs.ReconnectToSparks);
        offline.SetActive(false);

        ui.infoText = global::Build.Label(t, "InfoText");
        ui.loadingUI = global::Build.Image(t, "Loading").gameObject;
        return ui;
    }
}
