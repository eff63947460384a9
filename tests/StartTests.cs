/*
 * Checks that a new player starts on the log-in screen, is refused with an empty name, and reaches
 * the editor after signing up.
 */
using UnityEngine.SceneManagement;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void StartShowsTheLogInPanelAndRefusesAnEmptyName()
    {
        Assert.Equal("LogInScreen", SceneManager.GetActiveScene().name);
        Assert.Contains("LogInPanel/UserName [field]", player.Show());
        // Nothing has been typed into UserName yet, so this log-in uses an empty name.
        player.Click("Log in");
        Assert.Contains("\"Please use a valid username.\"", player.Show());
        SignUpAndLogIn();
        Assert.Contains("[button] \"Editor\"", player.Show());
    }
}
