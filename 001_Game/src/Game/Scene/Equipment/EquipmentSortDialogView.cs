/*
 * Supplies the sort and filter commands used by the equipment list's sort dialog. Each nested
 * command gives a display name, a short name and a key function over UserEquipment. SortFactory
 * and FilterFactory map the dialog's option indices to commands and fall back to DefaultSort and
 * NullSort. Descending orders are built by negating numeric keys. Filters give matching items -1
 * and all others 0, so matches get the lower key. A null entry gets negative infinity, or an empty
 * string for the name sort, as its key.
 */
using System;
using Engine.Common;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI;
using Game.Model.Proxy;
using Game.Scene.UI;
using Master;
using Network.Api;
using UnityEngine;

namespace Game.Scene.Equipment
{
	public class EquipmentSortDialogView : Game.Scene.UI.SortDialog<global::Network.Api.UserEquipment>
	{
		/// <summary>
		/// Orders by equipment_id and has an empty short name. SortFactory returns it for any index
		/// outside 0 to 5.
		/// </summary>
		public class DefaultSort : Game.Scene.UI.SortCommand<global::Network.Api.UserEquipment>
		{
			public override string name
			{
				get
				{
					return "デフォルト";
				}
			}
			public override string shortName
			{
				get
				{
					return string.Empty;
				}
			}
			public override System.Func<global::Network.Api.UserEquipment, object> method
			{
				get
				{
					return arg => arg == null ? float.NegativeInfinity : arg.equipment_id;
				}
			}
		}

		/// <summary>
		/// Gives every item the key 0, so no item is favored. FilterFactory returns it for any
		/// index outside 0 to 5.
		/// </summary>
		public class NullSort : Game.Scene.UI.SortCommand<global::Network.Api.UserEquipment>
		{
			public override string name
			{
				get
				{
					return string.Empty;
				}
			}
			public override string shortName
			{
				get
				{
					return string.Empty;
				}
			}
			public override System.Func<global::Network.Api.UserEquipment, object> method
			{
				get
				{
					return arg => 0;
				}
			}
		}

		/// <summary>
		/// Negating the level turns an ascending order into highest level first. For example,
		/// levels 5 and 12 become -5 and -12, and -12 sorts first.
		/// </summary>
		public class LevelHighSort : Game.Scene.UI.SortCommand<global::Network.Api.UserEquipment>
		{
			public override string name
			{
				get
				{
					return "レベル高";
				}
			}
			public override string shortName
			{
				get
				{
					return "レベル高";
				}
			}
			public override System.Func<global::Network.Api.UserEquipment, object> method
			{
				get
				{
					return arg => arg == null ? float.NegativeInfinity : -arg.level;
				}
			}
		}

		/// <summary>
		/// Uses the raw level, so an ascending order puts the lowest level first.
		/// </summary>
		public class LevelLowSort : Game.Scene.UI.SortCommand<global::Network.Api.UserEquipment>
		{
			public override string name
			{
				get
				{
					return "レベル低";
				}
			}
			public override string shortName
			{
				get
				{
					return "レベル低";
				}
			}
			public override System.Func<global::Network.Api.UserEquipment, object> method
			{
				get
				{
					return arg => arg == null ? float.NegativeInfinity : arg.level;
				}
			}
		}

		/// <summary>
		/// Negated rarity puts the highest rarity first, in the same way as LevelHighSort.
		/// </summary>
		public class RareHighSort : Game.Scene.UI.SortCommand<global::Network.Api.UserEquipment>
		{
			public override string name
			{
				get
				{
					return "レア高";
				}
			}
			public override string shortName
			{
				get
				{
					return "レア高";
				}
			}
			public override System.Func<global::Network.Api.UserEquipment, object> method
			{
				get
				{
					return arg => arg == null ? float.NegativeInfinity : -arg.Equipment.rarity;
				}
			}
		}

		/// <summary>
		/// Uses the raw rarity, so an ascending order puts the lowest rarity first.
		/// </summary>
		public class RareLowSort : Game.Scene.UI.SortCommand<global::Network.Api.UserEquipment>
		{
			public override string name
			{
				get
				{
					return "レア低";
				}
			}
			public override string shortName
			{
				get
				{
					return "レア低";
				}
			}
			public override System.Func<global::Network.Api.UserEquipment, object> method
			{
				get
				{
					return arg => arg == null ? float.NegativeInfinity : arg.Equipment.rarity;
				}
			}
		}

		/// <summary>
		/// The key is the equipment's name string. A null entry gets an empty string, so keys stay
		/// strings.
		/// </summary>
		public class WordSort : Game.Scene.UI.SortCommand<global::Network.Api.UserEquipment>
		{
			public override string name
			{
				get
				{
					return "50音";
				}
			}
			public override string shortName
			{
				get
				{
					return "50音";
				}
			}
			public override System.Func<global::Network.Api.UserEquipment, object> method
			{
				get
				{
					return arg => arg == null ? string.Empty : arg.Equipment.name;
				}
			}
		}

		/// <summary>
		/// The key is user_equipment_id.
		/// </summary>
		public class GetSort : Game.Scene.UI.SortCommand<global::Network.Api.UserEquipment>
		{
			public override string name
			{
				get
				{
					return "入手";
				}
			}
			public override string shortName
			{
				get
				{
					return "入手";
				}
			}
			public override System.Func<global::Network.Api.UserEquipment, object> method
			{
				get
				{
					return arg => arg == null ? float.NegativeInfinity : arg.user_equipment_id;
				}
			}
		}

