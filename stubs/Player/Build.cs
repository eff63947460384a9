// Stand-in for the Unity player: what Unity's editor does when a scene or prefab is laid out (UI objects with their usual children).
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class Build
{
    public static GameObject Obj(string name, Transform parent = null, string tag = null)
    {
        var go = new GameObject(name);
        go.AddComponent<RectTransform>();
        if (parent != null)
            go.transform.SetParent(parent, false);
        if (tag != null)
            go.tag = tag;
        return go;
    }

    public static Text Label(Transform parent, string name, string text = "")
    {
        var t = Obj(name, parent).AddComponent<Text>();
        t.text = text;
        return t;
    }

    public static Image Image(Transform parent, string name)
    {
        return Obj(name, parent).AddComponent<Image>();
    }

    public static Button Button(Transform parent, string name, string label = null, UnityAction onClick = null)
    {
        var go = Obj(name, parent);
        go.AddComponent<Image>();
        var b = go.AddComponent<Button>();
        if (label != null)
            Label(go.transform, "Text", label);
        if (onClick != null)
            b.onClick.AddListener(onClick);
        return b;
    }

    public static InputField Field(Transform parent, string name, string text = "")
    {
        var go = Obj(name, parent);
        go.AddComponent<Image>();
        var f = go.AddComponent<InputField>();
        f.textComponent = Label(go.transform, "Text");
        // The Placeholder label is not set as the field's placeholder, unlike Unity's default
        // input field, which links it.
        Label(go.transform, "Placeholder", name);
        f.text = text;
        return f;
    }

    public static Toggle Toggle(Transform parent, string name, bool isOn = false)
    {
        // No Background or Checkmark child and no graphic are made here, unlike Unity's default
        // toggle.
        var t = Obj(name, parent).AddComponent<Toggle>();
        t.isOn = isOn;
        return t;
    }

    public static Dropdown Dropdown(Transform parent, string name, params string[] options)
    {
        var go = Obj(name, parent);
        go.AddComponent<Image>();
        var d = go.AddComponent<Dropdown>();
        d.captionText = Label(go.transform, "Label");
        foreach (var o in options)
            d.options.Add(new Dropdown.OptionData() { text = o });
        d.captionText.text = options.Length > 0 ? options[0] : "";
        return d;
    }

    public static Slider Slider(Transform parent, string name, float min, float max, float value)
    {
        var s = Obj(name, parent).AddComponent<Slider>();
        s.minValue = min;
        s.maxValue = max;
        s.value = value;
        return s;
    }

    // What Unity's serializer gives a scene's or prefab's scripts: serialized strings, lists and arrays left null become empty.
    public static void Defaults(GameObject root)
    {
        foreach (var b in root.GetComponentsInChildren<MonoBehaviour>(true))
            for (var t = b.GetType(); t.Assembly != typeof(MonoBehaviour).Assembly; t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized || f.GetValue(b) != null || !(f.IsPublic || f.IsDefined(typeof(SerializeField), true)))
                        continue;
                    // Unlike Unity's serializer, a field of a [Serializable] class is left null
                    // here, and a list or array gets an empty instance whatever its element type.
                    var ft = f.FieldType;
                    if (ft == typeof(string))
                        f.SetValue(b, "");
                    else if (ft.IsArray)
                        f.SetValue(b, Array.CreateInstance(ft.GetElementType(), 0));
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(System.Collections.Generic.List<>))
                        f.SetValue(b, Activator.CreateInstance(ft));
                }
    }
}
