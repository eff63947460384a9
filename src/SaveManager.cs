using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

/// <summary>
/// Writes and reads save files with BinaryFormatter.
/// </summary>
public class SaveManager
{
	public SaveManager()
	{
        
	}

    /// <summary>
    /// Converts an object into a binary file and overrides it if already exists.
    /// </summary>
    /// <param name="yourClass">An object given to the method.</param>
    /// <param name="path">The path to convert the binary file to.</param>
	public void ToBinary(object yourClass, string path)
	{
		var bf = new BinaryFormatter();
        // FileMode.Create truncates an existing file. The stream is closed even if Serialize
        // throws.
        using (var file = new FileStream(path, FileMode.Create))
        {
            bf.Serialize(file, yourClass);
        }
	}

    public T FromBinary<T>(string path)
    {
        if(File.Exists(path))
        {
            var bf = new BinaryFormatter();
            // Restricts which types may be created while reading a save file.
            bf.Binder = new SaveGameBinder();
            using (var file = new FileStream(path, FileMode.Open))
            {
                return (T) System.Convert.ChangeType(bf.Deserialize(file), typeof(T));
            }
        }
        // A missing file gives default(T), which is null for class types.
        return default(T);
    }

    public SaveGames GetSaveGames(string filePath)
    {
        if (File.Exists(filePath))
        {
            return FromBinary<SaveGames>(filePath);
        }
        else
        {
            SaveGames savegames = new SaveGames();
            ToBinary(savegames, filePath);
            return savegames;
        }
    }

    /// <summary>
    /// Only lets the game's own types, simple values and generic collections be read from a save file.
    /// </summary>
    private sealed class SaveGameBinder : SerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            Type type = Type.GetType(typeName + ", " + assemblyName);
            if (type == null || !IsAllowed(type))
                throw new SerializationException("Type not allowed in save file: " + typeName);
            return type;
        }

        private static bool IsAllowed(Type type)
        {
            // Arrays and generic arguments are checked recursively, so a collection of a
            // disallowed type is rejected.
            if (type.IsArray)
                return IsAllowed(type.GetElementType());
            if (type.IsGenericType)
            {
                foreach (Type argument in type.GetGenericArguments())
                {
                    if (!IsAllowed(argument))
                        return false;
                }
                type = type.GetGenericTypeDefinition();
            }
            if (type.Assembly == typeof(SaveManager).Assembly)
                return true;
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime))
                return true;
            // Only System.Collections.Generic types from the core library pass, after their
            // arguments have passed.
            return type.Assembly == typeof(object).Assembly && type.Namespace == "System.Collections.Generic";
        }
    }

    /// <summary>
    /// Automatically Saves after an interval. Register the save action with OnSave() and call Save() regularly, e.g. in Update().
    /// </summary>
    public class AutoSave
    {
        private System.Action onSave;

        private int interval;
        private long elapsedTime;
        private System.DateTime lastSavedTime;

        public AutoSave(int interval = 5)
        {
            this.interval = interval;
        }

        public AutoSave OnSave(System.Action onSave)
        {
            // Handlers accumulate; registering the same action twice runs it twice.
            this.onSave += onSave;
            return this;
        }

        public void SetInterval(int interval)
        {
            this.interval = interval;
        }

        public void Save()
        {
            // lastSavedTime starts at its default, so the first Save call always fires.
            elapsedTime = System.DateTime.Now.Ticks - lastSavedTime.Ticks;
            // interval is in minutes, and the wait must strictly exceed it.
            if (new System.TimeSpan(this.elapsedTime).TotalMinutes > interval)
            {
                lastSavedTime = System.DateTime.Now;
                if (onSave != null)
                    onSave();
            }
        }
    }
}
