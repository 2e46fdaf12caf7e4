// Battle BGM override: the id the next battle plays instead of its own (0 leaves the battle's BGM).
using UnityEngine;

namespace Game.Battle
{
	public static class AudioManager
	{
		public static int overrideBgmId { get; private set; }

		public static void OverrideBgm(MonoBehaviour owner, int bgmId)
		{
			overrideBgmId = bgmId;
		}
	}
}
