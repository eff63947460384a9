/*
 * Drives the game's account screens through a simulated player that clicks, types, ticks toggles
 * and presses keys. It then checks the text dump that player.Show returns, in which each element
 * appears as its path, a bracketed kind and its quoted text. Besides the dump, the tests check the
 * active scene, PlayerPrefs, GSparks.Instance and the player's log. SignUpAs and DeleteAccount
 * bundle dialog steps that several tests repeat.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class AccountTests : GameTest
{
    /// <summary>
    /// The delete-account button's line in the dump; finding it shows that the start screen is up.
    /// </summary>
    const string OnStartScreen = "Canvas/DeleteAccount [button] \"Delete account\"";

    /// <summary>
    /// Quotes a message the way the dump prints texts, so an assert matches the whole text, e.g.
    /// Shown("Yes") gives "Yes" with its quotes, which "Yes, delete" would not match.
    /// </summary>
    static string Shown(string text)
    {
        return "\"" + text + "\"";
    }

    /// <summary>
    /// Adds the Okay click that the first test needs after the sign-up success message.
    /// </summary>
    void SignUpAs(string name, string password)
    {
        SignUp(name, password);
        player.Click("Okay");
    }

    /// <summary>
    /// Starts from the start screen: asks, confirms with Yes and closes the success message with
    /// Ok, after which the log-in panel is shown.
    /// </summary>
    void DeleteAccount()
    {
        player.Click("Delete account");
        Assert.Contains(Shown("Are you sure to delete your account?"), player.Show());
        player.Click("Yes");
        Assert.Contains(Shown("Player successfully deleted!"), player.Show());
        player.Click("Ok");
    }

    [Fact]
    public void SignUpAsksToConfirmAndRefusesATakenOrEmptyName()
    {
        // Register only asks to confirm; the first Okay signs up, and the second closes the
        // success message together with the sign-up panel.
        player.Click("Sign up");
        player.Type("UserNameSignUp", "alice");
        player.Type("PasswordSignUp", "secret");
        player.Click("Register");
        // Only the end of the confirm message is matched.
        Assert.Contains("Sign Up?\"", player.Show());
        player.Click("Okay");
        Assert.Contains(Shown("Sign Up successfull."), player.Show());
        player.Click("Okay");
        Assert.DoesNotContain("SignUpPanel", player.Show());

        // The sign-up fields still hold alice, so the next Register tries a taken name; emptying
        // the name field then gets its own refusal.
        player.Click("Sign up");
        player.Click("Register");
        player.Click("Okay");
        Assert.Contains(Shown("User exists! Please use another username."), player.Show());
        player.Click("Okay");
        player.Type("UserNameSignUp", "");
        player.Click("Register");
        player.Click("Okay");
        Assert.Contains(Shown("Please use a valid Name."), player.Show());
    }

    [Fact]
    public void LogInRefusesAWrongPasswordAndSavesTheLogInForTheNextStart()
    {
        SignUpAs("alice", "secret");
        LogIn("alice", "wrong");
        // A wrong password keeps the player in the LogInScreen scene.
        Assert.Contains(Shown("False username or password."), player.Show());
        Assert.Equal("LogInScreen", SceneManager.GetActiveScene().name);

        // SaveLogin is ticked before the good log-in; a second console started on the same
        // dataPath then finds both fields filled and the toggle on.
        player.Toggle("SaveLogin");
        LogIn("alice", "secret");
        Assert.Equal("StartScreen", SceneManager.GetActiveScene().name);
        Assert.Contains(OnStartScreen, player.Show());

        string shown = PlayerConsole.Start(dataPath).Show();
        Assert.Contains("LogInPanel/UserName [field] \"alice\"", shown);
        Assert.Contains("LogInPanel/Password [field] \"secret\"", shown);
        Assert.Contains("LogInPanel/SaveLogin [toggle] on", shown);
    }

    [Fact]
    public void ChangeDetailsRefusesATakenNameOrAWrongPasswordThenTheNewOnesLogIn()
    {
        // bob is signed up so that his name is already taken when alice later asks for it.
        SignUpAs("bob", "pw");
        player.Click("Sign up");
        player.Type("UserNameSignUp", "alice");
        player.Type("PasswordSignUp", "secret");
        player.Click("Register");
        player.Click("Okay");
        player.Click("Okay");
        player.Toggle("SaveLogin");
        LogIn("alice", "secret");

        // Changing the details needs the old password; NewName and NewPassword stay typed between
        // the attempts below.
        player.Click("Account");
        player.Type("NewName", "bob");
        player.Type("NewPassword", "new");
        player.Type("OldPassword", "secret");
        player.Click("Change");
        Assert.Contains(Shown("User Name is taken!"), player.Show());
        // A refused change keeps the name, which the story lists compare with each story's author.
        player.Type("NewName", "zed");
        // A wrong old password refuses the change to zed.
        player.Type("OldPassword", "wrong");
        player.Click("Change");
        Assert.Equal("alice", GSparks.Instance.DisplayName);
        // With the right old password, carol and new take effect, the panel closes, and the saved
        // log-in in PlayerPrefs follows the change.
        player.Type("OldPassword", "secret");
        player.Type("NewName", "carol");
        player.Click("Change");
        string shown = player.Show();
        Assert.Contains(Shown("Username/Password changed successfully to: carol"), shown);
        Assert.DoesNotContain("AccountPanel", shown);
        Assert.Equal("carol", PlayerPrefs.GetString("Username"));
        Assert.Equal("new", PlayerPrefs.GetString("Password"));

        // The log-in panel is gone, so the game's own log-in call is used; the old pair is refused
        // and the new one is confirmed through the log.
        GSparks.Instance.LogIn("alice", "secret");
        UnityHost.RunUntilIdle();
        Assert.Contains(Shown("False username or password."), player.Show());
        GSparks.Instance.LogIn("carol", "new");
        UnityHost.RunUntilIdle();
        Assert.Contains("LOGGED IN AS: carol", player.Log);
    }

    [Fact]
    public void PasswordRecoverySendsATokenThatResetsThePassword()
    {
        SignUpAs("alice", "secret");
        player.Click("Forgot password");
        // Recovery uses the NewName field for the player's name; an unknown name ends in ERROR.
        player.Type("NewName", "nobody");
        player.Click("Send token");
        Assert.Contains(Shown("ERROR"), player.Show());
        player.Click("Okay");
        player.Type("NewName", "alice");
        player.Click("Send token");
        Assert.Contains(Shown("Check your email"), player.Show());
        player.Click("Okay");
        // Reads the token from the log line written for alice; the assert fails if no such line
        // was found.
        string token = Regex.Match(player.Log, "Password recovery token for alice: (\\S+)").Groups[1].Value;
        Assert.NotEqual("", token);

        player.Type("Token", token);
        player.Type("NewPassword", "fresh");
        // With OldPassword not matching NewPassword the reset does not happen, so fresh is still
        // refused.
        player.Type("OldPassword", "typo");
        player.Click("Reset password");
        LogIn("alice", "fresh");
        Assert.Contains(Shown("False username or password."), player.Show());

        // With matching fields the reset goes through: secret no longer leaves the log-in scene,
        // and fresh reaches the start screen.
        player.Type("OldPassword", "fresh");
        player.Click("Reset password");
        player.Click("Close");
        LogIn("alice", "secret");
        Assert.Equal("LogInScreen", SceneManager.GetActiveScene().name);
        LogIn("alice", "fresh");
        Assert.Contains(OnStartScreen, player.Show());
    }

    [Fact]
    public void DeletedAccountNoLongerLogsInAndAnotherPlayerDoes()
    {
        // bob gives a second account that must keep working after alice's is deleted.
        SignUpAs("bob", "pw");
        SignUpAndLogIn("alice", "secret");
        DeleteAccount();
        Assert.Contains("LogInPanel/UserName [field]", player.Show());

        LogIn("bob", "pw");
        Assert.Contains(OnStartScreen, player.Show());
        // Deleting bob too shows that alice is still refused afterwards.
        DeleteAccount();
        LogIn("alice", "secret");
        Assert.Contains(Shown("False username or password."), player.Show());
        Assert.Equal("LogInScreen", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void ReconnectHidesTheNoConnectionPanelAndShowsItAgainWhenOffline()
    {
        // The panel is shown by hand; ReconnectToSparks hides it at once, and it is back only
        // after UnityHost has run until idle.
        GameObject panel = GSparks.Instance.gsUI.noConnectPanel;
        panel.SetActive(true);
        Assert.Contains("NoConnectionPanel/Reconnect [button]", player.Show());

        GSparks.Instance.ReconnectToSparks();
        Assert.False(panel.activeSelf);
        UnityHost.RunUntilIdle();
        Assert.Contains("NoConnectionPanel/Reconnect [button]", player.Show());
    }

    [Fact]
    public void TabSelectsTheNextFieldAndWrapsAround()
    {
        // Tab moves from UserName to Password and wraps back to UserName; on the recovery panel it
        // goes from OldPassword on to Token.
        player.Type("UserName", "alice");
        player.Key("Tab");
        Assert.Contains("LogInPanel/Password [field, selected]", player.Show());
        player.Key("Tab");
        Assert.Contains("LogInPanel/UserName [field, selected]", player.Show());

        player.Click("Forgot password");
        player.Type("OldPassword", "x");
        player.Key("Tab");
        Assert.Contains("Recovery/Token [field, selected]", player.Show());
    }
}
