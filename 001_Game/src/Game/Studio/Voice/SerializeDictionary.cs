using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Game.Studio.Voice
{
	/// <summary>
	/// Serializable Dictionary class
	/// </summary>
	[Serializable]
	public class SerializeDictionary<K,V> 
	{
		/// <summary>
		/// Keys and values are parallel lists kept at the same index so Unity can serialize them.
		/// Every lookup is a linear search.
		/// </summary>
		[SerializeField]
		private List<K>		keys;
		[SerializeField]
		private List<V>		values;

		/// <summary>
		/// constructor
		/// </summary>
		public SerializeDictionary()
		{
			keys	= new List<K>();
			values	= new List<V>();
		}

		/// <summary>
		/// indexer
		/// </summary>
		/// <param name="key"></param>
		public V this[K key] {
			set
			{
				int index = keys.IndexOf( key );
				// A key with no matching value counts as missing and is appended again, so a
				// duplicate key can exist; IndexOf always finds the first one.
				if ( index < 0 || values.Count <= index )
				{
					keys.Add( key );
					values.Add( value );
				}
				else
					values[index] = value;
			}
			get
			{
				int index = keys.IndexOf( key );
				// A missing key throws, unlike Dictionary's KeyNotFoundException; check
				// ContainsKey first.
				if ( index < 0 || values.Count <= index )
					throw ( new Exception("none key " + key) );

				return values[index];
			}
		}
		
		/// <summary>
		/// Count
		/// </summary>
		public int Count
		{
			get
			{
				return keys.Count;
			}
		}

		/// <summary>
		/// existing key/values
		/// </summary>
		/// <param name="key"></param>
		public bool ContainsKey(K key)
		{
			int index = keys.IndexOf( key );
			return index >= 0 && values.Count > index;
		}
		/// <summary>
		/// removing key/values
		/// </summary>
		/// <param name="key"></param>
		public void Remove(K key)
		{
			int index = keys.IndexOf( key );
			if ( index < 0 || values.Count <= index )
				return;

			// Both lists are removed at the same index so they stay aligned.
			keys.RemoveAt( index );
			values.RemoveAt( index );
		}

		/// <summary>
		/// Keys list
		/// </summary>
		public List<K> Keys { get { return keys; } }
		/// <summary>
		/// Values list
		/// </summary>
		public List<V> Values { get { return values; } }
	}
}
