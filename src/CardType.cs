/// <summary>
/// Kind of a card. Story files and the card view's type dropdown store the int value, so the order
/// is part of the file format.
/// </summary>
public enum CardType
{
    Start,
    Key,
    End,
    Normal,
    Series,
    Default
}
