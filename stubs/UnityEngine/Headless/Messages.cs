// Stand-in for Unity's message dispatch: lifecycle methods and SendMessage by reflection (non-public too).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Headless
{
	internal static class Messages
	{
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<(Type, string), MethodInfo[]> cache = new Dictionary<(Type, string), MethodInfo[]>();

		static MethodInfo[] Methods(Type type, string name)
		{
			if (cache.TryGetValue((type, name), out var m)) return m;
			var l = new List<MethodInfo>();
			for (var t = type; t != null && t != typeof(object); t = t.BaseType)
				foreach (var mi in t.GetMethods(Flags))
					if (mi.Name == name && !mi.IsGenericMethodDefinition && mi.GetParameters().Length <= 1 && !l.Exists(x => x.GetBaseDefinition() == mi.GetBaseDefinition())) l.Add(mi);
			return cache[(type, name)] = l.ToArray();
		}

		static MethodInfo Pick(Type type, string name, object value, bool hasValue)
		{
			MethodInfo zero = null, one = null;
			foreach (var mi in Methods(type, name))
			{
				var ps = mi.GetParameters();
				if (ps.Length == 0) zero ??= mi;
				else if (value == null || ps[0].ParameterType.IsInstanceOfType(value)) one ??= mi;
			}
			return hasValue ? one ?? zero : zero ?? one;
		}

		static object Invoke(MethodInfo mi, object target, object value)
		{
			var ps = mi.GetParameters();
			object[] args = ps.Length == 0 ? null : new[] { value ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
			return mi.Invoke(target, args);
		}

		internal static object Lifecycle(Object mb, string name, params object[] args)
		{
			var m = Methods(mb.GetType(), name);
			if (m.Length == 0) return null;
			var mi = Array.Find(m, x => x.GetParameters().Length == args.Length);
			if (mi == null) return null;
			try { return mi.Invoke(mb, args.Length == 0 ? null : args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e, mb); }
			catch (Exception e) { Debug.LogException(e, mb); }
			return null;
		}

		internal static object Call(Object target, string name, object value, bool hasValue, bool require)
		{
			var mi = Pick(target.GetType(), name, value, hasValue);
			if (mi == null) { if (require) Debug.LogError($"Trying to Invoke method: {target.GetType().Name}.{name} couldn't be called."); return null; }
			try { return Invoke(mi, target, value); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e, target); return null; }
		}

		internal static void Send(IEnumerable<GameObject> objects, string name, object value, SendMessageOptions options)
		{
			var received = false;
			foreach (var go in objects)
				foreach (var c in go.m_Components.ToArray())
				{
					if (!(c is MonoBehaviour) || c.m_Destroyed) continue;
					var mi = Pick(c.GetType(), name, value, value != null);
					if (mi == null) continue;
					received = true;
					try { Invoke(mi, c, value); }
					catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e, c); }
				}
			if (!received && options == SendMessageOptions.RequireReceiver) Debug.LogError($"SendMessage {name} has no receiver!");
		}
	}
}
