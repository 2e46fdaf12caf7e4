using UnityEngine;
using System.Collections;
using Engine.Common;
using System;

namespace Engine.Platforms.Unity.NotificationService
{
	public class NotificationService
	{
		static bool _initialized;
		static ILocalNotificationService localNotificationService;
		static IRemoteNotificationService remoteNotificationService;

		public static IEnumerator Initialize()
		{
			if( _initialized )
			{
				yield break;
            }

            _initialized = true;

#if UNITY_EDITOR
            localNotificationService = new EditorNotificationService();
            remoteNotificationService = new EditorNotificationService();
#elif UNITY_IOS
            localNotificationService = new IOSLocalNotificationService();
			remoteNotificationService = new IOSRemoteNotificationService();
#elif UNITY_ANDROID
			localNotificationService = new AndroidLocalNotificationService();
			remoteNotificationService = new AndroidRemoteNotificationService();
#endif
        
            localNotificationService.Initialize();
			remoteNotificationService.Initialize();

            yield return new WaitUntil( ()=>remoteNotificationService.tokenReceived );
		}

		public static void RegisterLocalNotification( DateTime fireDate, string body, string title = "" )
		{
			if( !_initialized )
			{
				return;
			}

			localNotificationService.RegisterLocalNotification( fireDate, body, title );
		}

		public static void RegisterLocalNotification( int seconds, string body, string title = "" )
		{
			if( !_initialized )
			{
				return;
			}

			localNotificationService.RegisterLocalNotification( seconds, body, title );
		}

		public static void CancelAllLocalNotifications()
		{
			if( !_initialized )
			{
				return;
			}
			
			localNotificationService.CancelAllLocalNotifications();
		}

		public static bool NotificationEnabled()
		{
			if( !_initialized )
			{
				return false;
			}

			return localNotificationService.NotificationEnabled();
		}

		public static string deviceToken
		{
			get{ 
			
				if( !_initialized )
				{
					return string.Empty;
				}

				return remoteNotificationService.deviceToken;
			}
		}
	}
}
