/*
 * Defines three small value wrappers, word, number and letter, each holding one private field with
 * an implicit conversion from string, int or char. Operator.Start only builds one word and one
 * number through those conversions.
 */
using UnityEngine;
using UnityEngine.UI;

public class Operator : MonoBehaviour {

    void Start()
    {
        word one = "Hallo";
        number abc = 100;
    }

    // Update is called once per frame
    void Update () {
	}
}


public struct word
{
    private string value;

    public word(string value)
    {
        this.value = value;
    }

    public static implicit operator word(string value)
    {
        return new word(value);
    }

    public string GetValue()
    {
        return value;
    }

    /// <summary>
    /// Appends the float's default text: "Hallo" + (number)100 yields "Hallo100".
    /// </summary>
    public static word operator +(word one, number two)
    {
        return new word(one.value + two.GetValue().ToString());
    }

    public static word operator +(word one, string two)
    {
        return new word(one.value + two);
    }

    /// <summary>
    /// Returns a new word with every occurrence removed, through the implicit string conversion;
    /// this instance is unchanged.
    /// </summary>
    public word Remove(word candidate)
    {
        return value.Replace(candidate.GetValue(), string.Empty);
    }

    /// <summary>
    /// Changes this struct in place, so a copy made earlier by assignment keeps its old text.
    /// </summary>
    public void Upper()
    {
        value = value.ToUpper();
    }

    public void Lower()
    {
        value = value.ToLower();
    }
}

public struct number
{
    private float value;

    public number(float value)
    {
        this.value = value;
    }

    public static implicit operator number(int value)
    {
        return new number(value);
    }

    public static number operator +(number one, number two)
    {
        return new number(one.value + two.value);
    }

    public static number operator -(number one, number two)
    {
        return new number(one.GetValue() - two.GetValue());
    }

    public float GetValue()
    {
        return value;
    }
}

public struct letter
{
    private char value;

    public letter(char value)
    {
        this.value = value;
    }

    public static implicit operator letter(char c)
    {
        return new letter(c);
    }

    public char GetValue()
    {
        return value;
    }
}
