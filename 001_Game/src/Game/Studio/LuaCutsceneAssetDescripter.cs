/*
 * Looks up a cutscene script by name in the cutscene asset pool and lists the asset names it
 * refers to, caching each result under the script name in a static dictionary until ClearCache.
 */
using System.Collections.Generic;
using UnityEngine;
using Engine.Common;
using Engine.Platforms.Unity.Asset;

namespace Game.Studio
{
	public class LuaCutsceneAssetDescripter
	{
		private string _luaName;

		private static Dictionary<string, List<string>> cache = new Dictionary<string, List<string>>();

		public static void ClearCache()
		{
			cache = new Dictionary<string, List<string>>();
		}

		public LuaCutsceneAssetDescripter(string _lua)
		{
			_luaName = _lua;
		}

		public List<string> ReferencedAssetNameList()
		{
			if (cache.ContainsKey(_luaName))
			{
				return cache[_luaName];
			}

			IAsset pool = Singleton<AssetPool>.instance.Fetch("cutscene");
			if (!pool.assets.ContainsKey(_luaName))
			{
				// A missing entry, or one that is not text, returns a fresh empty list without
				// caching it.
				return new List<string>();
			}

			var raw = (pool.assets[_luaName]) as TextAsset;
			if (null == raw)
			{
				return new List<string>();
			}

			// Parsing goes through LuaRawDescripter, which keeps its own cache keyed by bundle
			// name joined to script name.
			LuaRawDescripter lua_descripter = new LuaRawDescripter("cutscene", _luaName, raw.text);

			List<string> result = lua_descripter.ReferencedAssetNameList();

			cache.Add(_luaName, result);

			return result;
		}
	}
}
