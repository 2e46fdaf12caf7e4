/*
 * Caches incoming RPC requests per sender so they can be handled later, and drops stale ones by
 * message id. RpcContext wraps the three-element header array {masterCall, uuid, msgid}. RpcCache
 * keeps one RpcCacheStore per uuid, and each store keeps pending entries by msgid plus the highest
 * msgid answered so far. A request is accepted only if its msgid is newer than that mark, and
 * answering it through Remove both drops the entry and advances the mark.
 */
using Engine.Common;
using System.Collections.Generic;
using UnityEngine;

namespace Game.PhotonWrapper
{
    namespace RPC
    {
        public class RpcCacheEntry
        {
            RpcContext _ctx;
            int _method;
            object[] _args;

            public RpcCacheEntry(RpcContext ctx, int m, object[] a)
            {
                _ctx = ctx;
                _method = m;
                _args = a;
            }

            public RpcContext context { get { return _ctx; } }
            public int method { get { return _method; } }
            public object[] args { get { return _args; } }
        }

        public class RpcCacheStore
        {
            int _last_recv_msgid;
            Dictionary<int, RpcCacheEntry> entries = new Dictionary<int, RpcCacheEntry>();

            public Dictionary<int, RpcCacheEntry> Entries 
            {
                get { return entries; }
            }

            // 수신
            public bool Add(RpcContext ctx, int method, object[] args)
            {
                // In a new store the mark is 0, so msgid 1 is accepted and msgid 0 is rejected,
                // because an equal id counts as older.
                if (IsOlderMsgid(ctx.msgid))
                {
                    Debug.LogWarning("old msg received:" + ctx.msgid + "|" + _last_recv_msgid);
                    return false;
                }
                // A second request with the same msgid that arrives before that id is removed
                // makes Dictionary.Add throw ArgumentException.
                entries.Add(ctx.msgid, new RpcCacheEntry(ctx, method, args));
                return true;
            }

            // 응답 송신
            public void Remove(int msgid)
            {
                entries.Remove(msgid);
                // The mark only moves forward: with it at 10, Remove(8) leaves 10 and Remove(12)
                // sets 12.
                if (!IsOlderMsgid(msgid))
                    _last_recv_msgid = msgid;
            }

            public static bool IsFormerMsgIdOlder(int id1, int id2)
            {
                // Treats a small id that follows a huge one as newer, matching the sender's wrap
                // from 2,000,000,000 back to 1. For example, id1 5 against id2 1,999,999,999
                // returns false, while 5 against 7 and 7 against 7 both return true.
                if (id1 < 10000000 && id2 > 1990000000)
                    return false;
                if (id1 > id2)
                    return false;
                return true;
            }

            protected bool IsOlderMsgid(int msgid)
            {
                return IsFormerMsgIdOlder(msgid, _last_recv_msgid);
            }
            
        }

        public class RpcCache
        {
            Dictionary<int, RpcCacheStore> _pool = new Dictionary<int, RpcCacheStore>();

            // 유한상태머신에서 처리할 수 있도록 메시지를 캐시해둡니다
            public bool Add(RpcContext ctx, int method, object[] args)
            {
                RpcCacheStore store;
                if (!_pool.TryGetValue(ctx.uuid, out store))
                {
                    store = new RpcCacheStore();
                    _pool.Add(ctx.uuid, store);
                }

                return store.Add(ctx, method, args);
            }

            public void Remove(RpcContext ctx)
            {
                RpcCacheStore store;
                if (_pool.TryGetValue(ctx.uuid, out store))
                {
                    store.Remove(ctx.msgid);
                }
            }

            /// <summary>
            /// Discarding the store also discards its mark, so a later request from this uuid is
            /// checked against 0 again.
            /// </summary>
            public void RemoveById(int uuid)
            {
                _pool.Remove(uuid);
            }

            /// <summary>
            /// iter must not add to or remove from the cache while this runs, since both loops
            /// enumerate live dictionaries.
            /// </summary>
            public void Each(System.Action<RpcContext, int, object[]> iter)
            {
                foreach (var t in _pool)
                    foreach (var i in t.Value.Entries)
                        iter(i.Value.context, i.Value.method, i.Value.args);
            }
        }

        public class RpcContext
        {
            object[] _src;

            public RpcContext(object[] src)
            {
                _src = src;
            }

            /// <summary>
            /// The setter writes into the wrapped array itself, so AsParameter and every context
            /// sharing that array see the change.
            /// </summary>
            public bool masterCall
            {
                get { return (bool)_src[0]; }
                set { _src[0] = value; }
            }

            public int uuid { get { return (int)_src[1]; } }
            public int msgid { get { return (int)_src[2]; } }
            public object[] AsParameter { get { return _src; } }

            public static object[] CreateAsRPCParameter(bool masterCall, int uuid, int msgid)
            {
                return new object[] { masterCall, uuid, msgid };
            }
        }
    }

}
