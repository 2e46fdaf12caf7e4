/*
 * Displays one user equipment item as an inventory icon and opens its detail dialog. The static
 * factories clone a large or small prefab from Resources. Initialize caches the item's id, record
 * and master entry, sets the optional lock, equipped and name widgets, fills rarity and level, and
 * loads the icon texture asynchronously from the shared asset pool. ShowDetail needs Initialize
 * first, because id 0 makes it return at once. The lock callback it passes to the dialog updates
 * the cached record and the lock sprite.
 */
using UnityEngine;
using Engine.Common;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.Asset;
using Engine.Platforms.Unity.NGUI;
using Engine.Platforms.Unity.NGUI.Dialog;
using Game.Scene.UI;
using Network.Api;
using Game.Model.Proxy;
using Master;

namespace Game.Scene.Equipment
{
	public class UserEquipmentIconView : InteractionView, IInventoryIconView<UserEquipment>
	{
		[SerializeField]
		private RarityIconView _rarityIconView;
		[SerializeField]
		private UILabel _LvValue;
		[SerializeField]
		private UITexture _texture;
		[SerializeField]
		private UISprite _lockedIcon;
		[SerializeField]
		private UILabel _NameLabel;
		[SerializeField]
		private UISprite _equippedIcon;
		[SerializeField]
		private UISprite _black;
		
		private long _userEquipmentId;
		private UserEquipment _userEquipment;
		private Master.Entity.Equipment _equipment;

		/// <summary>
		/// Each call clones the prefab into a new, active object; the summary views in this
		/// document destroy the previous icon before creating another.
		/// </summary>
		public static UserEquipmentIconView CreateLarge()
		{
			var original = Resources.Load<UserEquipmentIconView>("Scene/UI/InventoryIcon/UserEquipmentIconLarge");
			var it = MonoBehaviour.Instantiate(original);
			it.SetActive(true);
			return it;
		}

		public static UserEquipmentIconView CreateSmall()
		{
			var original = Resources.Load<UserEquipmentIconView>("Scene/UI/InventoryIcon/UserEquipmentIconSmall");
			var it = MonoBehaviour.Instantiate(original);
			it.SetActive(true);
			return it;
		}

		public long userEquipmentId {
			get {
				return this._userEquipmentId;
			}
		}

		/// <summary>
		/// Unlike _userEquipment, this is looked up from UserDataProxy by id on every read, so it
		/// reflects changes made after Initialize.
		/// </summary>
		public UserEquipment model {
			get {
				return Singleton<UserDataProxy>.instance.GetUserEquipment(this._userEquipmentId);
			}
		}

		public void Initialize(UserEquipment user_equipment, TaskExecutor te = null) {
			_userEquipmentId = user_equipment.user_equipment_id;
			_userEquipment = user_equipment;
			_equipment = user_equipment.Equipment;

			// Lock, equipped and name widgets are null-checked, so a prefab may leave them
			// unassigned; rarity, level and texture are used without checks and must be assigned.
			if (null != _lockedIcon) {
				_lockedIcon.enabled = user_equipment.locked;
			}

			if (null != _equippedIcon) {
				// A positive user_unit_id means a unit wears the item; 0 or less hides the
				// equipped mark.
				_equippedIcon.enabled = 0 < user_equipment.user_unit_id;
			}

			if (null != _NameLabel) {
				_NameLabel.text = Master.Equipments.GetById(user_equipment.equipment_id).name;
			}

			// レアリティ
			_rarityIconView.UpdateRarity(_equipment.rarity);

			_LvValue.text = user_equipment.level.ToString();

			// Cleared first so an icon that is initialized again does not show the previous item's
			// texture while the new one loads.
			_texture.mainTexture = null;

			if (!string.IsNullOrEmpty(_equipment.iconAssetName)) {
				// The load finishes later, possibly after this view is destroyed, hence the
				// texture check; if the bundle has no asset of that name, the texture stays empty.
				Singleton<AssetPool>.instance.Load(Master.Entity.Equipment.iconAssetBundleName, ((obj) => {
					if (!obj.assets.ContainsKey(_equipment.iconAssetName)) {
						return;
					}
					if (null == _texture) {
						return;
					}
					_texture.mainTexture = obj.assets[_equipment.iconAssetName] as Texture;
				}));
			}
		}

		/// <summary>
		/// The dialog gets OnLocked to refresh this icon and on_locked for the caller, and closing
		/// it pops exactly one dialog.
		/// </summary>
		public void ShowDetail(System.Action<bool> on_locked = null) {
			if (0 == _userEquipmentId) {
				return;
			}

			var dialog = UserEquipmentDetailView.Create(model, OnLocked, on_locked);

			SingletonBehaviour<DialogStack>.instance.PushInstance(dialog, (obj) => {
				SingletonBehaviour<DialogStack>.instance.Pop(1);
			});
		}

		private void OnLocked(bool locked) {
			_userEquipment.locked = locked;

			if (null != _lockedIcon) {
				_lockedIcon.enabled = locked;
			}
		}

		/// <summary>
		/// Disable shows the dark overlay over the icon and Enable hides it.
		/// </summary>
		public void Disable() {
			_black.enabled = true;
		}

		public void Enable() {
			_black.enabled = false;
		}

		public void ResetTo(Transform parent) {
			this.transform.ResetTo(parent);
		}

		/// <summary>
		/// The offset is added in local space after reparenting; for example, (-52, 55) puts the
		/// icon 52 units left of and 55 units above the parent's origin.
		/// </summary>
		public void ResetTo(Transform parent, Vector2 offset) {
			this.transform.ResetTo(parent);
			this.transform.localPosition += new Vector3(offset.x, offset.y, 0);
		}
	}
}
