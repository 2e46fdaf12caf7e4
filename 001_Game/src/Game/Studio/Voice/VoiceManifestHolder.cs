/*
 * Holds one shared VoiceManifest in a static field. Set stores it and runs its Setup so each
 * bundle's isNumeric reaches its type sets, and manifest returns null before Set.
 */
using Engine.Common;

namespace Game.Studio.Voice
{
	public class VoiceManifestHolder : Singleton<VoiceManifestHolder>
	{
		#region [define Members]
		private static VoiceManifest			_manifest;
		#endregion
		#region [static Methodss]
		/// <summary>
		/// set
		/// </summary>
		/// <param name="manifest"></param>
		public static void Set(VoiceManifest manifest)
		{
			_manifest = manifest;
			_manifest.Setup();
		}
		#endregion
		#region [define Properties]
		public static VoiceManifest manifest { get { return _manifest; } }
		#endregion
	}
}
