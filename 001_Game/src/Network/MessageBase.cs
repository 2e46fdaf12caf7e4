/*
 * Base for API messages, adding JSON output via Unity's JsonUtility.
 */
using UnityEngine;
namespace Network {
	public abstract class MessageBase {
		protected MessageBase () {
		}
    
		public string ToJson () {
			return JsonUtility.ToJson (this);
		}
	}
}
