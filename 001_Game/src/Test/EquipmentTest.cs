/*
 * Starts the game's initialization through SyokikaManager, logs the id and name of each world,
 * then goes to a configured scene and adds a "DEBUG_API" group of debug buttons. Start is a
 * coroutine, so each step waits for Syokika to finish. Each button builds a fresh request on every
 * tap, runs it through RequestProcessor as a coroutine on this component, and logs IsError when
 * the request completes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Engine.Common;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.Debugger;
using Game.Network;
using Network.Api;
using SceneTree;
using UnityEngine;
using Random = System.Random;

namespace Test
{
    public class EquipmentTest : MonoBehaviour
    {
        /// <summary>
        /// Scene path passed to SceneProcessor.Goto once initialization and the world dump are
        /// done.
        /// </summary>
        public string initialScenePath;
        /// <summary>
        /// Passed to Syokika as its only argument.
        /// </summary>
        public bool isDummy;

        private IEnumerator Start()
        {
            yield return Singleton<SyokikaManager>.instance.Syokika(isDummy);
            DumpMaster();
            SingletonBehaviour<SceneProcessor>.instance.Goto(this.initialScenePath);

            DebugInstance debug = SingletonBehaviour<DebugInstance>.instance;

            debug.StartGroup("DEBUG_API");

            // req is captured by the completion callback, so IsError reports on the request built
            // by that same tap.
            debug.Button("AddUnits", (btn) =>
            {
                var req = new DebugAddUnitsRequest(new int[]{1001004,1002004},1,0);
                StartCoroutine(Singleton<RequestProcessor>.instance.Request(req, () =>
                {
                    Debug.Log(req.IsError());
                }));
            });
            debug.Button("AddEquipment", (btn) =>
            {
                var req = new DebugAddEquipmentsRequest(new int[]{101001,101002,101003,101004,201001,201002,201003,401001,503001,503002},2,1,0);
                StartCoroutine(Singleton<RequestProcessor>.instance.Request(req, () =>
                {
                    Debug.Log(req.IsError());
                }));
            });
            debug.Button("Addtem", (btn) =>
            {
                var req = new DebugAddItemsRequest(new int[0], 1);
                StartCoroutine(Singleton<RequestProcessor>.instance.Request(req, () =>
                {
                    Debug.Log(req.IsError());
                }));
            });
            debug.Button("Awaking0", (btn) =>
            {
                // The three Awaking buttons differ only in the third argument (1, 3 or 18). Each
                // reads userUnits[3], so that index must be in range when the button is tapped.
                // The JSON is logged before the request is sent.
                var req = new UnitAwakeRequest(Singleton<Game.Model.Proxy.UserDataProxy>.instance.userUnits[3].user_unit_id, 1, 1,71001);
                Debug.Log(req.ToJson());
                StartCoroutine(Singleton<RequestProcessor>.instance.Request(req, () =>
                {
                    Debug.Log(req.IsError());
                }));
            });
            debug.Button("Awaking1", (btn) =>
            {
                var req = new UnitAwakeRequest(Singleton<Game.Model.Proxy.UserDataProxy>.instance.userUnits[3].user_unit_id, 1, 3,71001);
                Debug.Log(req.ToJson());
                StartCoroutine(Singleton<RequestProcessor>.instance.Request(req, () =>
                {
                    Debug.Log(req.IsError());
                }));
            });
            debug.Button("Awaking2", (btn) =>
            {
                var req = new UnitAwakeRequest(Singleton<Game.Model.Proxy.UserDataProxy>.instance.userUnits[3].user_unit_id, 1, 18,71001);
                Debug.Log(req.ToJson());
                StartCoroutine(Singleton<RequestProcessor>.instance.Request(req, () =>
                {
                    Debug.Log(req.IsError());
                }));
            });
            // Closes the group opened by StartGroup("DEBUG_API"); the buttons above belong to it.
            debug.EndGroup();
        }

        private void DumpMaster()
        {
           Debug.Log("ワールド");
            var list = Game.Model.Proxy.UserWorldsProxy.userWorldProxyDictionary;
            // Logs one "id : name" line per entry, in the dictionary's enumeration order.
            foreach (var p in list.Values)
            {
                Debug.Log(p.world.id +" : " + p.world.name);
            }
        }
    }
}
