/*
 * GetLabel returns each listed LockType's member name as text and throws after the switch for
 * anything else; the static constructor first calls MsgPackManager.PrepareType<LockType>().
 */
using Network.Util;

namespace Master.Entity {
    public static class LockTypeExtensions {
		static LockTypeExtensions() {
            MsgPackManager.PrepareType<LockType>();
		}

        public static string GetLabel(this LockType value) {
            switch(value) {
				case LockType.TutorialEnd: return "TutorialEnd";
				case LockType.Arena: return "Arena";
				case LockType.Dungeon: return "Dungeon";
				case LockType.HunterGuild: return "HunterGuild";
			}
			throw new System.Exception();
		}
	}
}
