/*
 * Notify dialog listing received lucky-box rewards, one line per reward: a name, a full-width gap,
 * the amount and a unit suffix, with trailing newlines trimmed.
 */
namespace Game.Scene.Luckybox {
	using Engine.Platforms.Unity;
	using Engine.Platforms.Unity.NGUI;
	using Engine.Platforms.Unity.NGUI.Dialog;
	using Game.Scene.UI;
	using Master.Entity;
	using System.Collections.Generic;
	using UnityEngine;

	public class LuckyboxRecieveDialogView : CommonNotifyDialogView {
		[SerializeField] private UILabel _lines;

		public static LuckyboxRecieveDialogView Create () {
			var view = PrefabInstantiate.Create<LuckyboxRecieveDialogView>("Scene/Luckybox/LuckyboxRecieveDialog");

			return view;
		}

		public void Initialize (List<LuckyBoxReward> rewards) {
			string text = string.Empty;

			foreach (var entry in rewards) {
				// A type with no case adds only a newline, leaving a blank line. TrimEnd removes
				// every trailing newline, so blank lines at the end disappear but ones in the
				// middle stay.
				switch (entry.item_type) {
				case ShopItemType.EQUIPMENT:
					text += Master.Equipments.GetById(entry.item_id).name + "　　" + entry.item_value + "個";
					break;
				case ShopItemType.HC:
					text += Constants.gemName + "　　" + entry.item_value + "個";
					break;
				case ShopItemType.ITEM:
					text += Master.Items.GetById(entry.item_id).name + "　　" + entry.item_value + "個";
					break;
				case ShopItemType.SC:
					// SC lines get no unit suffix, unlike the other types.
					text += Constants.scName + "　　" + entry.item_value + "";
					break;
				case ShopItemType.UNIT:
					text += Master.Units.GetById(entry.item_id).name + "　　" + entry.item_value + "人";
					break;
				}
				text += "\n";
			}
			text = text.TrimEnd('\n');
			_lines.text = text;

		}
	}

}
