using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One row of the play board's resource view (the ResourceTextView prefab): a public resource's
/// name and value.
/// </summary>
public class ResourceCounter : MonoBehaviour
{
    public Text nameText;
    public Text valueText;

    public void SetResourceName(string resourceName)
    {
        nameText.text = resourceName;
    }

    /// <summary>
    /// Shows the value rounded to two decimals, as ResourceManager stores it.
    /// </summary>
    public void SetValue(float value)
    {
        valueText.text = ((float)System.Math.Round(value, 2)).ToString();
    }
}
