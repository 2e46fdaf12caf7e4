/*
 * Routes incoming RPC calls to handlers registered through the three setters, identified by an
 * integer method id plus its arguments. Requests are passed on only when this client is the
 * master, while responses and notifications always go straight to their handlers. The handlers
 * should be set before any call arrives.
 */
using Game.PhotonWrapper;
using Game.PhotonWrapper.RPC;
using System;
using UnityEngine;

namespace Game.Battle {
	/// <summary>
	/// RPC用
	/// </summary>
	public class BattleRpcFunctionReciever:IRpcFunctionReciever
	{

		RpcCache _rpcCache = new RpcCache();

		public BattleRpcFunctionReciever() { 
		}

		public RpcCache rpcCache { get { return _rpcCache; } }

		Action<RpcContext,int, object[]> _OnRecieveRequest;
		Action<RpcContext, int, object[]> _OnRecieveResponse;
		Action<int, object[]> _OnRecieveNotify;

		public void SetOnRecieveRequest(Action<RpcContext,int, object[]> func)
		{
			// A null handler is logged as an error but still stored, replacing any earlier one.
			if (func == null) {
				Debug.LogError ("?????");
			}
			_OnRecieveRequest = func;
		}
		public void SetOnRecieveResponse(Action<RpcContext,int, object[]> func)
		{
			if (func == null) {
				Debug.LogError ("?????");
			}
			_OnRecieveResponse = func;
		}
		public void SetOnRecieveNotify(Action<int, object[]> func)
		{
			if (func == null) {
				Debug.LogError ("?????");
			}
			_OnRecieveNotify = func;
		}

		/// <summary>
		/// Read from the network controller singleton on each access, so it reflects the current
		/// master state.
		/// </summary>
		public bool isMaster { get { return PhotonNetworkController.instance.isMaster; } }

		public void RecieveRequest(RpcContext context, int method, params object[] args)
		{
			if (PhotonNetworkController.instance.isMaster) {
				//リクエストへは管理者のみ応答
				_OnRecieveRequest (context, method, args);
			}
		}
		public void RecieveResponse(RpcContext context, int method, params object[] args)
		{
			_OnRecieveResponse (context, method, args);
		}
		public void RecieveNotify(int method, params object[] args)
		{
			_OnRecieveNotify (method, args);
        }
    }
}
