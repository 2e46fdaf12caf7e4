/*
 * Shows one unit's six equipment slots (two weapons, two protectors and two accessories) with the
 * unit's name, portrait and role icon, and reports which slot the player selects. Awake wires
 * press, tap and release handlers on every slot. Initialize loads the unit and portrait, rebuilds
 * the slot icons and lock marks, and then replays the last selected slot's tap handler with null.
 * That replay restores the cursor and calls on_tap again without a sound. A slot value below 0
 * means locked, 0 means empty and a positive value is a user equipment id. Pressing a locked slot
 * shows a notice until release.
 */
using UnityEngine;
using System;
using Engine.Common;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI;
using Engine.Platforms.Unity.NGUI.Dialog;
using Engine.Platforms.Unity.Asset;

using Game.Scene.UI;
using Game.Model.Proxy;
using Game.Scene.Chara;
using Network.Api;
using Master;

using Sound=Engine.Sound;

namespace Game.Scene.Equipment
{
	public class UserUnitEquipmentSummaryView : ContentsView
	{
		[SerializeField]
		private UILabel _unitNameLabel;
		[SerializeField]
		private UIWidget _roleIconAnchor;
		[SerializeField]
		private UITexture _portrait;
		[SerializeField]
		private InteractionView _detailButton;
		[SerializeField]
		private UISprite _cursorSprite;
		[SerializeField]
		private GameObject _notice;
		[SerializeField]
		private UISprite _weapon1lock;
		[SerializeField]
		private UISprite _weapon2lock;
		[SerializeField]
		private UISprite _protector1lock;
		[SerializeField]
		private UISprite _protector2lock;
		[SerializeField]
		private UISprite _accessory1lock;
		[SerializeField]
		private UISprite _accessory2lock;
		[SerializeField]
		private InteractionView _weapon1;
		[SerializeField]
		private InteractionView _weapon2;
		[SerializeField]
		private InteractionView _protector1;
		[SerializeField]
		private InteractionView _protector2;
		[SerializeField]
		private InteractionView _accessory1;
		[SerializeField]
		private InteractionView _accessory2;

		private UserEquipmentIconView _weapon1Icon;
		private UserEquipmentIconView _weapon2Icon;
		private UserEquipmentIconView _protector1Icon;
		private UserEquipmentIconView _protector2Icon;
		private UserEquipmentIconView _accessory1Icon;
		private UserEquipmentIconView _accessory2Icon;

		/// <summary>
		/// Set by Initialize and called with the slot the player selects.
		/// </summary>
		private Action<EquipmentSlotType> _onTap;
		private UserUnit _userUnit;
		private UserUnitEquipment _userUnitEquipment;
		/// <summary>
		/// Tap handler of the last selected slot; it starts as weapon 1, and Initialize replays it.
		/// </summary>
		private System.Action<InteractionView> _recent;
		private TaskExecutor _te;
		/// <summary>
		/// While false, the press and tap handlers ignore input, so no sound plays, the cursor does
		/// not move and _onTap is not called.
		/// </summary>
		private bool _enableCursor = true;

		/// <summary>
		/// Portrait asset currently held; it is unloaded before another is loaded and on destroy.
		/// </summary>
		private string _portraitAssetName;
		private RoleIconView _roleIcon;

		protected override void Awake()
		{
			_weapon1.pressedAction += weapon1PressedAction;
			_weapon2.pressedAction += weapon2PressedAction;
			_protector1.pressedAction += protector1PressedAction;
			_protector2.pressedAction += protector2PressedAction;
			_accessory1.pressedAction += accessory1PressedAction;
			_accessory2.pressedAction += accessory2PressedAction;
			
			_weapon1.tappedAction += _weapon1_TappedAction;
			_weapon2.tappedAction += _weapon2_TappedAction;
			_protector1.tappedAction += _protector1_TappedAction;
			_protector2.tappedAction += _protector2_TappedAction;
			_accessory1.tappedAction += _accessory1_TappedAction;
			_accessory2.tappedAction += _accessory2_TappedAction;
			
			// All six slots share one release handler, which only hides the locked-slot notice.
			_weapon1.releasedAction += slotReleaseAction;
			_weapon2.releasedAction += slotReleaseAction;
			_protector1.releasedAction += slotReleaseAction;
			_protector2.releasedAction += slotReleaseAction;
			_accessory1.releasedAction += slotReleaseAction;
			_accessory2.releasedAction += slotReleaseAction;
			
			_detailButton.tappedAction += OnDetail;
			
			// Makes the first Initialize select weapon 1.
			_recent = _weapon1_TappedAction;
			
			_te = new TaskExecutor();

			_notice.SetActive(false);
		}

