/*
 * Gives each Bgm track a short Japanese label made of its group (battle, cutscene or UI) plus the
 * number in the track name; for example, bgm_btl12_glorious becomes "バトル12". The static
 * constructor calls MsgPackManager.PrepareType<Bgm>() once before the first lookup, and any track
 * without a case throws.
 */
using Network.Util;

namespace Master.Entity {
	public static class BgmExtensions {
		static BgmExtensions() {
			MsgPackManager.PrepareType<Bgm>();
		}
		public static string GetLabel( this Bgm value ) {
			switch( value ) {
				// Labels keep the numbers from the track names, so there is no バトル11 label and the
				// sequence has gaps.
				case Bgm.bgm_btl01_gogo:	return "バトル1";
				case Bgm.bgm_btl02_mid:		return "バトル2";
				case Bgm.bgm_btl03_hurry:	return "バトル3";
				case Bgm.bgm_btl04_confusion:	return "バトル4";
				case Bgm.bgm_btl05_aggressive:	return "バトル5";
				case Bgm.bgm_btl06_tragedy:		return "バトル6";
				case Bgm.bgm_btl07_samurai:		return "バトル7";
				case Bgm.bgm_btl08_heavy:	return "バトル8";
				case Bgm.bgm_btl09_quick:	return "バトル9";
				case Bgm.bgm_btl10_trap:	return "バトル10";
				case Bgm.bgm_btl12_glorious:	return "バトル12";
				case Bgm.bgm_btl13_pinch:		return "バトル13";
				case Bgm.bgm_cut01_areamap:	return "カットシーン1";
				case Bgm.bgm_cut02_determination:	return "カットシーン2";
				case Bgm.bgm_cut03_sorrow:	return "カットシーン3";
				case Bgm.bgm_cut04_nervous:	return "カットシーン4";
				case Bgm.bgm_cut06_accident:	return "カットシーン6";
				case Bgm.bgm_cut07_sadness:	return "カットシーン7";
				case Bgm.bgm_cut08_fall:	return "カットシーン8";
				case Bgm.bgm_cut09_comical:	return "カットシーン9";
				case Bgm.bgm_cut10_arena:	return "カットシーン10";
				case Bgm.bgm_cut12_creep:		return "カットシーン12";
				case Bgm.bgm_cut13_serious:	return "カットシーン13";
				case Bgm.bgm_cut14_detective:	return "カットシーン14";
				case Bgm.bgm_cut15_operation:	return "カットシーン15";
				case Bgm.bgm_cut16_fury:	return "カットシーン16";
				case Bgm.bgm_cut17_march:	return "カットシーン17";
				case Bgm.bgm_cut18_careful:	return "カットシーン18";
				case Bgm.bgm_cut19_sneak:	return "カットシーン19";
				case Bgm.bgm_cut20_fear:	return "カットシーン20";
				case Bgm.bgm_cut21_departure:		return "カットシーン21";
				// The determination tracks are told apart by suffix: the two short cut22 tracks
				// get "Before" and "Short", while bgm_cut23_determination2 is labelled plain
				// "カットシーン22", not 23.
				case Bgm.bgm_cut22_determination_short_Before:	return "カットシーン22Before";
				case Bgm.bgm_cut22_determination_short:	return "カットシーン22Short";
				case Bgm.bgm_cut23_determination2:	return "カットシーン22";
				case Bgm.bgm_cut25_peace:		return "カットシーン25";
				case Bgm.bgm_cut91_openning:		return "カットシーン91";
				case Bgm.bgm_cut92_advance:		return "カットシーン92";
				case Bgm.bgm_cut93_empire:	return "カットシーン93";
				case Bgm.bgm_cut94_emergency:	return "カットシーン94";
				// UI labels number the gacha, step-up and dungeon tracks 1 to 4 from the ui prefix
				// and drop the descriptive part of the name.
				case Bgm.bgm_ui01_gacha1:	return "UI1";
				case Bgm.bgm_ui02_gacha2:	return "UI2";
				case Bgm.bgm_ui03_stepup:	return "UI3";
				case Bgm.bgm_ui04_dungeon:	return "UI4";
				default: throw new System.Exception();
			}
		}
	}
}
