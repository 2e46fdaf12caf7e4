// The game's own JSON-serializable base (of Prefs): public fields to JSON and back, keeping each value's type.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using LitJson;

namespace Engine.Common
{
    /// <summary>
    /// A plain value is written as [type name, invariant text] so that it reads back as the same
    /// type; dictionaries with string keys become JSON objects.
    /// </summary>
    public class SerializableObject
    {
        /// <summary>
        /// Only public instance fields are written; properties and non-public fields are not kept.
        /// </summary>
        public string ToJson()
        {
            var writer = new JsonWriter();
            writer.WriteObjectStart();
            foreach (var field in GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                writer.WritePropertyName(field.Name);
                Write(writer, field.GetValue(this));
            }
            writer.WriteObjectEnd();
            return writer.ToString();
        }

        public void BuildFromJson(string json)
        {
            var data = JsonMapper.ToObject(json);
            foreach (var field in GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                // A field missing from the JSON keeps its current value.
                if (data.IsObject && data.ContainsKey(field.Name))
                {
                    var value = Read(data[field.Name]);
                    // Read values are converted to the field's type; dictionaries and nulls are
                    // set as read, so a dictionary field must accept Dictionary<string, object>.
                    field.SetValue(this, value is Dictionary<string, object> || null == value ? value : Convert.ChangeType(value, field.FieldType, CultureInfo.InvariantCulture));
                }
            }
        }

        private static void Write(JsonWriter writer, object value)
        {
            var dict = value as IDictionary;
            if (null == value)
            {
                writer.Write((string)null);
            }
            else if (null != dict)
            {
                writer.WriteObjectStart();
                foreach (DictionaryEntry entry in dict)
                {
                    // Keys are written as text, so a dictionary reads back with string keys
                    // whatever its key type was.
                    writer.WritePropertyName(entry.Key.ToString());
                    Write(writer, entry.Value);
                }
                writer.WriteObjectEnd();
            }
            else
            {
                writer.WriteArrayStart();
                // For example an int 5 becomes ["System.Int32","5"], and a float 1.5 becomes
                // ["System.Single","1.5"] in any culture.
                writer.Write(value.GetType().FullName);
                writer.Write(Convert.ToString(value, CultureInfo.InvariantCulture));
                writer.WriteArrayEnd();
            }
        }

        private static object Read(JsonData data)
        {
            if (null == data)
            {
                return null;
            }
            if (data.IsObject)
            {
                var dict = new Dictionary<string, object>();
                foreach (var key in data.Keys)
                {
                    dict[key] = Read(data[key]);
                }
                return dict;
            }
            // Only a two-element array is taken as a [type name, text] pair.
            if (data.IsArray && 2 == data.Count)
            {
                return Convert.ChangeType((string)data[1], Type.GetType((string)data[0]), CultureInfo.InvariantCulture);
            }
            // Any other value comes back as text.
            return data.IsString ? (object)(string)data : data.ToString();
        }
    }
}
