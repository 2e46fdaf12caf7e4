// Stands in for the Firebase Unity SDK (Firebase, Firebase.Messaging): dependencies check as available; no token or message ever arrives.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Firebase
{
    public enum DependencyStatus { Available, UnavailableOther }

    public sealed class FirebaseApp
    {
        public static Task<DependencyStatus> CheckAndFixDependenciesAsync() { return Task.FromResult(DependencyStatus.Available); }
    }
}

namespace Firebase.Messaging
{
    public sealed class FirebaseNotification
    {
        public string Title { get; set; }
        public string Body { get; set; }
        public string Icon { get; set; }
    }

    public sealed class FirebaseMessage
    {
        public string From { get; set; }
        public string To { get; set; }
        public string MessageId { get; set; }
        public string MessageType { get; set; }
        public string Priority { get; set; }
        public string ErrorDescription { get; set; }
        public Uri Link { get; set; }
        public TimeSpan TimeToLive { get; set; }
        public byte[] RawData { get; set; }
        public IDictionary<string, string> Data { get; set; } = new Dictionary<string, string>();
        public FirebaseNotification Notification { get; set; }
    }

    public sealed class TokenReceivedEventArgs : EventArgs
    {
        public string Token { get; private set; }
        public TokenReceivedEventArgs(string token) { Token = token; }
    }

    public sealed class MessageReceivedEventArgs : EventArgs
    {
        public FirebaseMessage Message { get; private set; }
        public MessageReceivedEventArgs(FirebaseMessage msg) { Message = msg; }
    }

    public static class FirebaseMessaging
    {
        // as FCM does for a new listener on a registered device: the token comes at once
        public static event EventHandler<TokenReceivedEventArgs> TokenReceived { add { value?.Invoke(null, new TokenReceivedEventArgs("headless-fcm-token")); } remove { } }
        public static event EventHandler<MessageReceivedEventArgs> MessageReceived;
    }
}
