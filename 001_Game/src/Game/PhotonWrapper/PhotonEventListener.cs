/*
 * Logs Photon networking callbacks as Unity warnings and lets other code subscribe to connection
 * failures. Subclasses can override any of its virtual callbacks. Every callback except
 * OnMasterClientSwitched passes its own method name, found by reflection at run time, to
 * debugPrint. The player connect and disconnect callbacks also pass the player ID.
 * OnConnectionFail is the only callback that forwards to the subscribers added through
 * AddDisconnectedEvent; OnDisconnectedFromPhoton and OnFailedToConnectToPhoton only log.
 */
using System;
using System.Collections;
using System.Reflection;
using UnityEngine;

namespace Game.PhotonWrapper
{
    public class PhotonEventListener : IPhotonEventListener
    {
        public PhotonEventListener() { }

        /// <summary>
        /// Multicast delegate holding the disconnect subscribers. It is null while none are
        /// registered, which is why OnConnectionFail checks it before invoking.
        /// </summary>
        Action<DisconnectCause> _onDisconnected;

        /// <summary>
        /// Adding the same handler twice makes it run twice per failure. Each removal takes off one
        /// occurrence, the last one added.
        /// </summary>
        public void AddDisconnectedEvent(Action<DisconnectCause> e)
        {
            _onDisconnected += e;
        }

        public void RemoveDisconnectedEvent(Action<DisconnectCause> e)
        {
            _onDisconnected -= e;
        }

        /// <summary>
        /// Builds "PhotonNetworkResponce : " followed by str and then each extra argument's text
        /// prefixed with "|". For example, str "OnPhotonPlayerConnected" with args {3} logs
        /// "PhotonNetworkResponce : OnPhotonPlayerConnected|3", and with no args only the name
        /// follows the prefix.
        /// </summary>
        void debugPrint(string str, params object[] args)
        {
            string buf = string.Empty;
            foreach (var t in args)
                buf += "|" + t.ToString();
            UnityEngine.Debug.LogWarning("PhotonNetworkResponce : " + str + buf);
        }

        /// <summary>
        /// Key under which PhotonObserver files this listener. Every subclass that doesn't override
        /// it returns 1, so two such listeners share one slot and the later AddListener replaces
        /// the earlier one.
        /// </summary>
        public virtual int LocalId() 
        {
            return 1;
        }

        public virtual void OnConnectedToPhoton() {
            debugPrint(MethodBase.GetCurrentMethod().Name);
        }

        public virtual void OnLeftRoom()
        {
            debugPrint(MethodBase.GetCurrentMethod().Name);
        }

        public virtual void OnDisconnectedFromPhoton()
        {
            debugPrint(MethodBase.GetCurrentMethod().Name);
        }

        public virtual void OnJoinedLobby()
        {
            debugPrint(MethodBase.GetCurrentMethod().Name);
        }

        public virtual void OnLeftLobby()
        {
            debugPrint(MethodBase.GetCurrentMethod().Name);
        }

        public virtual void OnCreatedRoom()
        {
            debugPrint(MethodBase.GetCurrentMethod().Name);
        }

        public virtual void OnReceivedRoomListUpdate()
        {
            debugPrint(MethodBase.GetCurrentMethod().Name);
        }

        public virtual void OnPhotonRandomJoinFailed()
        {
            debugPrint(MethodBase.GetCurrentMethod().Name);
        }

        public virtual void OnJoinedRoom()
        {
            debugPrint(MethodBase.GetCurrentMethod().Name);
        }

        public virtual void OnPhotonPlayerConnected(PhotonPlayer newPlayer)
        {
            debugPrint(MethodBase.GetCurrentMethod().Name, newPlayer.ID);
        }

        public virtual void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer)
        {
            debugPrint(MethodBase.GetCurrentMethod().Name, otherPlayer.ID);
        }

        public virtual void OnConnectedToMaster()
        {
            debugPrint(MethodBase.GetCurrentMethod().Name);
        }

        public virtual void OnPhotonMaxCccuReached()
        {
            debugPrint(MethodBase.GetCurrentMethod().Name);
        }

        public virtual void OnPhotonCustomRoomPropertiesChanged(Hashtable propertiesThatChanged)
        {
            debugPrint(MethodBase.GetCurrentMethod().Name);
        }

        public virtual void OnPhotonPlayerPropertiesChanged(object[] playerAndUpdatedProps)
        {
            debugPrint(MethodBase.GetCurrentMethod().Name);
        }

        public virtual void OnUpdatedFriendList()
        {
            debugPrint(MethodBase.GetCurrentMethod().Name);
        }

        public virtual void OnCustomAuthenticationFailed(string debugMessage)
        {
            debugPrint(MethodBase.GetCurrentMethod().Name);
        }

        public virtual void OnOwnershipRequest(object[] viewAndPlayer)
        {
            debugPrint(MethodBase.GetCurrentMethod().Name);
        }

        public virtual void OnMasterClientSwitched(PhotonPlayer newMasterClient)
        {
        }

        public virtual void OnConnectionFail(DisconnectCause cause)
        {
            debugPrint(MethodBase.GetCurrentMethod().Name);
            // Subscribers get the cause after the log line is written; nothing is invoked when
            // none are registered.
            if (_onDisconnected != null) _onDisconnected(cause);
        }

        public virtual void OnFailedToConnectToPhoton(DisconnectCause cause)
        {
            debugPrint(MethodBase.GetCurrentMethod().Name);
        }

        public virtual void OnPhotonJoinRoomFailed(object[] codeAndMsg)
        {
            debugPrint(MethodBase.GetCurrentMethod().Name);
        }

        public virtual void OnPhotonCreateRoomFailed(object[] codeAndMsg)
        {
            debugPrint(MethodBase.GetCurrentMethod().Name);
        }

        public virtual void OnPhotonRandomJoinFailed(object[] codeAndMsg)
        {
            debugPrint(MethodBase.GetCurrentMethod().Name);
        }
    }
}
