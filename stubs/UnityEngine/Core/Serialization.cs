// Stand-in for Unity's serializer rules (which fields are serialized), shared by Instantiate, placeholders and JsonUtility.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class SerializeRules
	{
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<Type, FieldInfo[]> cache = new Dictionary<Type, FieldInfo[]>();

		internal static bool IsEngineBase(Type t) => t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(Transform) || t == typeof(GameObject) || t == typeof(ScriptableObject) || t == typeof(object) || t == typeof(ValueType);

		internal static FieldInfo[] Fields(Type type)
		{
			lock (cache)
			{
				if (cache.TryGetValue(type, out var f)) return f;
				var l = new List<FieldInfo>();
				for (var t = type; t != null && !IsEngineBase(t); t = t.BaseType)
				{
					var level = new List<FieldInfo>();
					foreach (var fi in t.GetFields(Flags))
						if (!fi.IsInitOnly && !fi.IsLiteral && !fi.IsDefined(typeof(NonSerializedAttribute), false) && (fi.IsPublic || fi.IsDefined(typeof(SerializeField), true)) && IsSerializable(fi.FieldType)) level.Add(fi);
					l.InsertRange(0, level);
				}
				return cache[type] = l.ToArray();
			}
		}

		internal static Type ListElement(Type t) => t.IsArray && t.GetArrayRank() == 1 ? t.GetElementType() : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;

		internal static bool IsSerializable(Type t, bool element = false)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			var e = ListElement(t);
			if (e != null) return !element && IsSerializable(e, true);
			if (t.IsAbstract || t.IsInterface || typeof(Delegate).IsAssignableFrom(t) || t.IsPointer || t == typeof(decimal) || t.IsGenericTypeDefinition) return false;
			return t.IsDefined(typeof(SerializableAttribute), false) && (t.Namespace == null || !t.Namespace.StartsWith("System"));
		}

		internal static IList NewList(Type t, int n) => t.IsArray ? Array.CreateInstance(t.GetElementType(), n) : (IList)Activator.CreateInstance(t);
	}
}
