/*
 * Static helpers for the home flow that set up in-app purchases and push notifications once until
 * Reset clears their flags. PurchaseInitialize and NotificationInitialize set their flag before
 * doing any work, so a repeat call returns at once. PurchaseRefresh refreshes only when a pending
 * product exists. UpdatePushReceiveSetting tells the server whether pushes are refused, but only
 * when the server's stored value differs from the local state.
 */
using System.Collections;
using Engine.Common;
using Engine.Platforms.Unity;
using Game.Model.Proxy;
using Game.Network;
using MsgPack;
using Network.Api;
using UnityEngine;
using NotificationService = Engine.Platforms.Unity.NotificationService;

namespace Game.Scene.Home
{
    public class HomeService
    {
        private static bool _purchaseInitialized;

        private static bool _notificationInitialized;

        public HomeService()
        {
        }

        public static void Reset()
        {
            _purchaseInitialized    = false;
            _notificationInitialized= false;
        }

        public static IEnumerator PurchaseInitialize()
        {
            if(_purchaseInitialized)
            {
                yield break;
            }
            // The flag is set before setup finishes, so a second call made meanwhile returns
            // immediately instead of waiting.
            _purchaseInitialized = true;

            bool iapSetup = false;
            var iapRequest = new IAPRequest();
            iapRequest.PurchaseSetup(UserDataProxy.instance.userData.userHcShopItemList,
                (result) =>
                {
                    Debug.Log("PurchaseSetup : " + result);
                    iapSetup = true;
                });
            // Polls every frame until the PurchaseSetup callback sets iapSetup; if the callback
            // never runs, this coroutine never ends.
            while (!iapSetup)
            {
                yield return null;
            }
        }

        public static IEnumerator PurchaseRefresh()
        {
            IAPRequest iapRequest = new IAPRequest();
            if (iapRequest.hasPendingProduct)
            {
                yield return iapRequest.PurchaseRefresh();
            }
        }

        public static IEnumerator NotificationInitialize()
        {
            if(_notificationInitialized)
            {
                yield break;
            }
            _notificationInitialized = true;
            yield return NotificationService.NotificationService.Initialize();

			var token = NotificationService.NotificationService.deviceToken;
			Debug.Log("token : " + token);
			
			// The token is registered only when it is non-empty; the receive setting is synced
			// either way.
			if (!string.IsNullOrEmpty(token))
			{
				var setDeviceRequest = new PushTokenRegistRequest();
				setDeviceRequest.token = token;
				
				yield return RequestProcessor.instance.Request(setDeviceRequest);
			}
			
			yield return UpdatePushReceiveSetting();
        }

        public static IEnumerator UpdatePushReceiveSetting()
        {
            yield return NotificationService.NotificationService.Initialize();

            var token						= NotificationService.NotificationService.deviceToken;
            bool notificationEnabled		= UserDataProxy.instance.pushNotifyInformationEnabled && NotificationService.NotificationService.NotificationEnabled();
            // Refused if the user setting or the device permission is off, or if no token exists;
            // e.g. setting on, permission on and an empty token give refused = true.
            bool refused					= !notificationEnabled || string.IsNullOrEmpty(token);
			Debug.Log("refused : "   + refused);
			Debug.Log("notice_refused : "   + UserDataProxy.instance.user.notice_refused);
            // A request is sent only when the server-side notice_refused differs, so an unchanged
            // state makes no call.
            if (UserDataProxy.instance.user.notice_refused != refused)
            {
                var settingChangeRequest	= new PushReceiveSettingChangeRequest(refused);
                yield return RequestProcessor.instance.Request(settingChangeRequest, ()=>{});
            }
        }
    }
}
