/*
 * Adds a requirement type to the option row, chosen with actionDropdown. BRACKET switches to two
 * fields for a lower and an upper bound, while MATCH, MINIMUM and MAXIMUM use the single standard
 * field; bounds are read back as numbers, with 0 for text that fails to parse.
 */
using UnityEngine;
using UnityEngine.UI;

public class RequirementOptionElement : OptionElement
{
    public Requirement.RequirementType requirementType;

    public GameObject inbetweenFieldContainer;
    
    public InputField inbetweenLeft;
    public InputField inbetweenRight;

    public RequirementOptionElement() : base()
    {

    }

    public override void Initialise()
    {
        base.Initialise();

        // The dropdown index is cast to RequirementType, so option order must match the enum
        // order.
        actionDropdown.onValueChanged.AddListener((value) =>
        {
            SetRequirementType((Requirement.RequirementType)value);
        });
    }

    public void SetRequirementType(Requirement.RequirementType requirementType)
    {
        // Types outside these four leave the field containers as they are.
        switch (requirementType)
        {
            case Requirement.RequirementType.BRACKET:
                ShowInbetweenFields();
                break;
            case Requirement.RequirementType.MATCH:
            case Requirement.RequirementType.MINIMUM:
            case Requirement.RequirementType.MAXIMUM:
                ShowStandartField();
                break;
        }
        // Assigning the dropdown can raise its change event, which calls this method again with
        // the same type; the result is unchanged.
        actionDropdown.value = (int)requirementType;
        this.requirementType = requirementType;

    }

    public Requirement.RequirementType GetRequirementType()
    {
        return requirementType;
    }

    private void ShowStandartField()
    {
        inbetweenFieldContainer.SetActive(false);
        standartFieldContainer.SetActive(true);
    }

    private void ShowInbetweenFields()
    {
        inbetweenFieldContainer.SetActive(true);
        standartFieldContainer.SetActive(false);
    }

    public void SetMax(float value)
    {
        inbetweenRight.text = value.ToString();
    }

    public void SetMin(float value)
    {
        inbetweenLeft.text = value.ToString();
    }

    public float Min()
    {
        // Text that fails to parse gives 0, so an empty left field reads as a minimum of 0.
        float.TryParse(inbetweenLeft.text, out float value);
        return value;
    }

    public float Max()
    {
        float.TryParse(inbetweenRight.text, out float value);
        return value;
    }

}