		/// <summary>
		/// Weapons get -1 and everything else gets 0.
		/// </summary>
		public class WeaponSort : Game.Scene.UI.SortCommand<global::Network.Api.UserEquipment>
		{
			public override string name
			{
				get
				{
					return "武器";
				}
			}
			public override string shortName
			{
				get
				{
					return "武器";
				}
			}
			public override System.Func<global::Network.Api.UserEquipment, object> method
			{
				get
				{
					return arg => arg == null ? float.NegativeInfinity : (arg.Equipment.category == Master.Entity.EquipmentCategory.WEAPON ? -1 : 0);
				}
			}
		}

		/// <summary>
		/// Protector-category equipment gets -1 and everything else gets 0.
		/// </summary>
		public class ProtectorSort : Game.Scene.UI.SortCommand<global::Network.Api.UserEquipment>
		{
			public override string name
			{
				get
				{
					return "防具";
				}
			}
			public override string shortName
			{
				get
				{
					return "防具";
				}
			}
			public override System.Func<global::Network.Api.UserEquipment, object> method
			{
				get
				{
					return arg => arg == null ? float.NegativeInfinity : (arg.Equipment.category == Master.Entity.EquipmentCategory.PROTECTOR ? -1 : 0);
				}
			}
		}

		/// <summary>
		/// Accessory-category equipment gets -1 and everything else gets 0.
		/// </summary>
		public class AccessorySort : Game.Scene.UI.SortCommand<global::Network.Api.UserEquipment>
		{
			public override string name
			{
				get
				{
					return "アクセサリ";
				}
			}
			public override string shortName
			{
				get
				{
					return "アクセサリ";
				}
			}
			public override System.Func<global::Network.Api.UserEquipment, object> method
			{
				get
				{
					return arg => arg == null ? float.NegativeInfinity : (arg.Equipment.category == Master.Entity.EquipmentCategory.ACCESSORY ? -1 : 0);
				}
			}
		}

		/// <summary>
		/// Any of the three material categories, whether armor, weapon or accessory material, gets
		/// -1.
		/// </summary>
		public class EnhancerSort : Game.Scene.UI.SortCommand<global::Network.Api.UserEquipment>
		{
			public override string name
			{
				get
				{
					return "強化素材";
				}
			}
			public override string shortName
			{
				get
				{
					return "強化素材";
				}
			}
			public override System.Func<global::Network.Api.UserEquipment, object> method
			{
				get
				{
					return arg => arg == null ? float.NegativeInfinity : (arg.Equipment.category == Master.Entity.EquipmentCategory.MATERIAL_ARMOR || arg.Equipment.category == Master.Entity.EquipmentCategory.MATERIAL_WEAPON || arg.Equipment.category == Master.Entity.EquipmentCategory.MATERIAL_ACCESSORY ? -1 : 0);
				}
			}
		}

		/// <summary>
		/// A positive user_unit_id gets -1, so equipment assigned to a unit gets the lower key.
		/// </summary>
		public class EquipSort : Game.Scene.UI.SortCommand<global::Network.Api.UserEquipment>
		{
			public override string name
			{
				get
				{
					return "装備中";
				}
			}
			public override string shortName
			{
				get
				{
					return "装備中";
				}
			}
			public override System.Func<global::Network.Api.UserEquipment, object> method
			{
				get
				{
					return arg => arg == null ? float.NegativeInfinity : (0L < arg.user_unit_id ? -1 : 0);
				}
			}
		}

		/// <summary>
		/// The inverse of EquipSort: a user_unit_id of 0 or less gets -1.
		/// </summary>
		public class FreeSort : Game.Scene.UI.SortCommand<global::Network.Api.UserEquipment>
		{
			public override string name
			{
				get
				{
					return "未装備";
				}
			}
			public override string shortName
			{
				get
				{
					return "未装備";
				}
			}
			public override System.Func<global::Network.Api.UserEquipment, object> method
			{
				get
				{
					return arg => arg == null ? float.NegativeInfinity : (0L < arg.user_unit_id ? 0 : -1);
				}
			}
		}

		public static EquipmentSortDialogView Prefab()
		{
			// Resources.Load returns null if no asset of this type exists at the path.
			return Resources.Load<EquipmentSortDialogView>("Scene/Equipment/EquipmentSortDialog");
		}

		/// <summary>
		/// Sort option indices 0 to 5 select level high, level low, name, rarity high, rarity low
		/// and user_equipment_id. Any other index, negative ones included, yields DefaultSort.
		/// </summary>
		protected override Game.Scene.UI.SortCommand<global::Network.Api.UserEquipment> SortFactory(int index)
		{
			switch (index)
			{
			case 0:
				return new LevelHighSort();
			case 1:
				return new LevelLowSort();
			case 2:
				return new WordSort();
			case 3:
				return new RareHighSort();
			case 4:
				return new RareLowSort();
			case 5:
				return new GetSort();
			default:
				return new DefaultSort();
			}
		}

		/// <summary>
		/// Filter option indices 0 to 5 select weapon, protector, accessory, material, assigned and
		/// unassigned. Any other index yields NullSort, which matches nothing in particular.
		/// </summary>
		protected override Game.Scene.UI.SortCommand<global::Network.Api.UserEquipment> FilterFactory(int index)
		{
			switch (index)
			{
			case 0:
				return new WeaponSort();
			case 1:
				return new ProtectorSort();
			case 2:
				return new AccessorySort();
			case 3:
				return new EnhancerSort();
			case 4:
				return new EquipSort();
			case 5:
				return new FreeSort();
			default:
				return new NullSort();
			}
		}

		/// <summary>
		/// Key prefix handed to the base class for the sort setting. It differs from filterKey, so
		/// the sort and filter values are kept under separate keys.
		/// </summary>
		protected override string sortKey
		{
			get
			{
				return "equipment_sort_";
			}
		}
		protected override string filterKey
		{
			get
			{
				return "equipment_filter_";
			}
		}
	}
}
