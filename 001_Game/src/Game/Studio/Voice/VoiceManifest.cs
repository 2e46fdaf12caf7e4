using System;
using System.Collections.Generic;
using System.Linq;
using Engine.Common;
using UnityEngine;

namespace Game.Studio.Voice
{
	/// <summary>
	/// Serializable VoiceBundleDictionary class
	/// </summary>
	[Serializable]
	public class VoiceBundleDict : SerializeDictionary<string, VoiceBundle>
	{
	}

	[Serializable]
	public class VoiceTypeSetDict : SerializeDictionary<VoiceType, VoiceTypeSet>
	{
	}

	[Serializable]
	public class VoiceCueNamesDict : SerializeDictionary<string, VoiceCueNames>
	{
	}

	/// <summary>
	/// Serializable VoiceManifest class
	/// </summary>
	[Serializable]
	public class VoiceManifest : ScriptableObject
	{
		[SerializeField]
		public VoiceBundleDict		bundle;

		/// <summary>
		/// constructor
		/// </summary>
		public VoiceManifest()
		{
			Init();
		}

		/// <summary>
		/// init
		/// </summary>
		public void Init()
		{
			bundle		= new VoiceBundleDict();
		}

		/// <summary>
		/// setup
		/// </summary>
		public void Setup()
		{
			foreach (var item in bundle.Values)
				item.Setup();
		}

		/// <summary>
		/// fetch variation key
		/// </summary>
		/// <param name="key"></param>
		public VoiceBundle Fetch(string key)
		{
			VoiceBundle bundle = null;

			if ( string.IsNullOrEmpty( key ) )
			{
				// An empty key gives a fresh rank-based bundle with no cue names, so every fetch
				// from it returns an empty string.
				bundle = new VoiceBundle( key );
				bundle.SetRarityDefault();
				return bundle;
			}

			if ( this.bundle.ContainsKey( key ) )
				return this.bundle[ key ];
			Debug.Log( "manifest not contains " + key );	// デバッグコードのため、適当に。。

			bundle = new VoiceBundle( key );
			int num = -1;
			// An unknown key ending in a digit becomes a numeric bundle keyed by that one digit;
			// "x12" gives key "2". Any other key becomes rank-based.
			if ( int.TryParse( key.Substring( key.Length - 1 ), out num ) )
				bundle.SetNumericDefault( num );
			else
				bundle.SetRarityDefault();

			return bundle;
		}
	}

	/// <summary>
	/// Serializable VoiceBundle class
	/// </summary>
	[Serializable]
	public class VoiceBundle
	{
		[SerializeField]
		public VoiceTypeSetDict		typeSet;
		[SerializeField]
		public string				bundleName;
		[SerializeField]
		public bool					isNumeric;

		/// <summary>
		/// constructor
		/// </summary>
		/// <param name="bundleName"></param>
		public VoiceBundle(string bundleName)
		{
			this.bundleName = bundleName;
			this.typeSet = new VoiceTypeSetDict();

			foreach(VoiceType voice_type in Enum.GetValues( typeof(VoiceType) ) )
						this.typeSet[ voice_type ] = new VoiceTypeSet();
		}

		/// <summary>
		/// setup
		/// </summary>
		public void Setup()
		{
			// The bundle's isNumeric flag is pushed to every type set. It has to run after
			// loading, because VoiceTypeSet.isNumeric is not marked for serialization.
			foreach (var item in typeSet.Values)
				item.isNumeric = isNumeric;
		}

		/// <summary>
		/// set rarity default
		/// </summary>
		public void SetRarityDefault()
		{
			isNumeric = false;

			foreach (var item in typeSet.Values)
				item.SetRarityDefault();
		}
		/// <summary>
		/// set numeric default
		/// </summary>
		/// <param name="num"></param>
		public void SetNumericDefault(int num)
		{
			isNumeric = true;

			foreach (var item in typeSet.Values)
				item.SetNumericDefault(num);
		}
	}

