// Stand-in for Unity's native player loop: lifecycle calls, coroutines, deferred destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Headless
{
	internal static class PlayerLoop
	{
		internal static readonly List<GameObject> sceneObjects = new List<GameObject>();
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<(Object obj, float due)> pendingDestroy = new List<(Object, float)>();
		internal static readonly List<AsyncOperation> pendingOps = new List<AsyncOperation>();

		static IEnumerable<GameObject> ActiveSub(GameObject go)
		{
			yield return go;
			foreach (var ch in go.transform.m_Children.ToArray()) if (ch.m_GameObject.m_ActiveSelf) foreach (var g in ActiveSub(ch.m_GameObject)) yield return g;
		}

		internal static void Activate(MonoBehaviour mb)
		{
			if (mb.m_Destroyed || !mb.gameObject.activeInHierarchy) return;
			if (!mb.m_Awoken) { mb.m_Awoken = true; behaviours.Add(mb); Messages.Lifecycle(mb, "Awake"); }
			if (mb.m_Enabled && !mb.m_EnableCalled && !mb.m_Destroyed && mb.gameObject.activeInHierarchy) { mb.m_EnableCalled = true; Messages.Lifecycle(mb, "OnEnable"); }
		}

		static void Deactivate(MonoBehaviour mb)
		{
			if (mb.m_EnableCalled) { mb.m_EnableCalled = false; Messages.Lifecycle(mb, "OnDisable"); }
			StopCoroutines(mb, c => true);
		}

		internal static void ActivationChanged(GameObject go, bool active)
		{
			foreach (var g in ActiveSub(go).ToList())
				foreach (var c in g.m_Components.ToArray())
					if (c is MonoBehaviour mb && !mb.m_Destroyed) { if (active) Activate(mb); else Deactivate(mb); }
		}

		internal static void EnabledChanged(MonoBehaviour mb)
		{
			if (!mb.m_Awoken || mb.m_Destroyed || !mb.gameObject.activeInHierarchy) return;
			if (mb.m_Enabled && !mb.m_EnableCalled) { mb.m_EnableCalled = true; Messages.Lifecycle(mb, "OnEnable"); }
			else if (!mb.m_Enabled && mb.m_EnableCalled) { mb.m_EnableCalled = false; Messages.Lifecycle(mb, "OnDisable"); }
		}

		internal static void Step()
		{
			Time.Advance(HeadlessPlayer.frameStep);
			foreach (var mb in behaviours.ToArray())
				if (mb.m_EnableCalled && !mb.m_Started && !mb.m_Destroyed)
				{
					mb.m_Started = true;
					if (Messages.Lifecycle(mb, "Start") is IEnumerator e && !mb.m_Destroyed) StartCoroutine(mb, e, "Start");
				}
			// No FixedUpdate or physics step runs here, unlike Unity, which calls FixedUpdate
			// every fixedDeltaTime before Update.
			Each("Update");
			RunCoroutines(false);
			foreach (var op in pendingOps.ToArray()) if (op.isDone) { pendingOps.Remove(op); op.SetDone(); }
			Each("LateUpdate");
			RunCoroutines(true);
			for (var again = true; again;)
			{
				again = false;
				foreach (var p in pendingDestroy.ToArray())
					if (p.due <= Time.time) { pendingDestroy.Remove(p); DestroyNow(p.obj); again = true; }
			}
		}

		static void Each(string message)
		{
			foreach (var mb in behaviours.ToArray()) if (mb.m_EnableCalled && mb.m_Started && !mb.m_Destroyed) Messages.Lifecycle(mb, message);
		}

		internal static void Notify(Transform t, string message)
		{
			if (t != null && t.gameObject.activeInHierarchy) foreach (var c in t.gameObject.m_Components.ToArray()) if (c is MonoBehaviour mb && mb.m_Awoken && !mb.m_Destroyed) Messages.Lifecycle(mb, message);
		}

		internal static void Broadcast(string message, params object[] args)
		{
			foreach (var mb in behaviours.ToArray()) if (mb.m_EnableCalled && !mb.m_Destroyed) Messages.Lifecycle(mb, message, args);
		}

		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string method)
		{
			if (routine == null) { Debug.LogError("Coroutine '" + method + "' couldn't be started: no routine"); return null; }
			if (mb.m_Destroyed || !mb.gameObject.activeInHierarchy)
			{
				Debug.LogWarning($"Coroutine couldn't be started because the the game object '{mb.name}' is inactive!");
				return null;
			}
			var co = new Coroutine { m_Owner = mb, m_Root = routine, m_Method = method };
			co.m_Stack.Push(routine); coroutines.Add(co);
			Advance(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour mb, Func<Coroutine, bool> match)
		{
			foreach (var co in coroutines) if (co.m_Owner == (object)mb && !co.m_Done && match(co)) co.m_Done = true;
		}

		static void Advance(Coroutine co)
		{
			co.m_LastFrame = Time.frameCount; co.m_Wait = null;
			while (!co.m_Done)
			{
				var e = co.m_Stack.Peek();
				bool moved;
				try { moved = e.MoveNext(); }
				catch (Exception ex) { co.m_Done = true; Debug.LogException(ex, co.m_Owner); return; }
				if (co.m_Done) return;
				if (!moved) { co.m_Stack.Pop(); if (co.m_Stack.Count == 0) co.m_Done = true; continue; }
				switch (e.Current)
				{
					case WaitForSeconds w: co.m_Wait = w; co.m_ResumeAt = Time.time + w.m_Seconds; return;
					case CustomYieldInstruction c: if (!c.keepWaiting) continue; co.m_Wait = c; return;
					case Coroutine c: if (c.m_Done) continue; co.m_Wait = c; return;
					case IEnumerator ie: co.m_Stack.Push(ie); continue;
					// WaitForFixedUpdate lands here and resumes on the next frame like null,
					// unlike Unity, which resumes it after FixedUpdate.
					default: co.m_Wait = e.Current; return;
				}
			}
		}

		static bool Ready(Coroutine co, bool endOfFrame)
		{
			if (co.m_Done) return false;
			if (co.m_Owner.m_Destroyed || !co.m_Owner.gameObject.activeInHierarchy) { co.m_Done = true; return false; }
			var w = co.m_Wait;
			if (w is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame || co.m_LastFrame >= Time.frameCount) return false;
			switch (w)
			{
				case WaitForSeconds _: return Time.time >= co.m_ResumeAt;
				case CustomYieldInstruction c: try { return !c.keepWaiting; } catch (Exception ex) { co.m_Done = true; Debug.LogException(ex, co.m_Owner); return false; }
				case Coroutine c: return c.m_Done;
				case AsyncOperation a: return a.isDone;
				default: return true;
			}
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (var co in coroutines.ToArray()) if (Ready(co, endOfFrame)) Advance(co);
			coroutines.RemoveAll(c => c.m_Done);
		}

		internal static void DestroyLater(Object obj, float t) => pendingDestroy.Add((obj, t > 0f ? Time.time + t : float.NegativeInfinity));

		internal static void DestroyNow(Object obj)
		{
			if (obj.m_Destroyed) return;
			switch (obj)
			{
				case GameObject go:
					if (go.activeInHierarchy) foreach (var g in ActiveSub(go).ToList()) foreach (var c in g.m_Components.ToArray()) if (c is MonoBehaviour mb) Deactivate(mb);
					var all = go.Tree(true).ToList();
					foreach (var g in all) foreach (var c in g.m_Components.ToArray()) if (c is MonoBehaviour mb && mb.m_Awoken && !mb.m_Destroyed) { StopCoroutines(mb, x => true); Messages.Lifecycle(mb, "OnDestroy"); }
					go.transform.m_Parent?.m_Children.Remove(go.transform);
					go.transform.m_Parent = null;
					foreach (var g in all)
					{
						g.m_Destroyed = true; sceneObjects.Remove(g);
						foreach (var c in g.m_Components) { c.m_Destroyed = true; if (c is MonoBehaviour mb) behaviours.Remove(mb); }
					}
					break;
				case Transform _:
					Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
					break;
				case Component comp:
					if (comp is MonoBehaviour m)
					{
						Deactivate(m);
						if (m.m_Awoken) Messages.Lifecycle(m, "OnDestroy");
						behaviours.Remove(m);
					}
					comp.m_Destroyed = true;
					comp.m_GameObject?.m_Components.Remove(comp);
					break;
				default:
					obj.m_Destroyed = true;
					break;
			}
		}

		internal static void Reset()
		{
			foreach (var go in sceneObjects.ToArray()) if (!go.m_Destroyed && go.transform.m_Parent == null) try { DestroyNow(go); } catch (Exception e) { Debug.LogException(e); }
			sceneObjects.Clear(); behaviours.Clear(); coroutines.Clear(); pendingDestroy.Clear(); pendingOps.Clear();
		}
	}
}
