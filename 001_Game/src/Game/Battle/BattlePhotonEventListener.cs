/*
 * Adapts the Photon wrapper's connection callbacks for battle code. Most overrides call the base
 * handler first, then forward the event to the public delegate fields and report a Japanese status
 * message through OnPhotonEvent. The local id and room name given to the constructor stay fixed
 * for the listener's lifetime. The room name appears in the create and leave messages and is
 * passed to OnRoomCreated.
 */
using System;
using UnityEngine;
using Game.PhotonWrapper;

namespace Game.Battle {
	
	public class BattlePhotonEventListener:PhotonEventListener
	{
		public Action<PhotonPlayer> OnPlayerConnected;
		public Action OnConnected;
		public Action OnDisonnected;
		public Action<string> OnRoomCreated;
		public Action<string> OnPhotonEvent;

		private int _localId;
		private string _roomName;

		public BattlePhotonEventListener(int localId, string roomName) { 
			_localId = localId;
			_roomName = roomName;
		}

		/// <summary>
		/// Sends a message only when an OnPhotonEvent handler is set.
		/// </summary>
		void Log(string log) {
			if (OnPhotonEvent != null) {
				OnPhotonEvent(log);
			}
		}



		/// <summary>
		/// Returns the id supplied at construction rather than asking the network layer.
		/// </summary>
		public override int LocalId ()
		{
			return _localId;
		}

		public override void OnConnectedToPhoton ()
		{
			base.OnConnectedToPhoton ();
			OnPhotonEvent ("Photonへ接続開始");
		}

		public override void OnFailedToConnectToPhoton (DisconnectCause cause)
		{
			base.OnFailedToConnectToPhoton (cause);
			OnPhotonEvent ("Photonへ接続失敗");
		}

		public override void OnJoinedLobby()
		{
			Debug.Log("OnJoinedLobby");
			OnPhotonEvent ("ロビーに参加");
		}

		public override void OnCreatedRoom()
		{
			base.OnCreatedRoom ();
			Debug.Log("OnCreatedRoom");
			OnPhotonEvent ("部屋< " + _roomName + " >を作成");
			OnRoomCreated (_roomName);
		}

		/// <summary>
		/// OnConnected fires on joining a room, not in OnConnectedToPhoton, which only reports a
		/// status message.
		/// </summary>
		public override void OnJoinedRoom()
		{
			base.OnJoinedRoom ();
			if (OnConnected != null) {
				OnConnected ();
			}
		}

		public override void OnLeftRoom ()
		{
			Debug.Log ("OnLeftRoom");
			base.OnLeftRoom ();
			OnPhotonEvent ("< " + _roomName + " >を退出");
		}

		public override void OnConnectionFail (DisconnectCause cause)
		{
			base.OnConnectionFail (cause);
			OnPhotonEvent ("接続に失敗");
		}

		/// <summary>
		/// Subscribers to OnDisonnected are notified before the disconnect status message is sent.
		/// </summary>
		public override void OnDisconnectedFromPhoton ()
		{
			base.OnDisconnectedFromPhoton ();
			if (OnDisonnected != null) {
				OnDisonnected.Invoke();
			}
			OnPhotonEvent("Photonから切断");
		}

		/// <summary>
		/// 入室時の処理
		/// </summary>
		/// <param name="newPlayer">入ってきたプレイヤー</param>
		public override void OnPhotonPlayerConnected(PhotonPlayer newPlayer)
		{
			Debug.Log ("player connected " + newPlayer.name);
			base.OnPhotonPlayerConnected (newPlayer);
			if (OnPlayerConnected != null) {
				OnPlayerConnected (newPlayer);
			}
			OnPhotonEvent (newPlayer.name + "が接続");
		}

		/// <summary>
		/// 誰かのプロパティが変更された
		/// </summary>
		/// <param name="playerAndUpdatedProps">プロパティを変更したプレイヤーと、変更されたプロパティ</param>
		public override void OnPhotonPlayerPropertiesChanged(object[] playerAndUpdatedProps)
		{
			base.OnPhotonPlayerPropertiesChanged (playerAndUpdatedProps);
		}
	}
}
