/*
 * Receives RPC traffic from PhotonNetworkController and passes it to every registered receiver. A
 * request is cached in each receiver's rpcCache, but only receivers reporting isMaster run it, and
 * only when their cache accepted it as new. A response first clears the matching cache entry in
 * each receiver and is then delivered. A notification goes straight to all receivers with no
 * caching.
 */
using Game.PhotonWrapper.RPC;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Game.PhotonWrapper
{
    public class RpcFunctionRecieverProxy : MonoBehaviour, IPhotonRPCFunctions
    {
        public const string strAcknowledge = "Acknowledge";
        protected bool _initialized;
        protected List<IRpcFunctionReciever> _recievers = new List<IRpcFunctionReciever>();

        public void Initialize()
        {
            if (!_initialized)
                _initialized = true;
        }

        public void AddFunctionReciever(IRpcFunctionReciever r)
        {
            _recievers.Add(r);
            Debug.Log("AddFunctionReciever " + _recievers.Count);
        }

        public void RemoveFunctionReciever(IRpcFunctionReciever r)
        {
            _recievers.Remove(r);
            Debug.Log("RemoveFunctionReciever " + _recievers.Count);
        }

        public void RecieveRequest(object[] src, int method, params object[] args)
        {
            // One RpcContext wraps src and is shared by all receivers, so a change one receiver
            // makes to it, such as to masterCall, is seen by the rest.
            var ctx = new RpcContext(src);

            // 모든 리시버에게 RPC 전달 
            foreach (var t in _recievers) // RPC메시지 캐시에 추가
            {
                // Non-master receivers still cache the request and hold it until the response
                // removes it.
                bool needInvocation = t.rpcCache.Add(ctx, method, args);
                if (t.isMaster) // 호스트일때에만 RPC를 처리합니다. 
                {
                    if (needInvocation)
                    {
                        t.RecieveRequest(ctx, method, args); // 원격호출
                    }
                }
            }
        }

        public void RecieveResponse(object[] src, int method, params object[] args)
        {
            var ctx = new RpcContext(src);
            // 모든 리시버에게 RPC 전달
            foreach (var t in _recievers) // RPC메시지 캐시에서 제거
            {
                t.rpcCache.Remove(ctx);
                t.RecieveResponse(ctx, method, args); // 원격호출
            }
        }

        public void RecieveNotify(int method, params object[] args)
        {
            // 모든 리시버에게 RPC 전달 
            foreach (var t in _recievers)
            {
                t.RecieveNotify(method, args); // 원격호출
            }
        }
    }
}
