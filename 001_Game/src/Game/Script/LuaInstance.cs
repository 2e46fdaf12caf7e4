/*
 * Wraps one NLua interpreter with CLR package loading enabled. It looks up Lua functions either as
 * globals or two levels deep, as a type table that holds file tables. A missing entry makes the
 * call methods return null instead of throwing, and the nested lookups log a missing type or file
 * table through Debug.Log.
 */
using Engine.Platforms.Unity;
using NLua;
using System;
using System.Collections.Generic;
using System.Reflection;
using Game.Script;
using UnityEngine;


namespace Game.Script {
	public class LuaInstance : IDisposable {
		public Lua _vm;
		public LuaInstance() {
			_vm = new Lua();
			_vm.LoadCLRPackage();
		}
		public object[] DoString(string str, string chunkName = "chunk") {
			return _vm.DoString(str, chunkName);
		}
		public object[] DoString(byte[] str, string chunkName = "chunk") {
			return _vm.DoString(str, chunkName);
		}

		public object[] Call(string funcName, params object[] args) {
			// The cast gives null for an absent global, but throws InvalidCastException if the
			// global holds a value that is not a function.
			LuaFunction func = (LuaFunction)_vm[funcName];
			if (func == null) {
				return null;
			}
			return func.Call(args);
		}
		public object[] Call(string object_type, string fileName, string funcName, params object[] args) {
			LuaTable typeTable = (LuaTable)_vm[object_type];
			if (typeTable == null) {
				UnityEngine.Debug.Log(object_type + " is not found");
				return null;
			}
			LuaTable fileTable = (LuaTable)typeTable[fileName];
			if (fileTable == null) {
				UnityEngine.Debug.Log(object_type + ":" + fileName + " is not found");
				return null;
			}
			LuaFunction func = (LuaFunction)fileTable[funcName];
			if (func == null) {
				UnityEngine.Debug.Log(object_type + ":" + fileName + "." + funcName + " is not found");
				return null;
			}
			return func.Call(args);
		}

		/// <summary>
		/// list must start empty: the file table goes in first and args after it, so the function
		/// later receives the table as its first argument, as Lua's colon call syntax passes self.
		/// A missing function still returns null after list has been filled, and nothing is logged
		/// for it.
		/// </summary>
		public LuaFunction GetFuncAndArgs(string object_type, string fileName, string funcName, List<object> list, params object[] args) {
			if (object_type == null || fileName == null) {
				return null;
			}
			LuaTable typeTable = (LuaTable)_vm[object_type];
			if (typeTable == null) {
				UnityEngine.Debug.Log(object_type + " is not found");
				return null;
			}
			LuaTable fileTable = (LuaTable)typeTable[fileName];
			if (fileTable == null) {
				UnityEngine.Debug.Log(object_type + ":" + fileName + " is not found");
				return null;
			}

			list.Add(fileTable);
			list.AddRange(args);
			return (LuaFunction)fileTable[funcName];
		}

		public object[] CallWithTable(string object_type, string fileName, string funcName, params object[] args) {
			List<object> list = new List<object>();
			LuaFunction func = GetFuncAndArgs(object_type, fileName, funcName, list, args);
			if (func == null) {
				return null;
			}
			return func.Call(list.ToArray());
		}

		public void RegisterFunction(string funcName, object target, MethodBase method) {
			_vm.RegisterFunction(funcName, target, method);
		}

		public void Dispose() {
			_vm.Dispose();
		}
	}
}