        private void Update()
        {
            if (_te != null)
            {
                _te.Execute();
            }
        }

		private void OnDestroy()
		{
			if (!string.IsNullOrEmpty(_portraitAssetName)) {
				Singleton<AssetPool>.instance.Unload(_portraitAssetName);
			}
			if (null == _userUnit) {
				return;
			}
		}

		/// <summary>
		/// Destroys the slot's old icon and returns the replacement, or null for an id of 0 or less
		/// (empty or locked). The caller must store the result so the next call can destroy it. The
		/// new icon sits at (-52, 55) from the slot, passes its input on through inputTransfer, and
		/// opens the item's detail dialog on a long tap.
		/// </summary>
		private UserEquipmentIconView SetIcon(long user_equipment_id, UserEquipmentIconView current_icon, InteractionView interaction) {
			if (null != current_icon) {
				UnityEngine.Object.Destroy(current_icon.gameObject);
			}

			if (user_equipment_id <= 0) {
				return null;
			}
         
			var icon = UserEquipmentIconView.CreateSmall();
			var equipment = Singleton<UserDataProxy>.instance.GetUserEquipment(user_equipment_id);

			icon.Initialize(equipment, _te);

			icon.ResetTo(interaction.transform, new Vector2(-52, 55f));
			icon.inputTransfer = interaction;

			icon.longTappedAction += (obj) => {
				icon.ShowDetail(null);
			};

			return icon;
		}

        public void DisableCursor()
        {
            _enableCursor = false;
        }

        public void EnableCursor()
        {
            _enableCursor = true;
        }

		public void Initialize(UserUnitEquipment user_unit_equipment, Action<EquipmentSlotType> on_tap)
		{
			// The portrait stays hidden until the new texture arrives, and the asset from any
			// earlier call is unloaded first.
			_portrait.gameObject.SetActive(false);
			if (!string.IsNullOrEmpty(_portraitAssetName)) {
				Singleton<AssetPool>.instance.Unload(_portraitAssetName);
			}

			gameObject.SetActive(true);
			_userUnitEquipment = user_unit_equipment;
			_onTap = on_tap;
			
			_userUnit = Singleton<UserDataProxy>.instance.GetUserUnit(user_unit_equipment.user_unit_id);
			
			Master.Entity.Unit unit = _userUnit.unitMaster;
			_unitNameLabel.text = unit.name;

			UserCharacterProxy userCharacterProxy = new UserCharacterProxy(_userUnit);
			_portraitAssetName = userCharacterProxy.portraitAssetName;
			_portrait.uvRect = Constants.portraitEquipmentUV;

			// The load completes later, so the callback checks that the portrait still exists
			// before showing it.
			Singleton<AssetPool>.instance.Load(_portraitAssetName, (obj) => {
				if (null == _portrait) {
					return;
				}
				_portrait.mainTexture = obj.asset as Texture;
				_portrait.gameObject.SetActive(true);
			});

			// The role icon is created on the first call and only updated afterwards.
			if (null == _roleIcon) {
				_roleIcon = RoleIconView.Create(userCharacterProxy, _roleIconAnchor.transform, _roleIconAnchor.depth, 3.0f);
			} else {
				_roleIcon.UpdateIcon(userCharacterProxy);
			}
			
			_weapon1Icon = SetIcon(_userUnitEquipment.weapon1, _weapon1Icon, _weapon1);
			_weapon2Icon = SetIcon(_userUnitEquipment.weapon2, _weapon2Icon, _weapon2);
			_protector1Icon = SetIcon(_userUnitEquipment.protector1, _protector1Icon, _protector1);
			_protector2Icon = SetIcon(_userUnitEquipment.protector2, _protector2Icon, _protector2);
			_accessory1Icon = SetIcon(_userUnitEquipment.accessory1, _accessory1Icon, _accessory1);
			_accessory2Icon = SetIcon(_userUnitEquipment.accessory2, _accessory2Icon, _accessory2);
			
			// A lock mark appears only for negative values: -1 shows it, while 0 (empty) and an
			// equipped id hide it.
			_weapon1lock.enabled = ! (0 <= user_unit_equipment.weapon1);
			_weapon2lock.enabled = ! (0 <= user_unit_equipment.weapon2);
			_protector1lock.enabled = ! (0 <= user_unit_equipment.protector1);
			_protector2lock.enabled = ! (0 <= user_unit_equipment.protector2);
			_accessory1lock.enabled = ! (0 <= user_unit_equipment.accessory1);
			_accessory2lock.enabled = ! (0 <= user_unit_equipment.accessory2);
			
			// A null argument means no sound, but the cursor moves and _onTap fires for the
			// remembered slot. If that slot is now locked, its handler falls back to weapon 1.
			_recent(null);
		}

