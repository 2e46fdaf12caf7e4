// Stand-in for UnityEngine.TextAsset, ScriptableObject and Resources: text files from Resources folders, placeholders otherwise.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine.Headless;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		byte[] m_Bytes;
		public TextAsset() : this("") { }
		public TextAsset(string text) { m_Bytes = Encoding.UTF8.GetBytes(text ?? ""); }
		internal TextAsset(byte[] bytes, string name) { m_Bytes = bytes; this.name = name; }
		public byte[] bytes => m_Bytes;
		public string text
		{
			get
			{
				var b = m_Bytes; var bom = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(b, bom, b.Length - bom);
			}
		}
		public override string ToString() => text;
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
		public static ScriptableObject CreateInstance(string className) =>
			CreateInstance(AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetTypes().FirstOrDefault(t => t.Name == className && typeof(ScriptableObject).IsAssignableFrom(t))).FirstOrDefault(t => t != null));
		public static ScriptableObject CreateInstance(Type type)
		{
			if (type == null || type.IsAbstract) { Debug.LogError("Instance of " + type?.Name + " couldn't be created because there is no script with that name or it is abstract."); return null; }
			var so = (ScriptableObject)Activator.CreateInstance(type, true);
			Headless.Messages.Lifecycle(so, "Awake"); Headless.Messages.Lifecycle(so, "OnEnable");
			return so;
		}
	}

	public class Resources
	{
		internal static readonly List<string> roots = new List<string>();
		internal static readonly Dictionary<(string, Type), Object> cache = new Dictionary<(string, Type), Object>();
		static readonly string[] textExtensions = { ".txt", ".json", ".bytes", ".csv", ".lua", ".xml", ".html", ".htm", ".yaml" };

		static string FindFile(string path)
		{
			foreach (var r in roots)
			{
				var b = Path.Combine(r, path);
				foreach (var ext in textExtensions) if (File.Exists(b + ext)) return b + ext;
				if (Path.HasExtension(b) && File.Exists(b)) return b;
			}
			return null;
		}

		public static Object Load(string path) => Load(path, typeof(Object));
		public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
		public static Object Load(string path, Type systemTypeInstance)
		{
			if (path == null) return null;
			path = path.Replace('\\', '/').Trim('/');
			var type = systemTypeInstance ?? typeof(Object);
			var key = (path, typeof(Component).IsAssignableFrom(type) || type == typeof(Object) ? typeof(GameObject) : type);
			if (cache.TryGetValue(key, out var hit) && hit != null && type.IsInstanceOfType(hit)) return hit;
			if (cache.TryGetValue(key, out hit) && hit is GameObject pg && pg != null && typeof(Component).IsAssignableFrom(type)) return pg.GetComponent(type);
			var name = path.Substring(path.LastIndexOf('/') + 1);
			Object asset = null;
			var file = FindFile(path);
			if (file != null && (type == typeof(Object) || type == typeof(TextAsset))) asset = new TextAsset(File.ReadAllBytes(file), name);
			else if (file != null && typeof(ScriptableObject).IsAssignableFrom(type) && !type.IsAbstract) { asset = ScriptableObject.CreateInstance(type); JsonUtility.FromJsonOverwrite(File.ReadAllText(file), asset); }
			else if (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)) asset = Placeholders.Prefab(name, path);
			else if (type == typeof(TextAsset)) return null;
			else if (typeof(ScriptableObject).IsAssignableFrom(type)) asset = ScriptableObject.CreateInstance(type);
			else if (!type.IsAbstract && type.GetConstructor(Type.EmptyTypes) != null) try { asset = (Object)Activator.CreateInstance(type); } catch (Exception) { }
			if (asset == null) return null;
			asset.name = name;
			cache[key] = asset;
			return asset is GameObject g && typeof(Component).IsAssignableFrom(type) ? g.GetComponent(type) : asset;
		}

		public static Object[] LoadAll(string path) => LoadAll(path, typeof(Object));
		public static T[] LoadAll<T>(string path) where T : Object => LoadAll(path, typeof(T)).Cast<T>().ToArray();
		public static Object[] LoadAll(string path, Type systemTypeInstance)
		{
			var names = new SortedSet<string>();
			foreach (var r in roots)
			{
				var d = Path.Combine(r, path ?? "");
				if (Directory.Exists(d)) foreach (var f in Directory.GetFiles(d)) names.Add(Path.Combine(path ?? "", Path.GetFileNameWithoutExtension(f)).Replace('\\', '/'));
			}
			return names.Select(n => Load(n, systemTypeInstance)).Where(o => o != null).ToArray();
		}

		public static ResourceRequest LoadAsync(string path) => LoadAsync(path, typeof(Object));
		public static ResourceRequest LoadAsync<T>(string path) where T : Object => LoadAsync(path, typeof(T));
		public static ResourceRequest LoadAsync(string path, Type type)
		{
			var r = new ResourceRequest { asset = Load(path, type) };
			r.SetDone();
			return r;
		}

		public static void UnloadAsset(Object assetToUnload)
		{
			foreach (var kv in cache.Where(kv => ReferenceEquals(kv.Value, assetToUnload)).ToList()) cache.Remove(kv.Key);
		}

		public static AsyncOperation UnloadUnusedAssets() { var op = new AsyncOperation(); op.SetDone(); return op; }
	}
}
