// Stand-in for scene and prefab data that was not shipped: blank placeholder objects for serialized references.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Headless
{
	public static class Placeholders
	{
		const int MaxDepth = 5;
		[ThreadStatic] static int depth;

		// The concrete type a plug-in's prefabs hold for a field of a base type (NGUI: a UIWidget is mostly a UISprite).
		public static readonly Dictionary<Type, Type> Concrete = new Dictionary<Type, Type>();
		// Components a plug-in only adds at run time, never saved in a prefab: a placeholder doesn't invent them.
		public static readonly HashSet<Type> RuntimeOnly = new HashSet<Type>();
		// What a plug-in's prefabs hold beside a component of a kind (NGUI: a collider beside a component that takes touches), or null.
		public static readonly HashSet<Func<Type, Type>> Companions = new HashSet<Func<Type, Type>>();

		internal static void AddCompanions(GameObject go, Type added)
		{
			foreach (var rule in Companions)
				if (rule(added) is Type t && go.GetComponents(t).Length == 0) go.AddComponent(t);
		}

		public static GameObject Prefab(string name) => new GameObject(name, true) { m_Placeholder = true };

		public static bool IsDontDestroyOnLoad(GameObject go) => go != null && go.transform.root.gameObject.m_DontDestroy;

		public static void Fill(Component c)
		{
			if (c == null || depth >= MaxDepth) return;
			depth++;
			try { FillObject(c, c.gameObject, 0); }
			finally { depth--; }
		}

		// A placeholder cut off by the depth limit gets its own references when it wakes (outside another fill).
		internal static void Wake(MonoBehaviour mb) { if (depth == 0 && mb.gameObject.m_Placeholder) Fill(mb); }

		const int ListSlots = 5;

		static bool Blank(Type t) => t == typeof(Material);

		static object Placeholder(Type ft, string name, GameObject host)
		{
			var child = new GameObject(name, host.m_IsAsset || host.transform.root.gameObject.m_IsAsset) { m_Placeholder = true };
			child.transform.SetParent(host.transform, false);
			return ft == typeof(GameObject) ? child : ft == typeof(Transform) ? child.transform : (object)child.AddComponent(Concrete.TryGetValue(ft, out var ct) ? ct : ft);
		}

		// A template field of a base type holds the one subclass its owner's callbacks take (a scroll's Action<ItemCell, Data> gets ItemCell items).
		static Type Narrow(Type ft, Type owner)
		{
			if (ft == typeof(GameObject) || ft == typeof(Transform) || Concrete.ContainsKey(ft)) return ft;
			Type found = null;
			foreach (var m in owner.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				if (typeof(Delegate).IsAssignableFrom(m.FieldType) && m.FieldType.IsGenericType)
					foreach (var a in m.FieldType.GetGenericArguments())
						if (a != ft && ft.IsAssignableFrom(a) && !a.IsAbstract) { if (found != null && found != a) return ft; found = a; }
			return found ?? ft;
		}

		static void FillObject(object target, GameObject host, int level)
		{
			foreach (var f in SerializeRules.Fields(target.GetType()))
			{
				var ft = f.FieldType; var v = f.GetValue(target);
				if (SerializeRules.ListElement(ft) is Type et)
				{
					// a list of engine objects holds a few blank ones, as a prefab's would (slots indexed by position)
					if (v is System.Collections.IList l && l.Count > 0) continue;
					int n = et == typeof(GameObject) || typeof(Component).IsAssignableFrom(et) && !et.IsAbstract && !et.IsInterface || Blank(et) ? ListSlots : 0;
					var list = SerializeRules.NewList(ft, n);
					for (int i = 0; i < n; i++) { var o = Blank(et) ? Activator.CreateInstance(et, true) : Placeholder(et, f.Name + i, host); if (ft.IsArray) list[i] = o; else list.Add(o); }
					f.SetValue(target, list);
					continue;
				}
				if (ft == typeof(GameObject) || typeof(Component).IsAssignableFrom(ft) && !ft.IsAbstract && !ft.IsInterface)
				{
					if (v is Object o && o != null) continue;
					f.SetValue(target, Placeholder(target is Component ? Narrow(ft, target.GetType()) : ft, f.Name, host));
				}
				else if (v == null && level < MaxDepth && ft.IsClass && ft != typeof(string) && !typeof(Object).IsAssignableFrom(ft) && ft.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
				{
					var n = Activator.CreateInstance(ft, true); f.SetValue(target, n); FillObject(n, host, level + 1);
				}
			}
		}
	}
}
