// Stand-in for the entry counts of a prefab's lists, which were not shipped: a serialized list holds blank entries only where
// the code reads or writes one of its elements by position (the field loaded, then an element access with only index arithmetic
// between), found in the IL of the code that can see the field; lists only walked, counted or handed on stay empty.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Reflection.Emit;

namespace UnityEngine.Headless
{
	internal static class IndexedLists
	{
		const BindingFlags All = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		// fields by module and token: a field of a generic class is the same field in each of its constructions
		static readonly Dictionary<(Module, int), bool> answers = new Dictionary<(Module, int), bool>();
		static readonly Dictionary<object, HashSet<(Module, int)>> scanned = new Dictionary<object, HashSet<(Module, int)>>();
		static readonly Dictionary<short, OpCode> codes = new Dictionary<short, OpCode>();

		static IndexedLists()
		{
			foreach (var f in typeof(OpCodes).GetFields(BindingFlags.Public | BindingFlags.Static)) if (f.GetValue(null) is OpCode op) codes[op.Value] = op;
		}

		internal static bool Indexed(FieldInfo f)
		{
			lock (answers)
			{
				var key = (f.Module, f.MetadataToken);
				if (answers.TryGetValue(key, out var yes)) return yes;
				// a private field is seen by its own class and the classes nested in it; any other by its whole assembly
				var t = f.DeclaringType;
				if (f.IsPrivate) while (t.DeclaringType != null) t = t.DeclaringType;
				object scope = f.IsPrivate ? (object)t : f.DeclaringType.Assembly;
				if (!scanned.TryGetValue(scope, out var found))
				{
					found = new HashSet<(Module, int)>();
					Type[] types;
					if (f.IsPrivate) types = new[] { t };
					else try { types = f.DeclaringType.Assembly.GetTypes(); } catch (ReflectionTypeLoadException e) { types = Array.FindAll(e.Types, x => x != null); }
					foreach (var type in types) Scan(type, found, f.IsPrivate);
					scanned[scope] = found;
				}
				return answers[key] = found.Contains(key);
			}
		}

		static void Scan(Type type, HashSet<(Module, int)> found, bool nested)
		{
			foreach (var m in type.GetMethods(All)) Scan(m, found);
			foreach (var c in type.GetConstructors(All)) Scan(c, found);
			if (nested) foreach (var n in type.GetNestedTypes(All)) Scan(n, found, true);
		}

		struct Op { public OpCode code; public int token; }

		static void Scan(MethodBase m, HashSet<(Module, int)> found)
		{
			byte[] il;
			try { il = m.GetMethodBody()?.GetILAsByteArray(); } catch (Exception) { return; }
			if (il == null) return;
			var ops = new List<Op>();
			for (var i = 0; i < il.Length;)
			{
				short v = il[i++];
				if (v == 0xFE && i < il.Length) v = (short)(0xFE00 | il[i++]);
				if (!codes.TryGetValue(v, out var op)) return;
				int token = 0, size;
				switch (op.OperandType)
				{
					case OperandType.InlineNone: size = 0; break;
					case OperandType.ShortInlineBrTarget: case OperandType.ShortInlineI: case OperandType.ShortInlineVar: size = 1; break;
					case OperandType.InlineVar: size = 2; break;
					case OperandType.InlineI8: case OperandType.InlineR: size = 8; break;
					case OperandType.InlineSwitch: size = 4 + 4 * BitConverter.ToInt32(il, i); break;
					default: size = 4; token = BitConverter.ToInt32(il, i); break;
				}
				i += size;
				ops.Add(new Op { code = op, token = token });
			}
			for (var i = 0; i < ops.Count; i++)
			{
				if (ops[i].code != OpCodes.Ldfld) continue;
				FieldInfo f;
				try { f = m.Module.ResolveField(ops[i].token, Args(m.DeclaringType), m.IsGenericMethod ? m.GetGenericArguments() : null); }
				catch (Exception) { continue; }
				if (f == null || SerializeRules.ListElement(f.FieldType) == null || found.Contains((f.Module, f.MetadataToken))) continue;
				if (ElementAccess(m, ops, i + 1)) found.Add((f.Module, f.MetadataToken));
			}
		}

		static Type[] Args(Type t) => t != null && t.IsGenericType ? t.GetGenericArguments() : null;

		// after the list is loaded: index arithmetic (constants, locals, arguments, fields, integer getters), then an element read or write
		static bool ElementAccess(MethodBase m, List<Op> ops, int at)
		{
			for (var i = at; i < ops.Count && i < at + 12; i++)
			{
				var op = ops[i].code;
				var name = op.Name;
				if (name.StartsWith("ldelem") || name.StartsWith("stelem")) return true;
				if (op == OpCodes.Call || op == OpCodes.Callvirt)
				{
					MethodBase callee;
					try { callee = m.Module.ResolveMethod(ops[i].token, Args(m.DeclaringType), m.IsGenericMethod ? m.GetGenericArguments() : null); }
					catch (Exception) { return false; }
					if ((callee.Name == "get_Item" || callee.Name == "set_Item") && callee.DeclaringType.IsGenericType && callee.DeclaringType.GetGenericTypeDefinition() == typeof(List<>)) return true;
					if (callee is MethodInfo mi && (mi.ReturnType == typeof(int) || mi.ReturnType == typeof(uint) || mi.ReturnType == typeof(long)) && callee.Name != "get_Count") continue;
					return false;
				}
				if (name.StartsWith("ldc.") || name.StartsWith("ldloc") || name.StartsWith("ldarg") || name == "ldfld" || name == "ldsfld" || name.StartsWith("conv.")
					|| name == "add" || name == "sub" || name == "mul" || name == "div" || name == "rem" || name == "and" || name == "or" || name == "nop") continue;
				return false;
			}
			return false;
		}
	}
}
