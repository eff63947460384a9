/// <summary>
/// Orders of the story list (StorySelection.SortSaveGames).
/// </summary>
public enum SaveSort
{
    Author,
    Date,
    Editable,
    Played,
    Title
}
