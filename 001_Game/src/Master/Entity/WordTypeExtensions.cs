/*
 * Maps AWAKING_BOARD_FUNCTION_TYPES to its lower-case snake-case key string and throws for any
 * other WordType, after MsgPackManager.PrepareType has run.
 */
using Network.Util;

namespace Master.Entity {
	public static class WordTypeExtensions {
		static WordTypeExtensions() {
			MsgPackManager.PrepareType<WordType>();
		}
		public static string GetLabel( this WordType value ) {
			switch( value ) {
				case WordType.AWAKING_BOARD_FUNCTION_TYPES: return "awaking_board_function_types";
			}
			throw new System.Exception();
		}
	}
}