		private void slotReleaseAction(InteractionView obj)
		{
			_notice.SetActive(false);
		}

		/// <summary>
		/// Press feedback: a usable slot (0 or above) plays the touch sound, and a locked one shows
		/// the notice until release. The other five press handlers differ only in the slot they
		/// check.
		/// </summary>
		private void weapon1PressedAction(InteractionView obj)
		{
			if( _enableCursor )
			{
				if (0 <= _userUnitEquipment.weapon1) {
					Singleton<Sound.SoundPlayer>.instance.PlaySe(Sound.SoundPlayer.SeType.se_touch, 1.0f);
				} else {
					_notice.SetActive(true);
				}
			}
		}

		private void weapon2PressedAction(InteractionView obj)
		{
			if( _enableCursor )
			{
				if (0 <= _userUnitEquipment.weapon2) {
					Singleton<Sound.SoundPlayer>.instance.PlaySe(Sound.SoundPlayer.SeType.se_touch, 1.0f);
				} else {
					_notice.SetActive(true);
				}
			}
		}

		private void protector1PressedAction(InteractionView obj)
		{
			if( _enableCursor )
			{
				if (0 <= _userUnitEquipment.protector1) {
					Singleton<Sound.SoundPlayer>.instance.PlaySe(Sound.SoundPlayer.SeType.se_touch, 1.0f);
				} else {
					_notice.SetActive(true);
				}
			}
		}

		private void protector2PressedAction(InteractionView obj)
		{
			if( _enableCursor )
			{
				if (0 <= _userUnitEquipment.protector2) {
					Singleton<Sound.SoundPlayer>.instance.PlaySe(Sound.SoundPlayer.SeType.se_touch, 1.0f);
				} else {
					_notice.SetActive(true);
				}
			}
		}

		private void accessory1PressedAction(InteractionView obj)
		{
			if( _enableCursor )
			{
				if (0 <= _userUnitEquipment.accessory1) {
					Singleton<Sound.SoundPlayer>.instance.PlaySe(Sound.SoundPlayer.SeType.se_touch, 1.0f);
				} else {
					_notice.SetActive(true);
				}
			}
		}

		private void accessory2PressedAction(InteractionView obj)
		{
			if( _enableCursor )
			{
				if (0 <= _userUnitEquipment.accessory2) {
					Singleton<Sound.SoundPlayer>.instance.PlaySe(Sound.SoundPlayer.SeType.se_touch, 1.0f);
				} else {
					_notice.SetActive(true);
				}
			}
		}

		/// <summary>
		/// A locked weapon 1 returns without falling back, so the cursor, _recent and _onTap stay
		/// unchanged.
		/// </summary>
		private void _weapon1_TappedAction(InteractionView obj)
		{
			if( ! _enableCursor )
			{
				return;
			}

			if (_userUnitEquipment.weapon1 < 0){
				return;
			}
			if (null != obj) {	// nullの場合はイベントによるハンドル
				Singleton<Sound.SoundPlayer>.instance.PlaySe(Sound.SoundPlayer.SeType.se_ok_s, 1.0f);
			}
			_onTap(EquipmentSlotType.Weapon1);
			_cursorSprite.transform.position = _weapon1.transform.position;
			_recent = _weapon1_TappedAction;
		}

