/// <summary>
/// How a resource change is applied. Story files and the operator dropdown store the int value, so
/// the order is part of the file format.
/// </summary>
public enum OperatorType
{
    Plus,
    Minus,
    Multiply,
    Divide,
    Set
}
