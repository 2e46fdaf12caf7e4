/*
 * Row data and row view for the Hc history list. HcHistoryRowData holds four display strings:
 * date, type, use and amount. It is either the header captions with index 0, or values from an add
 * or spend log with the caller's index. HcHistoryRowView tints every background by index and
 * copies the strings into its labels in order.
 */
namespace Game.Scene.Menu {
	using Engine.Platforms.Unity;
	using Engine.Platforms.Unity.NGUI;
	using Game.Utility;
	using global::Network.Api;
	using System.Collections.Generic;
	using UnityEngine;

	public class HcHistoryRowData {
		public int index;
		public List<string> values;

		public HcHistoryRowData() {
			index = 0;
			values = new List<string>();
			values.Add("日付");
			values.Add("種類");
			values.Add("用途");
			values.Add("個数");
		}

		public HcHistoryRowData(int index,HcAddLog add_log) {
			this.index = index;
			values = new List<string>();

			values.Add(DateUtility.GetDateTimeStringYYYYMMDD(add_log.added_at));
			values.Add(add_log.hc_type.DisplayName());
			values.Add(add_log.add_type.DisplayName());
			values.Add(add_log.amount.ToString());
		}

		public HcHistoryRowData(int index, HcSpendLog spent) {
			this.index = index;
			values = new List<string>();

			values.Add(DateUtility.GetDateTimeStringYYYYMMDD(spent.spend_at));
			values.Add(spent.hc_type.DisplayName());
			values.Add(spent.spent_type.DisplayName());
			values.Add(spent.amount.ToString());
		}
	}

	public class HcHistoryRowView : InteractionView {
		[SerializeField] private List<UISprite> _bg;
		[SerializeField] private List<UILabel> _element;

		private static Color headerColor = ColorExtension.Hex("EFE0C9FF");
		private static Color oddColor = ColorExtension.Hex("B2A689FF");
		private static Color evenColor= ColorExtension.Hex("D3B68CFF");

		public void Show(HcHistoryRowData data) {
			// Index 0 gets the header color; after that, rows alternate, e.g. index 1 is oddColor
			// and index 2 is evenColor.
			Color setColor = (data.index == 0) ? headerColor : ((data.index % 2 == 0) ? evenColor : oddColor);

			foreach (var br in _bg) {
				br.color = setColor;
			}

			// 値をセットする
			for (int i = 0; i < _element.Count; i++) {
				// Labels are filled by position, so values must have at least as many entries as
				// _element; each constructor supplies four.
				_element[i].text = data.values[i];
			}
		}

	}

}
