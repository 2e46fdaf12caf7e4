// Stand-in for UnityEngine.GameObject: components, activation, tags and layers, messages.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Headless;

namespace UnityEngine
{
	public sealed partial class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal bool m_ActiveSelf = true, m_IsAsset, m_Placeholder, m_DontDestroy;
		internal string m_ResourcePath; // a prefab loaded from Resources: its path there (the prefab data's rows for one prefab)
		readonly Transform m_Transform;
		string m_Tag = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, false) { }
		public GameObject(string name, params Type[] components) : this(name, false) { foreach (var t in components) AddComponent(t); }
		internal GameObject(string name, bool asset)
		{
			this.name = name; m_IsAsset = asset;
			m_Transform = new Transform { m_GameObject = this };
			m_Components.Add(m_Transform);
			if (!asset) PlayerLoop.sceneObjects.Add(this);
		}

		public Transform transform => m_Transform;
		public GameObject gameObject => this;
		public SceneManagement.Scene scene
		{
			get
			{
				for (var t = m_Transform; t != null; t = t.m_Parent) if (t.m_GameObject.m_IsAsset) return default;
				if (transform.root.gameObject.m_DontDestroy) return new SceneManagement.Scene { name = "DontDestroyOnLoad", buildIndex = -1 };
				var s = SceneManagement.SceneManager.GetActiveScene();
				return s.IsValid() ? s : new SceneManagement.Scene { name = "Main", buildIndex = 0 };
			}
		}
		/// <summary>
		/// Any int is kept in this stub, unlike Unity, which rejects layers outside 0 to 31.
		/// </summary>
		public int layer { get; set; }
		public bool isStatic { get; set; }
		/// <summary>
		/// Any string is kept here, and null or empty becomes Untagged. Unity throws for a tag not
		/// defined in the tag manager.
		/// </summary>
		public string tag { get => m_Tag; set => m_Tag = string.IsNullOrEmpty(value) ? "Untagged" : value; }
		public bool CompareTag(string tag) => m_Tag == tag;
		public bool activeSelf => m_ActiveSelf;
		public bool activeInHierarchy
		{
			get { for (var t = m_Transform; t != null; t = t.m_Parent) if (!t.m_GameObject.m_ActiveSelf || t.m_GameObject.m_IsAsset) return false; return !m_Destroyed; }
		}
		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value) return;
			var was = activeInHierarchy; m_ActiveSelf = value;
			if (was != activeInHierarchy) PlayerLoop.ActivationChanged(this, !was);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type componentType)
		{
			if (componentType == typeof(Transform)) return m_Transform;
			var c = (Component)Activator.CreateInstance(componentType, true);
			c.m_GameObject = this; m_Components.Add(c);
			// a prefab's serialized strings load as empty text, never null
			if (m_Placeholder) foreach (var f in SerializeRules.Fields(componentType)) if (f.FieldType == typeof(string) && f.GetValue(c) == null) f.SetValue(c, "");
			return Placeholders.Added(c, m_Placeholder, () =>
			{
				foreach (RequireComponent rc in componentType.GetCustomAttributes(typeof(RequireComponent), true))
					foreach (var rt in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
						if (rt != null && !rt.IsAbstract && GetComponent(rt) == null) AddComponent(rt);
				if (m_Placeholder) Placeholders.AddCompanions(this, componentType);
			});
		}

		Component Own(Type type)
		{
			foreach (var c in m_Components) if (type.IsInstanceOfType(c) && !c.m_Destroyed) return c;
			// On a placeholder, a missing concrete component is added on demand here. Unity's
			// GetComponent would give null instead.
			if (m_Placeholder && typeof(Component).IsAssignableFrom(type) && !SerializeRules.IsEngineBase(type) && !type.IsAbstract && !type.IsInterface && !m_Destroyed && !Placeholders.RuntimeOnly.Contains(type)) return AddComponent(type);
			return null;
		}
		public T GetComponent<T>() => (T)(object)Own(typeof(T));
		public Component GetComponent(Type type) => Own(type);
		public Component GetComponent(string type) => m_Components.FirstOrDefault(c => c.GetType().Name == type && !c.m_Destroyed);
		public bool TryGetComponent<T>(out T component) { component = GetComponent<T>(); return component != null; }
		public T[] GetComponents<T>() => m_Components.Where(c => c is T && !c.m_Destroyed).Cast<T>().ToArray();
		public void GetComponents<T>(List<T> results) { results.Clear(); results.AddRange(GetComponents<T>()); }
		public Component[] GetComponents(Type type) => m_Components.Where(c => type.IsInstanceOfType(c) && !c.m_Destroyed).ToArray();

		internal IEnumerable<GameObject> Tree(bool includeInactive)
		{
			if (!includeInactive && !m_ActiveSelf) yield break;
			yield return this;
			foreach (var ch in m_Transform.m_Children.ToArray()) foreach (var g in ch.m_GameObject.Tree(includeInactive)) yield return g;
		}
		IEnumerable<Component> InChildren(Type type, bool includeInactive) =>
			Tree(includeInactive).SelectMany(g => g.m_Components.Where(c => type.IsInstanceOfType(c) && !c.m_Destroyed).ToArray());
		IEnumerable<Component> InParent(Type type, bool includeInactive)
		{
			for (var t = m_Transform; t != null; t = t.m_Parent)
				if (includeInactive || t.m_GameObject.m_ActiveSelf)
					foreach (var c in t.m_GameObject.m_Components.ToArray()) if (type.IsInstanceOfType(c) && !c.m_Destroyed) yield return c;
		}
		public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
		public T GetComponentInChildren<T>(bool includeInactive) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);
		public Component GetComponentInChildren(Type type) => GetComponentInChildren(type, false);
		public Component GetComponentInChildren(Type type, bool includeInactive) =>
			InChildren(type, includeInactive).FirstOrDefault() ?? (m_Placeholder ? Child(type) : null);
		// a placeholder invents what is asked for in its children on a child of its own, so code that destroys what it found keeps the placeholder
		Component Child(Type type)
		{
			var child = BlankChild(type.Name).gameObject;
			var c = child.Own(type);
			if (c == null) Object.DestroyImmediate(child);
			return c;
		}
		// a blank placeholder child of this object, of the name given
		internal Transform BlankChild(string name)
		{
			var child = new GameObject(name, m_IsAsset) { m_Placeholder = true };
			child.m_Transform.SetParent(m_Transform, false);
			return child.m_Transform;
		}
		public T GetComponentInParent<T>() => GetComponentInParent<T>(false);
		public T GetComponentInParent<T>(bool includeInactive) => (T)(object)InParent(typeof(T), includeInactive).FirstOrDefault();
		public Component GetComponentInParent(Type type) => InParent(type, false).FirstOrDefault();
		public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
		public T[] GetComponentsInChildren<T>(bool includeInactive) => InChildren(typeof(T), includeInactive).Cast<T>().ToArray();
		public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { results.Clear(); results.AddRange(GetComponentsInChildren<T>(includeInactive)); }
		public void GetComponentsInChildren<T>(List<T> results) => GetComponentsInChildren(false, results);
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) => InChildren(type, includeInactive).ToArray();
		public T[] GetComponentsInParent<T>(bool includeInactive = false) => InParent(typeof(T), includeInactive).Cast<T>().ToArray();

		public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
		public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
		public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
		public void SendMessage(string methodName, object value, SendMessageOptions options) => Messages.Send(new[] { this }, methodName, value, options);
		public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			var l = new List<GameObject>(); for (var t = m_Transform; t != null; t = t.m_Parent) l.Add(t.m_GameObject);
			Messages.Send(l, methodName, value, options);
		}
		public void BroadcastMessage(string methodName) => BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver);
		public void BroadcastMessage(string methodName, object parameter) => BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver);
		public void BroadcastMessage(string methodName, SendMessageOptions options) => BroadcastMessage(methodName, null, options);
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) => Messages.Send(Tree(false).ToList(), methodName, parameter, options);

		public static GameObject Find(string name)
		{
			if (name.Contains('/'))
			{
				var abs = name.StartsWith("/"); var parts = name.TrimStart('/').Split(new[] { '/' }, 2);
				foreach (var r in Roots()) if (r.name == parts[0] && r.activeInHierarchy) { var t = parts.Length > 1 ? r.m_Transform.Find(parts[1]) : r.m_Transform; if (t != null && t.gameObject.activeInHierarchy) return t.gameObject; }
				if (abs) return null;
			}
			return PlayerLoop.sceneObjects.FirstOrDefault(g => !g.m_Destroyed && g.activeInHierarchy && (g.name == name || name.Contains('/') && Matches(g.m_Transform, name)));
		}
		static bool Matches(Transform t, string path)
		{
			var parts = path.Split('/');
			for (var i = parts.Length - 1; i >= 0; i--, t = t.m_Parent) if (t == null || t.name != parts[i]) return false;
			return true;
		}
		static IEnumerable<GameObject> Roots() => PlayerLoop.sceneObjects.Where(g => !g.m_Destroyed && g.m_Transform.m_Parent == null).ToArray();
		public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);
		public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
		public static GameObject[] FindGameObjectsWithTag(string tag) => PlayerLoop.sceneObjects.Where(g => !g.m_Destroyed && g.activeInHierarchy && g.m_Tag == tag).ToArray();

		public static GameObject CreatePrimitive(PrimitiveType type)
		{
			var go = new GameObject(type.ToString());
			// Adds only the listed components whose type exists in this assembly, with no mesh or
			// material. Unity's primitive also gets a mesh and a default material.
			foreach (var n in new[] { "MeshFilter", "MeshRenderer", type == PrimitiveType.Sphere ? "SphereCollider" : type == PrimitiveType.Capsule ? "CapsuleCollider" : type == PrimitiveType.Plane ? "MeshCollider" : "BoxCollider" })
			{
				var t = typeof(GameObject).Assembly.GetType("UnityEngine." + n);
				if (t != null) go.AddComponent(t);
			}
			return go;
		}
	}
}
