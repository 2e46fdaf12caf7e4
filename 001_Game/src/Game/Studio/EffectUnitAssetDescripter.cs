/*
 * Lists the clip names that an effect unit refers to, read from the effect_unit asset pool and
 * kept in a static cache shared by all instances until ClearCache.
 */
using System.Collections.Generic;
using UnityEngine;
using Engine.Common;
using Engine.Platforms.Unity.Asset;

namespace Game.Studio
{
	public class EffectUnitAssetDescripter
	{
		private string _effectUnitName;

		private static Dictionary<string, List<string>> cache = new Dictionary<string, List<string>>();

		public static void ClearCache()
		{
			cache = new Dictionary<string, List<string>>();
		}

		public EffectUnitAssetDescripter(string _effectUnitName)
		{
			this._effectUnitName = _effectUnitName;
		}

		public List<string> ReferencedAssetNameList()
		{
			// A cached list is returned as the same instance to every caller, so changing it
			// changes the cache.
			if (cache.ContainsKey(_effectUnitName))
			{
				return cache[_effectUnitName];
			}

			List<string> result = new List<string>();

			IAsset pool = Singleton<AssetPool>.instance.Fetch("effect_unit");
			if (!pool.assets.ContainsKey(_effectUnitName))
			{
				// A missing entry, or one that is not an EffectUnit, gives an empty list that is
				// not cached, so the lookup runs again on the next call.
				Debug.LogWarning("effect_unit " + _effectUnitName + " not found");
				return result;
			}

			var raw = (pool.assets[_effectUnitName]) as Game.Studio.Effect.EffectUnit;
			if (null == raw)
			{
				Debug.LogWarning("effect_unit " + _effectUnitName + " is null");
				return result;
			}

			foreach (var clip in raw.clips)
			{
				// Null clips and clips without a name are skipped.
				if (clip == null) { continue; }
				if (string.IsNullOrEmpty(clip.clipName)) { continue; }
				result.Add(clip.clipName);
			}

			cache.Add(_effectUnitName, result);
			return result;
		}
	}
}
