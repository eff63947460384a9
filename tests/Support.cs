using System;
using System.IO;

// Each test starts the player afresh: a new engine, a new cloud and a new temporary data folder.
public abstract class GameTest : IDisposable
{
    protected readonly string dataPath;
    protected PlayerConsole player;

    protected GameTest()
    {
        dataPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        player = PlayerConsole.Start(dataPath);
    }

    // Signs up through the log-in panel's sign-up form; answers what the last step printed.
    protected string SignUp(string name, string password)
    {
        player.Click("Sign up");
        player.Type("UserNameSignUp", name);
        player.Type("PasswordSignUp", password);
        player.Click("Register");
        return player.Click("Okay");
    }

    protected string LogIn(string name, string password)
    {
        player.Type("UserName", name);
        player.Type("Password", password);
        return player.Click("Log in");
    }

    // A new player who reaches the start screen.
    protected void SignUpAndLogIn(string name = "alice", string password = "secret")
    {
        SignUp(name, password);
        player.Click("Okay");
        LogIn(name, password);
    }

    // In the editor's story list: finds a cloud story by its title and adds it to my cloud list.
    protected void AddFromSearch(string title)
    {
        player.Click("Search");
        player.Type("TitleField", title);
        player.Click("SearchPanel/Search");
        player.Click("Results/SearchResult(Clone)");
        player.Click("SearchPanel/Close");
    }

    public virtual void Dispose()
    {
        try { Directory.Delete(dataPath, true); } catch (IOException) { }
    }
}
