// Stand-in for UnityEngine.JsonUtility: real JSON with Unity's serializer rules (serialized fields only, enums as numbers, no dictionaries).
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using UnityEngine.Serialization;

namespace UnityEngine
{
	public static class JsonUtility
	{
		public static string ToJson(object obj) => ToJson(obj, false);
		public static string ToJson(object obj, bool prettyPrint)
		{
			if (obj == null) return "";
			using var ms = new MemoryStream();
			using (var w = new Utf8JsonWriter(ms, new JsonWriterOptions { Indented = prettyPrint, IndentSize = 4, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping, SkipValidation = true }))
				WriteObject(w, obj, 0);
			return Encoding.UTF8.GetString(ms.ToArray());
		}

		static void WriteObject(Utf8JsonWriter w, object obj, int depth)
		{
			(obj as ISerializationCallbackReceiver)?.OnBeforeSerialize();
			w.WriteStartObject();
			if (depth <= 10)
				foreach (var f in SerializeRules.Fields(obj.GetType())) { w.WritePropertyName(f.Name); WriteValue(w, f.FieldType, f.GetValue(obj), depth); }
			w.WriteEndObject();
		}

		static void WriteValue(Utf8JsonWriter w, Type t, object v, int depth)
		{
			if (t.IsEnum) { w.WriteNumberValue(Convert.ToInt64(v)); return; }
			switch (Type.GetTypeCode(t))
			{
				case TypeCode.Boolean: w.WriteBooleanValue((bool)v); return;
				case TypeCode.Single: w.WriteNumberValue(float.IsFinite((float)v) ? (float)v : 0f); return;
				case TypeCode.Double: w.WriteNumberValue(double.IsFinite((double)v) ? (double)v : 0d); return;
				case TypeCode.Char: w.WriteNumberValue((char)v); return;
				case TypeCode.String: w.WriteStringValue((string)v ?? ""); return;
				case TypeCode.UInt64: w.WriteNumberValue((ulong)v); return;
				case TypeCode.SByte: case TypeCode.Byte: case TypeCode.Int16: case TypeCode.UInt16: case TypeCode.Int32: case TypeCode.UInt32: case TypeCode.Int64:
					w.WriteNumberValue(Convert.ToInt64(v)); return;
			}
			if (typeof(Object).IsAssignableFrom(t)) { w.WriteStartObject(); w.WriteNumber("instanceID", v is Object o && o != null ? o.GetInstanceID() : 0); w.WriteEndObject(); return; }
			var e = SerializeRules.ListElement(t);
			if (e != null)
			{
				w.WriteStartArray();
				if (v is IList l) foreach (var x in l) WriteValue(w, e, x, depth + 1);
				w.WriteEndArray();
				return;
			}
			WriteObject(w, v ?? New(t), depth + 1);
		}

		public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
		public static object FromJson(string json, Type type)
		{
			if (string.IsNullOrWhiteSpace(json)) return type.IsValueType ? Activator.CreateInstance(type) : null;
			if (typeof(Object).IsAssignableFrom(type)) throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
			var obj = New(type);
			return Overwrite(Parse(json), obj);
		}
		public static void FromJsonOverwrite(string json, object objectToOverwrite)
		{
			if (objectToOverwrite == null) throw new ArgumentNullException(nameof(objectToOverwrite));
			if (!string.IsNullOrWhiteSpace(json)) Overwrite(Parse(json), objectToOverwrite);
		}

		static JsonElement Parse(string json)
		{
			try { using var d = JsonDocument.Parse(json, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip }); return d.RootElement.Clone(); }
			catch (JsonException e) { throw new ArgumentException("JSON parse error: " + e.Message, e); }
		}

		static object Overwrite(JsonElement el, object obj)
		{
			if (el.ValueKind != JsonValueKind.Object) return obj;
			foreach (var f in SerializeRules.Fields(obj.GetType()))
			{
				if (!el.TryGetProperty(f.Name, out var v))
				{
					var found = false;
					foreach (var a in f.GetCustomAttributes<FormerlySerializedAsAttribute>()) if (el.TryGetProperty(a.oldName, out v)) { found = true; break; }
					if (!found) continue;
				}
				if (typeof(Object).IsAssignableFrom(f.FieldType)) continue;
				try { f.SetValue(obj, Read(v, f.FieldType, f.GetValue(obj))); } catch (Exception ex) when (ex is FormatException || ex is InvalidCastException || ex is OverflowException) { }
			}
			(obj as ISerializationCallbackReceiver)?.OnAfterDeserialize();
			return obj;
		}

		// Unity builds objects without calling a constructor where a type has no parameterless one.
		static object New(Type t) => t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null ? Activator.CreateInstance(t, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);

		static object Read(JsonElement v, Type t, object current)
		{
			if (typeof(Object).IsAssignableFrom(t)) return current;
			if (t.IsEnum) return v.ValueKind == JsonValueKind.String ? Enum.Parse(t, v.GetString(), true) : Enum.ToObject(t, v.GetInt64());
			var code = Type.GetTypeCode(t);
			if (code == TypeCode.String) return v.ValueKind == JsonValueKind.String ? v.GetString() : v.ValueKind == JsonValueKind.Null ? current : v.GetRawText();
			if (code == TypeCode.Boolean) return v.ValueKind == JsonValueKind.True || v.ValueKind == JsonValueKind.Number && v.GetDouble() != 0;
			if (code != TypeCode.Object)
			{
				var s = v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
				if (code == TypeCode.Char) return (char)ushort.Parse(s, CultureInfo.InvariantCulture);
				if (code == TypeCode.Single || code == TypeCode.Double) return Convert.ChangeType(double.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture), t, CultureInfo.InvariantCulture);
				return Convert.ChangeType(decimal.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture), t, CultureInfo.InvariantCulture);
			}
			var e = SerializeRules.ListElement(t);
			if (e != null)
			{
				if (v.ValueKind != JsonValueKind.Array) return SerializeRules.NewList(t, 0);
				var list = SerializeRules.NewList(t, v.GetArrayLength()); var i = 0;
				foreach (var x in v.EnumerateArray()) { var item = Read(x, e, e.IsValueType ? Activator.CreateInstance(e) : null); if (t.IsArray) list[i++] = item; else list.Add(item); }
				return list;
			}
			if (v.ValueKind != JsonValueKind.Object) return current;
			return Overwrite(v, current ?? New(t));
		}
	}
}