	[Serializable]
	public class VoiceTypeSet
	{
		private static readonly List<string> rarityList = new List<string>()
		{
			"a","b","c","d","e"
		};

		/// <summary>
		/// less candidate
		/// </summary>
		private static readonly Dictionary<string, List<string>> lessList = new Dictionary<string, List<string>>()
		{
			{"a", new List<string>() {"a"} },
			{"b", new List<string>() {"a","b"} },
			{"c", new List<string>() {"a","b","c"} },
			{"d", new List<string>() {"d"} },
			{"e", new List<string>() {"d","e"} }
		};

		/// <summary>
		/// divide candidate
		/// </summary>
		private static readonly Dictionary<string, List<string>> divideList = new Dictionary<string, List<string>>()
		{
			{"a", new List<string>() {"a","b","c"} },
			{"b", new List<string>() {"a","b","c"} },
			{"c", new List<string>() {"a","b","c"} },
			{"d", new List<string>() {"d","e"} },
			{"e", new List<string>() {"d","e"} }
		};

		[SerializeField]
		public VoiceCueNamesDict cueName;
		public bool isNumeric;

		/// <summary>
		/// constructor
		/// </summary>
		public VoiceTypeSet()
		{
			cueName = new VoiceCueNamesDict();
		}

		/// <summary>
		/// set rarity default
		/// </summary>
		public void SetRarityDefault()
		{
			// A default set's cue lists are all empty, so both defaults set isNumeric true and
			// FetchLess and FetchDivide fall through to FetchOne, which takes any key.
			isNumeric = true;

			foreach (var rarity in rarityList)
				cueName[ rarity ] = new VoiceCueNames();
		}

		/// <summary>
		/// set numeric default
		/// </summary>
		public void SetNumericDefault(int num)
		{
			isNumeric = true;

			cueName[ num.ToString() ] = new VoiceCueNames();
		}

		/// <summary>
		/// fetch less
		/// </summary>
		//  全体的なキャラ評価が低い時
		public string FetchLess(string variation_key)
		{
			if ( 0 == cueName.Count )
				return string.Empty;

			if ( isNumeric )
				return FetchOne( variation_key );

			var temporary = new List<string>();
			// variation_key must be one of "a" to "e" and each rank it pools must be present in
			// cueName, or the lookup throws.
			foreach ( var a in lessList[variation_key] )
				temporary.AddRange( cueName[a].list );

			if ( 0 == temporary.Count )
				return string.Empty;

			var rand = UnityEngine.Random.Range( 0, temporary.Count );

			return temporary[rand];
		}

		/// <summary>
		/// fetch low
		/// </summary>
		//  お世辞が入り始めた。
		public string FetchDivide(string variation_key)
		{
			if ( 0 == cueName.Count )
				return string.Empty;

			if ( isNumeric )
				return FetchOne( variation_key );

			var temporary = new List<string>();
			foreach ( var a in divideList[variation_key])
				temporary.AddRange( cueName[a].list );

			if ( 0 == temporary.Count )
				return string.Empty;

			var rand = UnityEngine.Random.Range( 0, temporary.Count );

			return temporary[rand];
		}

		/// <summary>
		/// fetch excellent
		/// </summary>
		//  ど真ん中。
		public string FetchOne(string variation_key)
		{
			// Returns an empty string for a missing key or an empty list, so callers need not
			// check first.
			if ( 0 == cueName.Count || false == cueName.ContainsKey( variation_key ) || 0 == cueName[variation_key].list.Count )
				return string.Empty;

			var rand = UnityEngine.Random.Range( 0, cueName[ variation_key ].list.Count );

			return cueName[variation_key].list[ rand ];
		}
	}

	/// <summary>
	/// Serializable VoiceCueNames class
	/// </summary>
	[Serializable]
	public class VoiceCueNames
	{
		[SerializeField]
		public List<string> list = new List<string>();
	}
}
