/*
 * Defines the numeric resources, conditions on them and named flags that cards read and change.
 * Resource keeps its value within optional bounds through Value, and its operatorType tells how a
 * change is applied. Requirement compares a value against its own Value by one of four rules, and
 * Flag is a named marker that starts lowered.
 */
using UnityEngine;

/// <summary>
/// A Resource used as a condition: Value is the target, or the lower bound for MINIMUM; BRACKET holds
/// between MinValue and MaxValue.
/// </summary>
[System.Serializable]
public class Requirement : Resource
{
    public enum RequirementType { MATCH, MINIMUM, MAXIMUM, BRACKET }
    public RequirementType type;

    float bracketTopValue;
    public float matchValue;

    public Requirement(RequirementType rType, string rName, float rValue, float rBracketTop = 0) : base(rName, rValue)
    {
        type = rType;

        if (type == RequirementType.BRACKET)
        {
            bracketTopValue = rBracketTop;
        }
    }

    public bool Fulfilled(Resource r)
    {
        switch (type)
        {
            case RequirementType.MATCH:
                // MATCH uses exact float equality, so 2.9999 does not match 3.
                return r.Value == Value;
            case RequirementType.MINIMUM:
                return r.Value >= Value;
            case RequirementType.MAXIMUM:
                return r.Value <= Value;
            case RequirementType.BRACKET:
                return r.Value >= MinValue && r.Value <= MaxValue;
            default:
                return false;
        }
    }

    /// <summary>
    /// Same rules as the overload above, applied to a plain number instead of a resource's Value.
    /// </summary>
    public bool Fulfilled(float value)
    {
        switch (type)
        {
            case RequirementType.MATCH:
                return value == Value;
            case RequirementType.MINIMUM:
                return value >= Value;
            case RequirementType.MAXIMUM:
                return value <= Value;
            case RequirementType.BRACKET:
                return value >= MinValue && value <= MaxValue;
            default:
                return false;
        }
    }
}

[System.Serializable]
public class Resource
{
    public float value;
    float maxValue, minValue;
    public bool hasMax, hasMin;
    public OperatorType operatorType;
    public string name;
    public bool isPublic;
    public EndCard CardOnMax;
    public EndCard CardOnMin;

    public Resource(string nName, float nValue)
    {
        name = nName;
        // hasMax and hasMin are still false here, so the starting value is stored without
        // clamping.
        Value = nValue;
    }

    public Resource(string nName, float nValue, OperatorType operatorType)
    {
        name = nName;        
        Value = nValue;
        this.operatorType = operatorType;
    }

    public float Value
    {
        get
        {
            return value;
        }

        // Clamps to the enabled bounds: with MaxValue 10, setting 12 stores 10; if min exceeds
        // max, the min check runs last and wins.
        set
        {
            this.value = value;

            if (hasMax)
            {
                if (this.value >= MaxValue)
                {
                    this.value = MaxValue;
                }
            }

            if (hasMin)
            {
                if (this.value <= MinValue)
                {
                    this.value = MinValue;
                }
            }
        }
    }

    /// <summary>
    /// Setting a bound enables it but leaves the current value as is until the next Value
    /// assignment.
    /// </summary>
    public float MaxValue { get => maxValue; set { maxValue = value; hasMax = true; } }
    public float MinValue { get => minValue; set { minValue = value; hasMin = true; } }
}

[System.Serializable]
public class Flag
{
    public string name;
    public bool raised;
    public bool isPublic;

    public Flag(string name, bool isPublic)
    {
        this.name = name;
        raised = false;
        this.isPublic = isPublic;
    }
}
