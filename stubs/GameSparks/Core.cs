// Stand-in for the GameSparks SDK: GSData, GSRequestData, GSObject, GS, GameSparksSettings and the platform helpers (GameSparks.Core).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace GameSparks.Core
{
    // A JSON-like object: keys to string, bool, GSData or a list of them, in insertion order.
    public class GSData
    {
        internal readonly Dictionary<string, object> values = new Dictionary<string, object>();

        internal GSData Put(string key, object value)
        {
            values[key] = value;
            return this;
        }

        internal object Get(string key)
        {
            object value;
            return key != null && values.TryGetValue(key, out value) ? value : null;
        }

        public string GetString(string key)
        {
            return Get(key) as string;
        }

        public bool? GetBoolean(string key)
        {
            return Get(key) as bool?;
        }

        public GSData GetGSData(string key)
        {
            return Get(key) as GSData;
        }

        public string JSON
        {
            get
            {
                using (MemoryStream stream = new MemoryStream())
                {
                    using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
                        Write(writer, this);
                    return Encoding.UTF8.GetString(stream.ToArray());
                }
            }
        }

        static void Write(Utf8JsonWriter writer, object value)
        {
            switch (value)
            {
                case null: writer.WriteNullValue(); break;
                case string s: writer.WriteStringValue(s); break;
                case bool b: writer.WriteBooleanValue(b); break;
                case GSData data:
                    writer.WriteStartObject();
                    foreach (KeyValuePair<string, object> pair in data.values)
                    {
                        writer.WritePropertyName(pair.Key);
                        Write(writer, pair.Value);
                    }
                    writer.WriteEndObject();
                    break;
                case IList list:
                    writer.WriteStartArray();
                    foreach (object item in list)
                        Write(writer, item);
                    writer.WriteEndArray();
                    break;
                // Any other kind of value is written as its ToString text in quotes, whereas the
                // SDK's GSData writes numbers as JSON numbers.
                default: writer.WriteStringValue(value.ToString()); break;
            }
        }
    }

    public class GSRequestData : GSData
    {
        public GSRequestData Add(string key, string value)
        {
            return AddString(key, value);
        }

        public GSRequestData AddString(string key, string value)
        {
            Put(key, value);
            return this;
        }

        public GSRequestData AddObject(string key, GSData value)
        {
            Put(key, value);
            return this;
        }
    }

    // What the cloud answers; "@class" names its type.
    public class GSObject : GSData
    {
        public GSObject(string type)
        {
            Put("@class", type);
        }
    }

    public static class GS
    {
        public static bool Authenticated { get { return GSCloud.LoggedIn; } }

        public static void Reset()
        {
            GSCloud.LogOut();
        }

        // The in-process cloud never drops, so there is nothing to reconnect.
        public static void Reconnect()
        {
        }
    }

    public static class GameSparksUtil
    {
        public static string MakeHmac(string stringToHmac, string secret)
        {
            return Convert.ToBase64String(HMACSHA256.HashData(Encoding.UTF8.GetBytes(secret), Encoding.UTF8.GetBytes(stringToHmac)));
        }
    }

    public interface IGameSparksTimer
    {
    }

    public class GameSparksTimer : IGameSparksTimer
    {
    }

    public interface IGameSparksWebSocket
    {
        Action<string> MessageReceived { get; }
    }

    // Keeps the message callback; no connection is ever opened.
    public class GameSparksWebSocket : IGameSparksWebSocket
    {
        public Action<string> MessageReceived { get; private set; }

        /// <summary>
        /// url is unused and closed, opened and error are dropped, so none of those callbacks ever
        /// runs. The SDK's socket reports its connection's opening, closing and errors through
        /// them.
        /// </summary>
        public void Initialize(string url, Action<string> messageReceived, Action closed, Action opened, Action<string> error)
        {
            MessageReceived = messageReceived;
        }
    }
}

// GameSparksUnity names it without a using, so it stands outside the namespaces.
public class GameSparksSettings
{
    public static bool PreviewBuild;
}
