/*
 * Adds an operator choice to the option row: the actionDropdown index is cast to OperatorType and
 * only stored, with no change to the shown fields.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResolutionOptionElement : OptionElement
{
    /// <summary>
    /// Holds the enum's default value until the dropdown or SetOperatorType sets it.
    /// </summary>
    OperatorType operatorType;

    public ResolutionOptionElement() : base()
    {

    }

    public override void Initialise()
    {
        base.Initialise();

        actionDropdown.onValueChanged.AddListener((value) =>
        {
            SetOperatorType((OperatorType)value);
        });
    }

    public void SetOperatorType(OperatorType operatorType)
    {
        this.operatorType = operatorType;
    }

    public OperatorType GetOperator()
    {
        return operatorType;
    }
}
