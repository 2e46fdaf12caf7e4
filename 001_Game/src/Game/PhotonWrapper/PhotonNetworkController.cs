/*
 * Singleton front end that RpcFunctionSender calls for requests, responses and notifications. When
 * passThrough is true, each call goes straight to rpcFunctions in the same process. When it is
 * false, the shown code sends nothing.
 */
using Engine.Common;
using UnityEngine;
using Game.PhotonWrapper.RPC;

namespace Game.PhotonWrapper
{
    public class PhotonNetworkController : Singleton<PhotonNetworkController>
    {
        public bool passThrough = false;
        /// <summary>
        /// Must be assigned before passThrough is turned on, because every Send method dereferences
        /// it then.
        /// </summary>
        public IPhotonRPCFunctions rpcFunctions;

        private PhotonNetworkController() { }

        float gameVersion = 0.1f; // 게임 버전
        int dataSendRate = 10; // 초당 데이터 전송량

        public bool isMaster
        {
            get
            {
                return !passThrough || true;
            }
        }

        /// <summary>
        /// parameters must be laid out as a context array, a boxed int method and an argument
        /// array; any other type at index 1 fails the int cast.
        /// </summary>
        public void SendResponse(params object[] parameters)
        {
            if (passThrough)
                rpcFunctions.RecieveResponse(parameters[0] as object[], (int)parameters[1], parameters[2] as object[]);
        }

        public void SendNotify(params object[] parameters)
        {
            if (passThrough)
                rpcFunctions.RecieveNotify((int)parameters[0], parameters[1] as object[]);
        }

        public void SendRequest(params object[] parameters)
        {
            if (passThrough) 
                rpcFunctions.RecieveRequest(parameters[0] as object[], (int)parameters[1], parameters[2] as object[]);
        }
    }
}
