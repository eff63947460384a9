using UnityEngine;

public class EditorTabContent : MonoBehaviour {

    public Animator anim;

    /// <summary>
    /// Gets the underlying property by string type. This property could be undefined
    /// </summary>
    public T FindProperty<T>(string name) {
        // Only public instance fields are found; an unknown name gives null for a reference type.
        // Convert.ChangeType needs an IConvertible value.
        object value = this.GetType().GetField(name)?.GetValue(this);
        return (T)System.Convert.ChangeType(value, typeof(T));
    }

    public void SetActive (bool enable) {
        gameObject.SetActive(enable);
    }
}
