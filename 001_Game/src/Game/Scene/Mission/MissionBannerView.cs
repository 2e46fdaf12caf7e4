/*
 * Shows one mission row from a UserMission: its title, progress text and bar, clear and received
 * markers, reward icon, reward count and time remaining. Init can be called again on the same
 * banner, because it reuses the icon it created the first time and rebinds the icon's tap handler.
 * The claim button appears only when the mission is CLEAR, and the received mask only when it is
 * RECEIVED. Tapping the icon pushes a MaterialDetailDialogView for the same UserMission onto the
 * DialogStack, and that dialog pops itself when closed.
 */
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI;
using Engine.Platforms.Unity.NGUI.Dialog;
using Engine.Sound;
using Engine.Utility;
using Game.Model;
using Game.Model.Proxy;
using Game.Scene.UI;
using Game.Utility;
using Network.Api;
using Master;
using Master.Entity;
using UnityEngine;



namespace Game.Scene.Mission
{
    /// <summary>
    /// ミッション報酬バー
    /// </summary>
    public class MissionBannerView : InteractionView
    {
        /// <summary>アイコンアンカー</summary>
        [SerializeField]
        private UIWidget _iconAnchor;
        /// <summary>タイトル</summary>
        [SerializeField]
        private UILabel _title;
        /// <summary>背景スプライト</summary>
        [SerializeField]
        private UISprite _bgSpr;
        /// <summary>クリア</summary>
        [SerializeField]
        private UISprite _clearSpr;
        /// <summary>達成条件</summary>
        [SerializeField]
        private UILabel _progressLabel;
        /// <summary>達成スプライト</summary>
        [SerializeField]
        private UISprite _progressSpr;
        /// <summary>ボタンオブジェ</summary>
        [SerializeField]
        private Transform _button;
        /// <summary>素材数</summary>
        [SerializeField]
        private UILabel _countLabel;
        /// <summary>期限</summary>
        [SerializeField]
        private UILabel _expire;
        /// <summary>受取済みマスク</summary>
        [SerializeField]
        private UISprite _mask;
        /// <summary>アイコン</summary>
        private InventoryIconView _icon;
        /// <summary>ミッション</summary>
        private UserMission _userMission;


        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="user_mission">ミッション</param>
        public void Init(UserMission user_mission)
        {
            _userMission = user_mission;

            // _userMission is kept so that the icon tap handler can pass it to the detail dialog.
            _title.text = _userMission.mission.name;
            _clearSpr.enabled = _userMission.status == UserMissionStatusType.CLEAR;
            // The shown value is capped to the range 0 to condition_value. For example, value 7
            // with condition 5 shows "5/5", and a negative value shows "0/5".
            _progressLabel.text = Mathf.Clamp((float)_userMission.value, 0, (float)_userMission.condition_value) + "/" + _userMission.condition_value;
            // The bar is stretched horizontally by the ratio, capped at 0 to 1. For example, value
            // 3 with condition 4 gives an X scale of 0.75, and value 9 with condition 4 gives 1.
            _progressSpr.transform.localScale = new Vector3(Mathf.Clamp01((float)_userMission.value / (float)_userMission.condition_value), 1, 1);
            _button.gameObject.SetActive(_userMission.status == UserMissionStatusType.CLEAR);
            _mask.enabled = _userMission.status == UserMissionStatusType.RECEIVED;

            // アイコン
            if (null == _icon)
            {
                _icon = InventoryIconView.Create(_iconAnchor);
                // In NGUI, a higher depth is drawn on top, so the icon appears above its anchor
                // widget.
                _icon.depth = _iconAnchor.depth + 1;
            }
            var inventory_proxy = new InventoryProxy(_userMission.mission.item_type, _userMission.mission.item_id, _userMission.mission.item_value);
            _icon.Initialize(inventory_proxy);
            // ClearAction runs before the handler is added, so a reused icon is not left with
            // handlers from an earlier Init.
            _icon.ClearAction();
            _icon.tappedAction += _icon_TappedAction;

            // 素材数 
            if (_userMission.mission.item_type == ShopItemType.EQUIPMENT ||
                _userMission.mission.item_type == ShopItemType.UNIT)
            {
                _countLabel.gameObject.SetActive(false);
            }
            else
            {
                _countLabel.gameObject.SetActive(true);

                _countLabel.text = "x" + _userMission.mission.item_value;
            }
            
            // 期限
            if (DateUtility.IsEver(_userMission.mission.end_date))
            {
                _expire.gameObject.SetActive(false);
            }
            else
            {
                _expire.gameObject.SetActive(true);
                // The remaining time is written once, when Init runs. Nothing here refreshes it
                // later.
                _expire.text = "残り" + Game.Utility.DateUtility.GetRemainingTimeShortString(_userMission.mission.end_date);
            }
        }

        /// <summary>
        /// アイコンタップ時
        /// </summary>
        /// <param name="iv"></param>
        private void _icon_TappedAction(InteractionView iv)
        {
            var materialDetalDialog = MaterialDetailDialogView.Create();
            
            // The dialog is given the whole UserMission, not just the reward item.
            materialDetalDialog.Initialize(_userMission);

            SingletonBehaviour<DialogStack>.instance.PushInstance(materialDetalDialog, obj =>
            {
                SingletonBehaviour<DialogStack>.instance.Pop();
            });
        }
        
    }
}
