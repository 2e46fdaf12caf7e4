/*
 * Implements both notification interfaces with no effect, for runs in the editor. Registering and
 * cancelling do nothing, notifications report as disabled, and the token is empty and already
 * marked received so nothing waits on it.
 */
using System;

namespace Engine.Platforms.Unity.NotificationService
{
    public class EditorNotificationService : ILocalNotificationService, IRemoteNotificationService
    {
        public void Initialize()
        {

        }
        public void RegisterLocalNotification( DateTime fireData, string body, string title = "" )
        {
        }

        public void RegisterLocalNotification( int seconds, string body, string title = "" )
        {
        }

        public void CancelAllLocalNotifications()
        {
        }

        public bool NotificationEnabled()
        {
            return false;
        }

		public string deviceToken 
        {
			get {
                return string.Empty; 
            }
		}

		public bool tokenReceived 
        {
			get {
                return true; 
            }
		}
    }
}
