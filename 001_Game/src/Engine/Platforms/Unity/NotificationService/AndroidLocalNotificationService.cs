/*
 * Schedules and cancels Android local notifications through static methods of a Java class reached
 * with AndroidJavaClass, using a fixed pool of five request ids. Registering takes the first id
 * with no pending intent, so at most five notifications can be pending, and a further one is
 * dropped without notice.
 */
using UnityEngine;
using System;

namespace Engine.Platforms.Unity.NotificationService
{
	/// <summary>
	/// 通知呼び出しmanagerAndroid
	/// </summary>
	public class AndroidLocalNotificationService : ILocalNotificationService
	{
		const int NotificationMax = 5;

		const string ClassName = "jp.co.velrovia.notificationservice.LocalNotificationSender";
		const string IconName = "ico_status";

		public void Initialize()
		{
		}

        public void RegisterLocalNotification( DateTime fireData, string body, string title = "" )
        {			
			long fireTimestamp;
			// fireData is treated as UTC and turned into a delay in seconds from now; a past date
			// gives a negative delay.
			fireTimestamp = new DateTimeOffset( fireData, TimeSpan.Zero ).ToUnixTimeSeconds();

			long now;
			now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();

            RegisterLocalNotification( (int)(fireTimestamp - now), body, title ); 
		}

		public void RegisterLocalNotification( int seconds, string body, string title = "" )
		{
            var cl = GetClass();

			for( int i = 0; i < NotificationMax; i++ )
			{
                var has = cl.CallStatic<bool>( "hasPendingIntent", i );
                Debug.Log( i + " : " + has );
                if( !has )
                {
				    cl.CallStatic( "registerLocalNotification", title, body, seconds, i, IconName);
					break;
				}
			}
		}

		/// <summary>
		/// Cancels only the ids that have a pending intent.
		/// </summary>
		public void CancelAllLocalNotifications()
		{
		    var cl = GetClass();

			for( int i = 0; i < NotificationMax; i++ )
			{
				if( cl.CallStatic<bool>( "hasPendingIntent", i ) )  
				{
                    Debug.Log( "Cancel " + i );
				    cl.CallStatic( "cancel", i );
				}
			}
		}

		public bool NotificationEnabled()
		{
            return GetClass().CallStatic<bool>( "notificationEnabled" );
        }

		/// <summary>
		/// A new AndroidJavaClass is created on each call.
		/// </summary>
		AndroidJavaClass GetClass()
		{
			return new AndroidJavaClass( ClassName );
		}
	}
}
