// Stand-in for the Unity player's start and frame loop: the entry the start program and the tests drive.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Headless
{
	public static class HeadlessPlayer
	{
		public static float frameStep = 1f / 30f;
		public static bool quitRequested;
		public static readonly List<string> openedUrls = new List<string>();

		public static void Initialize(string dataFolder)
		{
			Application.SetDataFolder(Path.GetFullPath(dataFolder));
			Resources.roots.Clear();
			Resources.roots.Add(Path.Combine(Application.dataPath, "Resources"));
			var methods = RuntimeInitMethods();
			// All load types but AfterSceneLoad run in one first pass, in discovery order, unlike
			// Unity, which runs SubsystemRegistration, AfterAssembliesLoaded, BeforeSplashScreen
			// and BeforeSceneLoad separately.
			foreach (var before in new[] { true, false })
				foreach (var (m, type) in methods)
					if ((type != RuntimeInitializeLoadType.AfterSceneLoad) == before)
						try { m.Invoke(null, null); } catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
		}

		static List<(MethodInfo, RuntimeInitializeLoadType)> RuntimeInitMethods()
		{
			var seen = new HashSet<string>(); var queue = new Queue<Assembly>(AppDomain.CurrentDomain.GetAssemblies());
			var entry = Assembly.GetEntryAssembly(); if (entry != null) queue.Enqueue(entry);
			var found = new List<(MethodInfo, RuntimeInitializeLoadType)>();
			static bool Skip(string n) => n.StartsWith("System") || n.StartsWith("Microsoft") || n.StartsWith("netstandard") || n.StartsWith("mscorlib") || n.StartsWith("xunit") || n.StartsWith("testhost") || n.StartsWith("NuGet");
			while (queue.Count > 0)
			{
				var a = queue.Dequeue(); var n = a.GetName().Name;
				if (Skip(n) || a.IsDynamic || !seen.Add(n)) continue;
				foreach (var r in a.GetReferencedAssemblies()) if (!Skip(r.Name) && !seen.Contains(r.Name)) try { queue.Enqueue(Assembly.Load(r)); } catch (Exception) { }
				Type[] types; try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
				foreach (var t in types)
					foreach (var m in t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>() is RuntimeInitializeOnLoadMethodAttribute at && m.GetParameters().Length == 0) found.Add((m, at.loadType));
			}
			return found;
		}

		public static void AddResourcesRoot(string folder) { var f = Path.GetFullPath(folder); if (!Resources.roots.Contains(f)) Resources.roots.Add(f); }

		public static void Step() => PlayerLoop.Step();

		public static void Run(int frames) { for (var i = 0; i < frames; i++) PlayerLoop.Step(); }

		public static bool RunUntil(Func<bool> done, int maxFrames)
		{
			for (var i = 0; i < maxFrames; i++) { if (done()) return true; PlayerLoop.Step(); }
			return done();
		}

		public static void Pause(bool paused) { PlayerLoop.Broadcast("OnApplicationFocus", !paused); PlayerLoop.Broadcast("OnApplicationPause", paused); }

		public static void Reset()
		{
			PlayerLoop.Reset();
			Resources.cache.Clear();
			Time.Reset();
			HeadlessInput.Reset();
			quitRequested = false; openedUrls.Clear();
		}
	}
}
