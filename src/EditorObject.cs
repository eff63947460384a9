/*
 * Base for editor views that can describe themselves as an ObjectData: a type plus a string-keyed
 * value bag.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EditorObject : MonoBehaviour
{
    public int id;

    public virtual ObjectData GetObjectData(bool removed)
    {
        return null;
    }
}

public class ObjectData
{
    Action<Dictionary<string, object>> onRebuild;
    Type type;
    public GameObject gameObject;
    public Dictionary<string, object> values = new Dictionary<string, object>();

    public ObjectData(Type type)
    {
        this.type = type;
    }

    /// <summary>
    /// Returns this for chaining; Dictionary.Add throws on a duplicate key.
    /// </summary>
    public ObjectData Add(string key, object value)
    {
        values.Add(key, value);
        return this;
    }

    public object GetValue(string key)
    {
        return values[key];
    }
}
