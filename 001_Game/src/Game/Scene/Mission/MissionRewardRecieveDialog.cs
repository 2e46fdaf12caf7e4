/*
 * Shows the rewards of just-received missions. For a single mission it builds one InventoryProxy
 * from the mission's item type, id and value and shows it in an icon under _iconAnchor. For
 * several missions it writes a text summary grouped by inventory type and creates no icon. The
 * summary walks the InventoryType values in declaration order and writes one line for each type
 * that has a nonzero amount.
 */
using System.Collections.Generic;
using System.Text;

using UnityEngine;

using Engine;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI;
using Engine.Platforms.Unity.NGUI.Dialog;

using Game.Model.Proxy;
using Game.Scene.UI;
using Game.Utility;

using Master;

using Network.Api;

namespace Game.Scene.Mission
{
	public class MissionRewardRecieveDialog : CommonNotifyDialogView
	{
		[SerializeField]
		private UIWidget _iconAnchor;
		[SerializeField]
		private UILabel _text;

		/// <summary>
		/// The icon is created once, and its kind is chosen by the first inventory it shows. A
		/// later Initialize on the same dialog reuses that kind.
		/// </summary>
		private InventoryIconView _icon;

		public static MissionRewardRecieveDialog Create()
		{
			return PrefabInstantiate.Create<MissionRewardRecieveDialog>("Scene/Mission/MissionRewardRecieveDialog");
		}

		public void Initialize(UserMission user_mission)
		{
			Initialize(new List<UserMission> { user_mission });
		}

		public void Initialize(List<UserMission> user_mission)
		{
			InventoryProxy inventoryProxy;

			// Two or more missions take the text path and return early, so the icon code below
			// runs only for a single mission.
			if(1 < user_mission.Count)
			{
				List<InventoryProxy> item_list = new List<InventoryProxy>();
				foreach (var mission in user_mission)
				{
					item_list.Add(new InventoryProxy(mission.mission));
				}

				_text.text = GetRecieveText(item_list);
				return;
			}
			else
			{
				inventoryProxy = new InventoryProxy(user_mission[0].mission.item_type, user_mission[0].mission.item_id, user_mission[0].mission.item_value);
			}

			if(null == _icon)
			{
				// Equipment and unit rewards use the plain icon; all other types use
				// CreateCountable2.
				if (inventoryProxy.type == InventoryProxy.InventoryType.EQUIPMENT || inventoryProxy.type == InventoryProxy.InventoryType.UNIT)
				{
					_icon = InventoryIconView.Create( _iconAnchor );
				}
				else
				{
					_icon = InventoryIconView.CreateCountable2( _iconAnchor );
				}
			}
			_icon.Initialize( inventoryProxy );
		}

		/// <summary>
		/// 報酬受け取りダイアログのテキスト整形
		/// テキストは以下3パターン
		/// 　1種類:  【獲得したアイテム名】  アイテム数 「アイテム単位」
		///		例   "　宝石　　5個"
		///   
		/// 2種類以上の場合は、獲得アイテムが「ゴールド」か「宝石」なら「ゴールド宝石」と最初に表示して
		/// 次に[ユニット][装備]の順でまとめてを獲得数でを表示する
		///		例   "ゴールド　1000
		///		　　宝石　　　　100"
		///		
		/// 同じアイテムを獲得する場合は【獲得したアイテム名】と獲得数を加算して表示する
		/// 　		例　複数ユニット："ユニット"
		///				複数装備："装備"
		///			    経験値"100"
		///			    ドロップ"120"
		/// 
		/// 					↓下記まとめて表示
		/// 		ユニット　16
		/// 		装備　　　20
		/// 		経験値　　100
		/// 			  　　50
		/// 　　		ドロップ　120
		///     
		///     上記ルールを複数行文章にして返す
		///     
		/// 		"パンジー　5
		///		  装備　　１
		///		  経験値　150"
		/// 
		/// </summary>
		private string GetRecieveText(List<InventoryProxy> inventoryProxyList)
		{
			// A null or empty list gives an empty string, and one entry gives "name quantity"
			// followed by its label.
			if(inventoryProxyList.IsNullOrEmpty())
			{
				return string.Empty;
			}

			if(inventoryProxyList.Count == 1)
			{
				InventoryProxy inventoryProxy = inventoryProxyList[0];
				return string.Format("{0} {1}{2}", inventoryProxy.name, inventoryProxy.quantity, inventoryProxy.GetLabel());
			}

			InventoriesProxy inventoriesProxy = new InventoriesProxy( inventoryProxyList );
			StringBuilder textStringBuilder = new StringBuilder();
			int inventoryQuantity = 0;
			string format = "";

			foreach (InventoryProxy.InventoryType type in System.Enum.GetValues(typeof(InventoryProxy.InventoryType)))
			{
				if (type == InventoryProxy.InventoryType.NONE)
				{
					continue;
				}

				// Gold and gem lines show GetInventoryQuantity. Every other type shows
				// GetInventoryCount with the 点 suffix, so a count of 3 equipment reads as the type
				// name followed by "3点".
				if (type == InventoryProxy.InventoryType.GOLD || type == InventoryProxy.InventoryType.GEM)
				{
					inventoryQuantity = inventoriesProxy.GetInventoryQuantity(type);
					format = "{0} {1}";
				}
				else
				{
					inventoryQuantity = inventoriesProxy.GetInventoryCount(type);
					format = "{0} {1}点";
				}

				// Types with a zero amount get no line.
				if (inventoryQuantity == 0)
				{
					continue;
				}

				textStringBuilder.AppendLine(string.Format(format, type.GetName(), inventoryQuantity));
			}

			// Strips the final line break that AppendLine leaves after the last entry.
			return textStringBuilder.ToString().TrimEnd('\n');
		}
	}
}
