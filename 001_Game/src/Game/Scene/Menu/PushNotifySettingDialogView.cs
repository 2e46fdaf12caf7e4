/*
 * Builds the push-notification settings dialog from a prefab and keeps two of its toggles in step
 * with stored preferences. Create loads Prefs, then gives the information and stamina toggles
 * their stored values and their click handlers. Each handler reloads Prefs, writes the new value
 * and saves at once. Only the information handler then also starts
 * HomeService.UpdatePushReceiveSetting.
 */
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI.Dialog;
using Game.Model;
using Game.Scene.Config;
using Game.Scene.UI;
using UnityEngine;
using UnityEngine.UI;
using Game.Scene.Home;
using Network.Api;

namespace Game.Scene.Menu
{
    /// <summary>
    /// プッシュ通知設定ダイアログ
    /// </summary>
    public class PushNotifySettingDialogView : CommonNotifyDialogView
    {
        /// <summary>
        /// お知らせトグルボタン
        /// </summary>
        [SerializeField]
        private ToggleButtonView _informationToggle;
        /// <summary>
        /// スタミナトグルボタン
        /// </summary>
        [SerializeField]
        private ToggleButtonView _staminaToggle;
        /// <summary>
        /// 闘技場対戦トグルボタン
        /// </summary>
        [SerializeField]
        private ToggleButtonView _arenaToggle;

        /// <summary>
        /// プッシュ通知設定ダイアログを作成する
        /// </summary>
        /// <returns>プッシュ通知設定ダイアログ</returns>
        public static PushNotifySettingDialogView Create()
        {
            // push通知の設定
            Prefs.Load();
            
            var result = PrefabInstantiate.Create<PushNotifySettingDialogView>("Scene/Menu/PushNotifySettingDialog");
            // A key with no stored value starts its toggle at 0.
            result._informationToggle.Initialize(Prefs.Get(Constants.pushNotifyKeyInformation, 0),result.OnInformationToggle);
            result._staminaToggle.Initialize(Prefs.Get(Constants.pushNotifyKeyStamina, 0), result.OnStaminaToggle);

            return result;
        }

        // お知らせ系クリック
        private void OnInformationToggle(int toggle)
        {
            // Prefs is reloaded before the change and saved straight after, so the stored value
            // matches the toggle after every click.
            Prefs.Load();
            Prefs.Set(Constants.pushNotifyKeyInformation, toggle);
            Prefs.Save();
            // The coroutine runs on this dialog's MonoBehaviour, so Unity stops it if the dialog's
            // GameObject is destroyed or deactivated before it finishes.
            StartCoroutine(HomeService.UpdatePushReceiveSetting());
        }

        // スタミナ系クリック
        private void OnStaminaToggle(int toggle)
        {
            Prefs.Load();
            Prefs.Set(Constants.pushNotifyKeyStamina, toggle);
            // The stamina setting is only saved locally; no server update is started here.
            Prefs.Save();
        }
        
        // 闘技場系クリック
        private void OnArenaToggle(int toggle)
        {
            return;
        }
    }
}
