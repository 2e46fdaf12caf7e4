// Stand-in for scene and prefab data that was not shipped: blank placeholder objects for serialized references.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Headless
{
	// As Unity loads a prefab or scene, a placeholder tree is built whole before any of it wakes: every component
	// it holds gets its references first, then what was made gets Awake and OnEnable, parents before children.
	public static class Placeholders
	{
		// non-null while a tree builds: the behaviours it made, woken once it is whole
		[ThreadStatic] static List<MonoBehaviour> made;
		// the components being filled on the current path: a type met again is the same object (a cell's view, a child's owner)
		[ThreadStatic] static List<Component> path;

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

		public static GameObject Prefab(string name, string path = null) => new GameObject(name, true) { m_Placeholder = true, m_ResourcePath = path };

		public static bool IsDontDestroyOnLoad(GameObject go) => go != null && go.transform.root.gameObject.m_DontDestroy;

		// A component's serialized references, as its scene or prefab would hold them (its own object is not woken here).
		public static void Fill(Component c)
		{
			if (c != null) Build(() => { FillComponent(c); return c; });
		}

		// GameObject.AddComponent: on a placeholder the component is filled; while a tree builds, it wakes when the tree is whole.
		internal static Component Added(Component c, bool fill, Action addRequired)
		{
			if (made == null && !fill) { addRequired(); if (c is MonoBehaviour mb && c.gameObject.activeInHierarchy) PlayerLoop.Activate(mb); return c; }
			return Build(() =>
			{
				addRequired();
				if (c is MonoBehaviour mb) made.Add(mb);
				if (fill) FillComponent(c);
				return c;
			});
		}

		static Component Build(Func<Component> make)
		{
			if (made != null) return make();
			made = new List<MonoBehaviour>(); path = new List<Component>();
			List<MonoBehaviour> woken;
			try { return make(); }
			finally
			{
				woken = made; made = null; path = null;
				foreach (var mb in woken) if (!mb.m_Destroyed && mb.gameObject.activeInHierarchy) PlayerLoop.Activate(mb);
			}
		}

		static void FillComponent(Component c)
		{
			if (path.Contains(c)) return;
			path.Add(c);
			try { FillObject(c, c.gameObject, c, new List<Type>()); PrefabData.Apply(c); }
			finally { path.RemoveAt(path.Count - 1); }
		}

		const int ListSlots = 5;

		static bool Blank(Type t) => t == typeof(Material);

		static object Placeholder(Type ft, string name, GameObject host)
		{
			var t = Concrete.TryGetValue(ft, out var ct) ? ct : ft;
			if (ft != typeof(GameObject) && ft != typeof(Transform))
				for (var i = path.Count - 1; i >= 0; i--) if (path[i].GetType() == t) return path[i];
			var child = new GameObject(name, host.m_IsAsset || host.transform.root.gameObject.m_IsAsset) { m_Placeholder = true };
			child.transform.SetParent(host.transform, false);
			return ft == typeof(GameObject) ? child : ft == typeof(Transform) ? child.transform : (object)child.AddComponent(t);
		}

		static readonly Dictionary<(Type, Type), Type> narrowed = new Dictionary<(Type, Type), Type>();

		// A template field of a base type holds the one subclass its owner's callbacks take (a scroll's Action<ItemCell, Data> gets ItemCell items).
		static Type Narrow(Type ft, Type owner)
		{
			if (ft == typeof(GameObject) || ft == typeof(Transform) || Concrete.ContainsKey(ft)) return ft;
			lock (narrowed) if (narrowed.TryGetValue((ft, owner), out var hit)) return hit;
			Type found = null;
			foreach (var m in owner.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				if (typeof(Delegate).IsAssignableFrom(m.FieldType) && m.FieldType.IsGenericType)
					foreach (var a in m.FieldType.GetGenericArguments())
						if (a != ft && ft.IsAssignableFrom(a) && !a.IsAbstract) { if (found != null && found != a) { found = ft; goto done; } found = a; }
			done:
			lock (narrowed) return narrowed[(ft, owner)] = found ?? ft;
		}

		static bool IsReference(Type t) => t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t) && (!t.IsAbstract && !t.IsInterface || Concrete.ContainsKey(t));

		// classes: the plain serializable classes being filled on this path (a class that holds itself stays null at its repeat)
		static void FillObject(object target, GameObject host, Component owner, List<Type> classes)
		{
			foreach (var f in SerializeRules.Fields(target.GetType()))
			{
				var ft = f.FieldType; var v = f.GetValue(target);
				if (SerializeRules.ListElement(ft) is Type et)
				{
					// a list of materials holds a few blank ones, a list of objects a few placeholders where the code reads them by position
					if (v is System.Collections.IList l && l.Count > 0) continue;
					int n = Blank(et) || IsReference(et) && IndexedLists.Indexed(f) ? ListSlots : 0;
					var list = SerializeRules.NewList(ft, n);
					for (int i = 0; i < n; i++) { var o = Blank(et) ? Activator.CreateInstance(et, true) : Placeholder(et, f.Name + i, host); if (ft.IsArray) list[i] = o; else list.Add(o); }
					f.SetValue(target, list);
					continue;
				}
				if (IsReference(ft))
				{
					if (v is Object o && o != null) continue;
					f.SetValue(target, Placeholder(target == owner ? Narrow(ft, owner.GetType()) : ft, f.Name, host));
				}
				else if (v == null && !classes.Contains(ft) && ft.IsClass && ft != typeof(string) && !typeof(Object).IsAssignableFrom(ft) && ft.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
				{
					var n = Activator.CreateInstance(ft, true); f.SetValue(target, n);
					classes.Add(ft); FillObject(n, host, owner, classes); classes.RemoveAt(classes.Count - 1);
				}
			}
		}
	}
}
