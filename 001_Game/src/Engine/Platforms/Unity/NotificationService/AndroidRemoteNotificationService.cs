/*
 * Sets up Firebase Cloud Messaging on Android and exposes the registration token. Initialize
 * checks Firebase dependencies asynchronously: when they are available it subscribes to token and
 * message events, and otherwise it records an empty token. tokenReceived becomes true once the
 * token arrives or the check fails, and callers poll that flag before reading deviceToken.
 * Incoming messages are only logged.
 */
using UnityEngine;
using Firebase.Messaging;

namespace Engine.Platforms.Unity.NotificationService
{
	public class AndroidRemoteNotificationService : IRemoteNotificationService
	{
		/// <summary>
		/// Null until a token arrives or setup fails; after that it holds the token or
		/// string.Empty.
		/// </summary>
		string _deviceToken;
		/// <summary>
		/// Set in the dependency continuation or in the token callback, and read by polling.
		/// </summary>
		bool _tokenReceived = false;

		public void Initialize ()
		{
			// ContinueWith with no scheduler may run on a thread-pool thread, so the continuation
			// only sets fields, subscribes to events and logs.
			Firebase.FirebaseApp.CheckAndFixDependenciesAsync().ContinueWith(task => {
                if (task.IsFaulted || task.IsCanceled)
                {
                    Debug.LogWarning( "dependency check failed : " + task.Exception );
                    _deviceToken = string.Empty;
                    _tokenReceived = true;
                    return;
                }
                var dependencyStatus = task.Result;
                Debug.Log( "status : " + dependencyStatus );
                // Only an Available status subscribes; tokenReceived then stays false until
                // OnTokenReceived fires.
                if (dependencyStatus == Firebase.DependencyStatus.Available) 
                {
                    FirebaseMessaging.TokenReceived += OnTokenReceived;
                    FirebaseMessaging.MessageReceived += OnMessageReceived;
                } 
                else 
                {
                    // Firebase Unity SDK is not safe to use here.
                    _deviceToken = string.Empty;
                    _tokenReceived = true;
                }
            });
		}

		public bool NotificationEnabled()
		{
			return false;
		}

		public string deviceToken 
        {
			get {
				return _deviceToken;
            }
		}

		public bool tokenReceived
        {
			get {
				return _tokenReceived;
            }
		}
        
        /// <summary>
        /// Each token received replaces the previous one.
        /// </summary>
        public void OnTokenReceived(object sender, TokenReceivedEventArgs token)
        {
            Debug.Log("Received Registration Token");

            _deviceToken = token.Token;
            _tokenReceived = true;

        }
        /// <summary>
        /// Logs the sender, the serialised message and each data pair; nothing else is done with
        /// the message.
        /// </summary>
        public void OnMessageReceived(object sender, MessageReceivedEventArgs e)
        {
            Debug.Log("Received a new message from: " + e.Message.From);

            Debug.Log( "json : " + JsonUtility.ToJson( e, true ) );
            Debug.Log( "json : " + JsonUtility.ToJson( e.Message, true ) );
            
            Debug.Log( e.Message.To );
            Debug.Log( e.Message.TimeToLive );
            Debug.Log( e.Message.Link );
            Debug.Log( e.Message.Priority );
            Debug.Log( e.Message.ErrorDescription );
            Debug.Log( e.Message.MessageId );
            Debug.Log( e.Message.ToString() );
            Debug.Log( e.Message.MessageType );
            
            Debug.Log( e.Message.RawData );
            Debug.Log( e.Message.Data );
            Debug.Log( "json : " + JsonUtility.ToJson( e.Message.Data, true ) );

            foreach( var kvp in e.Message.Data )
            {
                Debug.Log( kvp.Key + " : " + kvp.Value );
            }
            
            Debug.Log( "json : " + JsonUtility.ToJson( e.Message.Notification, true ) );
            // A message without a Notification part stops here, after its data has been logged.
            if( null == e.Message.Notification )
            {
                Debug.LogWarning( "Notification is null" );
                return;
            }

            Debug.Log( e.Message.Notification.Title );
            Debug.Log( e.Message.Notification.Body );
            Debug.Log( e.Message.Notification.Icon );
        }
    }
}
