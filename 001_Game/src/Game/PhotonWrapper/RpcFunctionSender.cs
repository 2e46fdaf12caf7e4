/*
 * Singleton that builds RPC headers and hands requests, responses and notifications to
 * PhotonNetworkController. Each request gets a fresh message id from one counter shared by all
 * callers in the process.
 */
using Engine.Common;
using UnityEngine;


namespace Game.PhotonWrapper
{
    namespace RPC
    {
        public class RpcFunctionSender : Singleton<RpcFunctionSender>
        {
            int _idseed;

            private RpcFunctionSender() { }

            /// <summary>
            /// Ids run 1, 2 and upward; after 1,999,999,999 the next increment reaches
            /// 2,000,000,000 and resets to 1, the wrap that RpcCacheStore treats as newer.
            /// </summary>
            int NewMsgId()
            {
                _idseed++;
                if (_idseed >= 2000000000) _idseed = 1;
                return _idseed;
            }

            /// <summary>
            /// parameters[0] must be the received RpcContext. Its masterCall is cleared in place
            /// and the remaining parameters become args, so SendResponse(m, ctx, a, b) sends {a,
            /// b}.
            /// </summary>
            public void SendResponse(int method, params object[] parameters)
            {
                var ctx = parameters[0] as RpcContext;
                ctx.masterCall = false;

                object[] args = new object[parameters.Length - 1];
                System.Array.ConstrainedCopy(parameters, 1, args, 0, parameters.Length - 1);

                PhotonNetworkController.instance.SendResponse(ctx.AsParameter, method, args);
            }

            public void SendNotify(int method, params object[] parameters)
            {
                PhotonNetworkController.instance.SendNotify(method, parameters);
            }

            public void SendRequest(int senderId, int method, params object[] parameters)
            {
                object[] ctx = RpcContext.CreateAsRPCParameter(true, senderId, NewMsgId());
                PhotonNetworkController.instance.SendRequest(ctx, method, parameters);
            }
        }
    }
}
