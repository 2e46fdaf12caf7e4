/*
 * Fans out Photon callbacks to a set of registered listeners. The callback methods are private and
 * named after the Photon events, so they are reached by name-based message dispatch on this
 * MonoBehaviour rather than by direct calls. Each one wraps the matching listener call in a lambda
 * and hands it to Call, which runs it once per registered listener. Listeners are kept in a
 * dictionary keyed by LocalId, so at most one listener per id receives events. The parameterless
 * failure overloads forward null as the code-and-message array.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Game.PhotonWrapper
{
    // 포톤 이벤트 옵져버
    public class PhotonObserver : MonoBehaviour {

        #region cache
        static Action<IPhotonEventListener> cdf;
        static Action<IPhotonEventListener> cdg;
        static Action<IPhotonEventListener> cdh;
        static Action<IPhotonEventListener> cdi;
        static Action<IPhotonEventListener> cdj;
        static Action<IPhotonEventListener> cdk;
        static Action<IPhotonEventListener> cdl;
        static Action<IPhotonEventListener> cdm;
        static Action<IPhotonEventListener> cdn;
        static Action<IPhotonEventListener> cdo;
        static Action<IPhotonEventListener> cdp;
        static Action<IPhotonEventListener> cdq;
        static Action<IPhotonEventListener> cdr;
        static Action<IPhotonEventListener> cds;
        #endregion

        #region nochange
        /// <summary>
        /// Dictionary enumeration order is not defined, so listeners can't rely on being called in
        /// any particular order.
        /// </summary>
        Dictionary<int, IPhotonEventListener> _eventListeners = new Dictionary<int, IPhotonEventListener>();

        /// <summary>
        /// Replaces rather than duplicates. If any listener already holds el's id, that entry is
        /// removed by the same id and el is added, so the last one added wins. A null el throws
        /// when LocalId is called.
        /// </summary>
        public void AddListener(IPhotonEventListener el) 
        {
            if (_eventListeners.ContainsKey(el.LocalId()))
                RemoveListener(el);
            _eventListeners.Add(el.LocalId(), el);
        }

        /// <summary>
        /// Removes whichever listener holds el's id, even if it is a different object; an id with
        /// no entry is ignored.
        /// </summary>
        public void RemoveListener(IPhotonEventListener el) 
        {
            _eventListeners.Remove(el.LocalId());
        }

        /// <summary>
        /// Adding or removing listeners from inside callee makes the dictionary enumerator throw
        /// InvalidOperationException, so such changes must wait until Call returns.
        /// </summary>
        public void Call(Action<IPhotonEventListener> callee) 
        {
            foreach (var t in _eventListeners)
                callee(t.Value);
        }
        #endregion

        #region photon handler
        void OnConnectedToPhoton() 
        {
            Call((IPhotonEventListener el) => { el.OnConnectedToPhoton(); });
        }

        void OnLeftRoom()
        {
            Call((IPhotonEventListener el) => { el.OnLeftRoom(); });
        }

        void OnMasterClientSwitched(PhotonPlayer newMasterClient)
        {
            Call((IPhotonEventListener el) => { el.OnMasterClientSwitched(newMasterClient); });
        }

        /// <summary>
        /// Passes null so listeners get the same signature whether or not Photon supplied an error
        /// code and message.
        /// </summary>
        void OnPhotonCreateRoomFailed()
        {
            Call((IPhotonEventListener el) => { el.OnPhotonCreateRoomFailed(null); });
        }

        void OnPhotonCreateRoomFailed(object[] codeAndMsg)
        {
            Call((IPhotonEventListener el) => { el.OnPhotonCreateRoomFailed(codeAndMsg); });
        }

        void OnPhotonJoinRoomFailed() 
        {
            Call((IPhotonEventListener el) => { el.OnPhotonJoinRoomFailed(null); });
        }

        void OnPhotonJoinRoomFailed(object[] codeAndMsg)
        {
            Call((IPhotonEventListener el) => { el.OnPhotonJoinRoomFailed(codeAndMsg); });
        }

        void OnCreatedRoom()
        {
            Call((IPhotonEventListener el) => { el.OnCreatedRoom(); });
        }

        void OnJoinedLobby()
        {
            Call((IPhotonEventListener el) => { el.OnJoinedLobby(); });
        }

        void OnLeftLobby()
        {
            Call((IPhotonEventListener el) => { el.OnLeftLobby(); });
        }

        void OnDisconnectedFromPhoton()
        {
            Call((IPhotonEventListener el) => { el.OnDisconnectedFromPhoton(); });
        }

        void OnConnectionFail(DisconnectCause cause)
        {
            Call((IPhotonEventListener el) => { el.OnConnectionFail(cause); });
        }

        void OnFailedToConnectToPhoton(DisconnectCause cause)
        {
            Call((IPhotonEventListener el) => { el.OnFailedToConnectToPhoton(cause); });
        }

        void OnReceivedRoomListUpdate()
        {
            Call((IPhotonEventListener el) => { el.OnReceivedRoomListUpdate(); });
        }
        
        void OnJoinedRoom()
        {
            Call((IPhotonEventListener el) => { el.OnJoinedRoom(); });
        }

        void OnPhotonPlayerConnected(PhotonPlayer newPlayer)
        {
        }

        void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer)
        {
        }

        void OnPhotonRandomJoinFailed()
        {
            Call((IPhotonEventListener el) => { el.OnPhotonRandomJoinFailed(null); });
        }

        void OnPhotonRandomJoinFailed(object[] codeAndMsg)
        {
            Call((IPhotonEventListener el) => { el.OnPhotonRandomJoinFailed(codeAndMsg); });
        }

        void OnConnectedToMaster()
        {
            Call((IPhotonEventListener el) => { el.OnConnectedToMaster(); });
        }

        void OnPhotonMaxCccuReached()
        {
            Call((IPhotonEventListener el) => { el.OnPhotonMaxCccuReached(); });
        }

        void OnPhotonCustomRoomPropertiesChanged(Hashtable propertiesThatChanged)
        {
        }

        /// <summary>
        /// The array must hold at least two elements, with the player at index 0 and its changed
        /// properties at index 1, or the indexing throws. Listeners receive the whole array
        /// unchanged.
        /// </summary>
        void OnPhotonPlayerPropertiesChanged(object[] playerAndUpdatedProps)
        {
            PhotonPlayer player = playerAndUpdatedProps[0] as PhotonPlayer;
            Hashtable playerProps = playerAndUpdatedProps[1] as Hashtable;
            Call((IPhotonEventListener el) => { el.OnPhotonPlayerPropertiesChanged(playerAndUpdatedProps); });
        }

        void OnUpdatedFriendList()
        {
            Call((IPhotonEventListener el) => { el.OnUpdatedFriendList(); });
        }

        void OnCustomAuthenticationFailed(string debugMessage)
        {
            Call((IPhotonEventListener el) => { el.OnCustomAuthenticationFailed(debugMessage); });
        }
        #endregion
    }
}
