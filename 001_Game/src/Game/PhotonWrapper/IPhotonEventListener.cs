/*
 * Receives Photon networking events. These cover connecting to Photon and the master server,
 * entering and leaving the lobby, and creating, joining and leaving rooms. They also cover room
 * list and friend list updates, the connection limit and authentication failures. Failure
 * callbacks carry either a DisconnectCause or an object array holding code and message. Player
 * property changes, ownership requests and master client switches arrive with the objects they
 * concern.
 */
using UnityEngine;
using Game.PhotonWrapper;



namespace Game.PhotonWrapper
{
	public interface IPhotonEventListener
	{
		int LocalId();

		//----------------------------------------
		//default
		//----------------------------------------
		void OnConnectedToPhoton(); //ロビー:接続完了
		void OnLeftRoom();			//ゲーム:退出完了
		void OnDisconnectedFromPhoton();//未使用
		void OnJoinedLobby();		//ロビー:退出が完了
		void OnLeftLobby();			//未使用

		void OnCreatedRoom();		//ロビー:ルーム作成完了
		void OnReceivedRoomListUpdate();	//ロビー:ルームリスト更新完了
		/// <summary>
		/// This name is overloaded further down with a codeAndMsg array, so an implementer must
		/// provide both forms.
		/// </summary>
		void OnPhotonRandomJoinFailed();	//未使用

		void OnJoinedRoom();		//ルーム:接続完了後に呼び出し
		void OnConnectedToMaster();	//ロビー:マスターサーバーに接続
		void OnPhotonMaxCccuReached();	//ロビー:接続数が最大値になった

		void OnUpdatedFriendList();	//ロビー:フレンドリスト

		void OnCustomAuthenticationFailed( string debugMessage ); //認証系:認証に失敗した時


		void OnPhotonPlayerPropertiesChanged( object[] playerAndUpdatedProps ); //プレイヤーのプロパティが変更された際に呼ばれます。主にプレイヤーがクエストを開始して待機する時に使用します。

		void OnOwnershipRequest( object[] viewAndPlayer ); //発行者の変更
		void OnMasterClientSwitched( PhotonPlayer newMasterClient );//マスタークライアント変更


		//----------------------------------------
		//引数あり
		//----------------------------------------
		//ロビー
		void OnConnectionFail( DisconnectCause cause ); //クエスト開始
		void OnFailedToConnectToPhoton( DisconnectCause cause ); //未使用

		//ルーム
		void OnPhotonJoinRoomFailed( object[] codeAndMsg ); //クエスト開始

		//ロビー
		void OnPhotonCreateRoomFailed( object[] codeAndMsg ); //クエスト開始

		//未使用
		void OnPhotonRandomJoinFailed( object[] codeAndMsg );
	}
}
