/*
 * One editable row that targets either a resource or a flag. typeDropdown switches between them,
 * which shows the matching container and refills valueName with names from the editor settings.
 * Initialise must be called to wire the dropdowns, and subclasses extend it for actionDropdown.
 * Values are read back from the controls: the chosen name, a parsed number for resources, and
 * isPublic for flags.
 */
using UnityEngine;
using UnityEngine.UI;

public class OptionElement : MonoBehaviour
{
    public enum SourceType
    {
        Resource,
        Flag
    }

    /// <summary>
    /// Starts as Resource, the enum default; SetSourceType(Resource) still fills the empty dropdown
    /// of a fresh element.
    /// </summary>
    SourceType type;

    public bool isDeleted = false;
    /// <summary>
    /// Mirrors flagIsPublicDropdown: option 0 means public, any other option private.
    /// </summary>
    public bool isPublic = true;
    public GameObject resourceContainer;
    public GameObject flagContainer;
    public Dropdown typeDropdown;
    public Dropdown valueName;
    public Button deleteButton;
    public Dropdown actionDropdown;
    public GameObject standartFieldContainer;
    public InputField resourceValueField;
    public Dropdown flagIsPublicDropdown;

    public virtual void Initialise()
    {
        // The dropdown index is cast to SourceType, so option 0 is Resource and 1 is Flag.
        typeDropdown.onValueChanged.AddListener((value) =>
        {
            SetSourceType((SourceType)value);
        });

        flagIsPublicDropdown.onValueChanged.AddListener((value) =>
        {
            if (value == 0)
            {
                isPublic = true;
            }
            else
            {
                isPublic = false;
            }
        });
    }

    public void SetDeleteButtonListener(System.Action callback)
    {
        deleteButton.onClick.AddListener(() =>
        {
            // Each call adds one more listener; earlier callbacks stay.
            callback.Invoke();
        });
    }

    public void SetFlagPublic(bool enable)
    {
        if (enable)
        {
            flagIsPublicDropdown.value = 0;
        }
        else
        {
            flagIsPublicDropdown.value = 1;
        }

        // Set directly as well, so isPublic holds even when the dropdown already showed this
        // option and reports no change.
        isPublic = enable;
    }

    public void UpdateResources()
    {
        // Clearing the options resets the list, and the selection goes back to the first name, so
        // the selected name must be set again after switching type.
        valueName.options.Clear();
        valueName.AddOptions(EditorHandler.Instance.settings.GetResources());
        valueName.value = 0;
    }

    public void UpdateFlags()
    {
        valueName.options.Clear();
        valueName.AddOptions(EditorHandler.Instance.settings.GetFlags());
        valueName.value = 0;
    }

    public string GetName()
    {
        // Without options there is nothing to select, so an empty name is returned.
        if (valueName.options.Count > 0)
        {
            return valueName.options[valueName.value].text;
        }
        else
        {
            return string.Empty;
        }
    }

    public void SetName(string name)
    {
        // FindIndex gives -1 when no option has this text.
        valueName.value = valueName.options.FindIndex(f => f.text == name);
    }

    public float GetResourceValue()
    {
        // A failed parse leaves 0: "2.5" gives 2.5, while an empty or non-numeric field gives 0;
        // parsing and SetResourceValue's ToString both follow the current culture.
        float.TryParse(resourceValueField.text, out float value);
        return value;
    }

    public void SetResourceValue(float value)
    {
        resourceValueField.text = value.ToString();
    }

    public void SetSourceType(SourceType type)
    {
        // Switching to the current type does nothing once the list is filled, so the list is not
        // rebuilt and the selection stays.
        if (GetSourceType() == type && valueName.options.Count > 0)
        {
            return;
        }

        switch (type)
        {
            case SourceType.Resource:
                resourceContainer.SetActive(true);
                flagContainer.SetActive(false);
                UpdateResources();
                break;
            case SourceType.Flag:
                resourceContainer.SetActive(false);
                flagContainer.SetActive(true);
                UpdateFlags();
                break;
        }

        // Stored after the switch so the check above compares against the previous type.
        this.type = type;
    }

    public SourceType GetSourceType()
    {
        return type;
    }

    public bool isResource()
    {
        if (GetSourceType() == SourceType.Resource)
        {
            return true;
        }

        return false;
    }

    public bool isFlag()
    {
        if (GetSourceType() == SourceType.Flag)
        {
            return true;
        }

        return false;
    }
}
