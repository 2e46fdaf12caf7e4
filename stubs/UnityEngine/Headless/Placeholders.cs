// Stand-in for scene and prefab data that was not shipped: blank placeholder objects for serialized references.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Headless
{
	public static class Placeholders
	{
		const int MaxDepth = 3;
		[ThreadStatic] static int depth;

		// The concrete type a plug-in's prefabs hold for a field of a base type (NGUI: a UIWidget is mostly a UISprite).
		public static readonly Dictionary<Type, Type> Concrete = new Dictionary<Type, Type>();

		public static GameObject Prefab(string name) => new GameObject(name, true) { m_Placeholder = true };

		public static bool IsDontDestroyOnLoad(GameObject go) => go != null && go.transform.root.gameObject.m_DontDestroy;

		public static void Fill(Component c)
		{
			if (c == null || depth >= MaxDepth) return;
			depth++;
			try { FillObject(c, c.gameObject, 0); }
			finally { depth--; }
		}

		static void FillObject(object target, GameObject host, int level)
		{
			foreach (var f in SerializeRules.Fields(target.GetType()))
			{
				var ft = f.FieldType; var v = f.GetValue(target);
				if (SerializeRules.ListElement(ft) != null) { if (v == null) f.SetValue(target, SerializeRules.NewList(ft, 0)); continue; }
				if (ft == typeof(GameObject) || typeof(Component).IsAssignableFrom(ft) && !ft.IsAbstract && !ft.IsInterface)
				{
					if (v is Object o && o != null) continue;
					var child = new GameObject(f.Name, host.m_IsAsset || host.transform.root.gameObject.m_IsAsset) { m_Placeholder = true };
					child.transform.SetParent(host.transform, false);
					f.SetValue(target, ft == typeof(GameObject) ? child : ft == typeof(Transform) ? child.transform : (object)child.AddComponent(Concrete.TryGetValue(ft, out var ct) ? ct : ft));
				}
				else if (v == null && level < MaxDepth && ft.IsClass && ft != typeof(string) && !typeof(Object).IsAssignableFrom(ft) && ft.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
				{
					var n = Activator.CreateInstance(ft, true); f.SetValue(target, n); FillObject(n, host, level + 1);
				}
			}
		}
	}
}
