// Stand-in for Unity's Instantiate: a deep copy of the object tree and its serialized fields, with inner references remapped.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine.Headless
{
	internal static class Cloner
	{
		const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal static Object Clone(Object original, Transform parent, bool worldStays, (Vector3 pos, Quaternion rot)? at)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			var go = original as GameObject ?? (original as Component)?.gameObject;
			if (go == null)
			{
				var copy = (Object)Activator.CreateInstance(original.GetType(), true);
				CopyFields(original, copy, new Dictionary<object, object>());
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var root = CloneTree(go, map);
			root.name = go.name + "(Clone)";
			foreach (var kv in map.ToArray()) if (kv.Key is Component src && !ReferenceEquals(src, src.m_GameObject.transform)) CopyFields(src, kv.Value, map);
			if (parent != null) root.transform.SetParent(parent, worldStays);
			if (at != null) { root.transform.position = at.Value.pos; root.transform.rotation = at.Value.rot; }
			if (root.activeInHierarchy) PlayerLoop.ActivationChanged(root, true);
			return (Object)map[original];
		}

		static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
		{
			var dst = new GameObject(src.name, false) { layer = src.layer, tag = src.tag, isStatic = src.isStatic, hideFlags = src.hideFlags };
			dst.m_ActiveSelf = src.m_ActiveSelf; dst.m_Placeholder = src.m_Placeholder;
			map[src] = dst; map[src.transform] = dst.transform;
			Transform s = src.transform, d = dst.transform;
			d.localPosition = s.localPosition; d.localRotation = s.localRotation; d.localScale = s.localScale;
			foreach (var c in src.m_Components)
			{
				if (ReferenceEquals(c, s) || c.m_Destroyed) continue;
				var n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.m_GameObject = dst; dst.m_Components.Add(n); map[c] = n;
				if (c is Behaviour b) ((Behaviour)n).m_Enabled = b.m_Enabled;
			}
			foreach (var ch in s.m_Children.ToArray())
			{
				var cd = CloneTree(ch.m_GameObject, map);
				cd.transform.m_Parent = d; d.m_Children.Add(cd.transform);
			}
			return dst;
		}

		static void CopyFields(object src, object dst, Dictionary<object, object> map)
		{
			for (var t = src.GetType(); t != null && !SerializeRules.IsEngineBase(t); t = t.BaseType)
			{
				if (t.Assembly != typeof(Object).Assembly) continue;
				foreach (var f in t.GetFields(All)) if (!f.IsLiteral) f.SetValue(dst, Copy(f.GetValue(src), map, 0));
			}
			foreach (var f in SerializeRules.Fields(src.GetType()))
				if (f.DeclaringType.Assembly != typeof(Object).Assembly) f.SetValue(dst, Copy(f.GetValue(src), map, 0));
		}

		static object Copy(object v, Dictionary<object, object> map, int depth)
		{
			if (v == null) return null;
			if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
			var t = v.GetType();
			// Past depth ten the original object is shared by reference, unlike Unity, which stops
			// serializing there and leaves deeper levels unset.
			if (t.IsPrimitive || t.IsEnum || v is string || depth > 10) return v;
			if (v is IList list && SerializeRules.ListElement(t) != null)
			{
				var n = SerializeRules.NewList(t, list.Count);
				for (var i = 0; i < list.Count; i++) { var e = Copy(list[i], map, depth + 1); if (t.IsArray) n[i] = e; else n.Add(e); }
				return n;
			}
			if (t.IsValueType || !SerializeRules.IsSerializable(t) || t.Assembly == typeof(Object).Assembly && !t.IsDefined(typeof(SerializableAttribute), false)) return v;
			object c; try { c = Activator.CreateInstance(t, true); } catch (MissingMethodException) { c = RuntimeHelpers.GetUninitializedObject(t); }
			foreach (var f in SerializeRules.Fields(t)) f.SetValue(c, Copy(f.GetValue(v), map, depth + 1));
			return c;
		}
	}
}
