/*
 * Stores named script variables as doubles in a dictionary and keeps them through Unity
 * serialization. Unity cannot store a Dictionary, so the values are copied into parallel key and
 * value lists before saving, and the dictionary is rebuilt from those lists after loading.
 */
using Engine.Common;
using Engine.Platforms.Unity;
using NLua;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

namespace Game.Script {
	[Serializable]
	public class LuaVariables : UnityEngine.ISerializationCallbackReceiver {
		[UnityEngine.SerializeField]
		private List<string> keys;
		[UnityEngine.SerializeField]
		private List<double> vals;
		[NonSerialized]
		public Dictionary<string, double> _variables = new Dictionary<string, double>();

		public void OnBeforeSerialize() {
			if (_variables == null) {
				_variables = new Dictionary<string, double>();
			}
			// Dictionary Keys and Values enumerate in the same order, so keys[i] pairs with
			// vals[i].
			keys = new List<string>(_variables.Keys);
			vals = new List<double>(_variables.Values);
		}
		public void OnAfterDeserialize() {
			_variables = new Dictionary<string, double>();
			for (int i = 0; i < keys.Count; ++i) {
				_variables.Add(keys[i], vals[i]);
			}
		}

		public bool has_var(string key)
		{
			return _variables.ContainsKey(key);
		}
		
		public double set_var_float(string key, double val)
		{
			if (_variables.ContainsKey(key) == false) {
				_variables.Add(key, val);
			}
			else {
				_variables[key] = val;
			}
			return val;
		}
		public double get_var_float(string key)
		{
			if (_variables.ContainsKey(key) == false) 
				return 0.0;
			return Convert.ToDouble(_variables[key]);
		}
		public double add_var_float(string key, int val)
		{
			return set_var_float(key, get_var_float(key) + (double)val );
		}
		
		public int set_var_int(string key, int val)
		{
			if (_variables.ContainsKey(key) == false) {
				_variables.Add(key, val);
			}
			else {
				_variables[key] = val;
			}
			return val;
		}
			
		/// <summary>
		/// Convert.ToInt32 rounds to the nearest integer with ties going to even, so 2.5 reads as 2
		/// and 3.5 as 4. A missing key reads as 0, and a value outside the int range throws
		/// OverflowException.
		/// </summary>
		public int get_var_int(string key)
		{
			if (_variables.ContainsKey(key) == false) 
				return 0;
			return Convert.ToInt32(_variables[key]);
		}
			
		public int add_var_int(string key, int val)
		{
			return set_var_int(key, get_var_int(key) + val );
		}
			
	}

}
