using System;
using System.Collections.Generic;

/// <summary>
/// Serializable so SaveManager can write it with BinaryFormatter.
/// </summary>
[Serializable]
public class SaveGames
{
    /// <summary>
    /// Holds the list of names for the saved games.
    /// </summary>
    public List<string> saveGames;
    public SaveGames()
    {
        saveGames = new List<string>();
    }
}
