/*
 * Shows the equipment recipes the player owns in a tabbed list, grouped by the category of the
 * equipment each recipe produces. Initialize rebuilds the three lists from the user's items and
 * the master data, stores the selection callback, then reselects the last tab. Selecting the tab
 * runs OnTab, which passes the matching list to the select view. OnTab also uses the task executor
 * that Start creates, so Start must have run before a tab is selected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Engine.Common;
using Engine.Platforms.Unity.NGUI;
using Engine.Sound;
using Game.Model.Proxy;
using Master;
using Master.Entity;
using Network.Api;
using UnityEngine;

namespace Game.Scene.Equipment
{
	public class EquipmentRecipeView : Game.Scene.UI.ContentsView
	{
		[SerializeField]
		private Game.Scene.UI.TabButtonGroup _tab;
		[SerializeField]
		private EquipmentRecipeSelectView _select;
		private Engine.Common.TaskExecutor _te;
		private System.Collections.Generic.List<Master.Entity.EquipmentRecipe> _weaponRecipe;
		private System.Collections.Generic.List<Master.Entity.EquipmentRecipe> _armorRecipe;
		private System.Collections.Generic.List<Master.Entity.EquipmentRecipe> _accessoryRecipe;
		private System.Action<Master.Entity.EquipmentRecipe> _onSelected;
		/// <summary>
		/// Index of the last tab shown. Initialize reselects it so the view reopens on the same
		/// tab. Start resets it to 0.
		/// </summary>
		private int _recentTab;
		private void Start()
		{
			_te = new Engine.Common.TaskExecutor();
			// Registers OnTab as the callback the tab group invokes with the chosen tab index.
			_tab.Initialize(OnTab, -1);
			_recentTab = 0;
		}

		private void OnTab(int index)
		{
			_recentTab = index;
			System.Collections.Generic.List<Master.Entity.EquipmentRecipe> recipes = null;
			// Indices 0, 1 and 2 map to the weapon, armor and accessory lists. Any other index
			// leaves recipes null, and null is passed to the select view as is.
			switch (index)
			{
			case 0:
				recipes = _weaponRecipe;
				break;
			case 1:
				recipes = _armorRecipe;
				break;
			case 2:
				recipes = _accessoryRecipe;
				break;
			}
			// The first banner callback does nothing. The second plays the OK sound and forwards
			// the banner's recipe to _onSelected, which stays null until Initialize has run. The
			// string argument is handed to the select view unchanged.
			_select.Init(_te, recipes, (RecipeBannerView obj) => { }, (RecipeBannerView obj) =>
			{
				Singleton<SoundPlayer>.instance.PlaySe(SoundPlayer.SeType.se_ok_s, 1f);
				_onSelected(obj.model);
			}, "製作書を所持していません").OnPressAction((InteractionView arg1, Master.Entity.EquipmentRecipe arg2) =>
			{
				Singleton<SoundPlayer>.instance.PlaySe(SoundPlayer.SeType.se_touch, 1f);
			});
		}

		private void BuildRecipe()
		{
			_weaponRecipe = new System.Collections.Generic.List<Master.Entity.EquipmentRecipe>();
			_armorRecipe = new System.Collections.Generic.List<Master.Entity.EquipmentRecipe>();
			_accessoryRecipe = new System.Collections.Generic.List<Master.Entity.EquipmentRecipe>();
			// Recipe master items are fetched once here. Each owned item is then matched against
			// them by id, so owned items that are not recipes are skipped.
			System.Collections.Generic.List<Master.Entity.Item> recipeItems = Master.Items.GetByType(Master.Entity.ItemType.RECIPE);
			foreach (global::Network.Api.UserItem userItem in Singleton<UserDataProxy>.instance.userItems)
			{
				Master.Entity.Item item = recipeItems.Find(r => r.id == userItem.item_id);
				if (item == null)
				{
					continue;
				}
				// param_1 of a recipe item is the key into EquipmentRecipes. An item whose key is
				// missing is logged and skipped, so GetById below is only reached with a known
				// key.
				if (!Master.EquipmentRecipes.Dictionary.ContainsKey(item.param_1))
				{
					UnityEngine.Debug.LogError("Recipe Item " + item.name + " creates invalid Equipment id " + item.param_1);
					continue;
				}
				Master.Entity.EquipmentRecipe recipe = Master.EquipmentRecipes.GetById(item.param_1);
				Master.Entity.Equipment result = recipe.ResultEquipment;
				// A recipe whose result falls in any other category, such as a material, is added
				// to none of the three lists.
				if (result.category == Master.Entity.EquipmentCategory.WEAPON)
				{
					_weaponRecipe.Add(recipe);
				}
				else if (result.category == Master.Entity.EquipmentCategory.PROTECTOR)
				{
					_armorRecipe.Add(recipe);
				}
				else if (result.category == Master.Entity.EquipmentCategory.ACCESSORY)
				{
					_accessoryRecipe.Add(recipe);
				}
			}
			// Each list is ordered by the result's rarity first and the recipe id second, through
			// ListExtension.Sort with its flag set to true.
			_weaponRecipe = ListExtension.Sort(_weaponRecipe, true, new System.Func<Master.Entity.EquipmentRecipe, int>[]
			{
				obj => obj.ResultEquipment.rarity,
				obj => obj.id
			});
			_armorRecipe = ListExtension.Sort(_armorRecipe, true, new System.Func<Master.Entity.EquipmentRecipe, int>[]
			{
				obj => obj.ResultEquipment.rarity,
				obj => obj.id
			});
			_accessoryRecipe = ListExtension.Sort(_accessoryRecipe, true, new System.Func<Master.Entity.EquipmentRecipe, int>[]
			{
				obj => obj.ResultEquipment.rarity,
				obj => obj.id
			});
		}

		public void Initialize(System.Action<Master.Entity.EquipmentRecipe> on_selected)
		{
			// The lists must be rebuilt before the tab is selected, because selecting it runs
			// OnTab, which reads them.
			BuildRecipe();
			_onSelected = on_selected;
			_tab.Select(_recentTab);
		}

		private static UnityEngine.Color inActiveColor = new UnityEngine.Color(0.49411765f, 0.43137255f, 0.38039216f, 1f);
	}
}