		private void _weapon2_TappedAction(InteractionView obj)
		{
			if( ! _enableCursor )
			{
				return;
			}

			// A locked slot redirects to weapon 1 with null, so the fallback is silent; the other
			// three slots below follow the same pattern.
			if (_userUnitEquipment.weapon2 < 0){
				_weapon1_TappedAction(null);
				return;
			}
			if (null != obj) {	// nullの場合はイベントによるハンドル
				Singleton<Sound.SoundPlayer>.instance.PlaySe(Sound.SoundPlayer.SeType.se_ok_s, 1.0f);
			}
			_onTap(EquipmentSlotType.Weapon2);
			_cursorSprite.transform.position = _weapon2.transform.position;
			_recent = _weapon2_TappedAction;
		}

		private void _protector1_TappedAction(InteractionView obj)
		{
			if( ! _enableCursor )
			{
				return;
			}

			if (_userUnitEquipment.protector1 < 0){
				_weapon1_TappedAction(null);
				return;
			}
			if (null != obj) {	// nullの場合はイベントによるハンドル
				Singleton<Sound.SoundPlayer>.instance.PlaySe(Sound.SoundPlayer.SeType.se_ok_s, 1.0f);
			}
			_onTap(EquipmentSlotType.Protector1);
			_cursorSprite.transform.position = _protector1.transform.position;
			_recent = _protector1_TappedAction;
		}

		private void _protector2_TappedAction(InteractionView obj)
		{
			if( ! _enableCursor )
			{
				return;
			}

			if (_userUnitEquipment.protector2 < 0){
				_weapon1_TappedAction(null);
				return;
			}
			if (null != obj) {	// nullの場合はイベントによるハンドル
				Singleton<Sound.SoundPlayer>.instance.PlaySe(Sound.SoundPlayer.SeType.se_ok_s, 1.0f);
			}
			_onTap(EquipmentSlotType.Protector2);
			_cursorSprite.transform.position = _protector2.transform.position;
			_recent = _protector2_TappedAction;
		}

		private void _accessory1_TappedAction(InteractionView obj)
		{
			if( ! _enableCursor )
			{
				return;
			}

			if (_userUnitEquipment.accessory1 < 0){
				_weapon1_TappedAction(null);
				return;
			}
			if (null != obj) {	// nullの場合はイベントによるハンドル
				Singleton<Sound.SoundPlayer>.instance.PlaySe(Sound.SoundPlayer.SeType.se_ok_s, 1.0f);
			}
			_onTap(EquipmentSlotType.Accessory1);
			_cursorSprite.transform.position = _accessory1.transform.position;
			_recent = _accessory1_TappedAction;
		}

		private void _accessory2_TappedAction(InteractionView obj)
		{
			if( ! _enableCursor )
			{
				return;
			}

			if (_userUnitEquipment.accessory2 < 0){
				_weapon1_TappedAction(null);
				return;
			}
			if (null != obj) {	// nullの場合はイベントによるハンドル
				Singleton<Sound.SoundPlayer>.instance.PlaySe(Sound.SoundPlayer.SeType.se_ok_s, 1.0f);
			}
			_onTap(EquipmentSlotType.Accessory2);
			_cursorSprite.transform.position = _accessory2.transform.position;
			_recent = _accessory2_TappedAction;
		}

		/// <summary>
		/// Opens the character detail dialog for the unit set by Initialize, and closing it pops
		/// one dialog.
		/// </summary>
		private void OnDetail(InteractionView obj)
		{
			var dialog = CharacterDetailView.Create();
			dialog.Initialize(new UserCharacterProxy(_userUnit));

			SingletonBehaviour<DialogStack>.instance.PushInstance(dialog, (res) => {
				SingletonBehaviour<DialogStack>.instance.Pop(1);
			});
		}
	}
}
