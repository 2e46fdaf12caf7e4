/*
 * Sets up an arena test scene. Start activates the assigned objects, fades the screen, runs the
 * SyokikaManager initialization with isDummy, logs master data and goes to the "/Arena" path. It
 * then adds a "DEBUG_API" debug group whose two buttons send debug requests through
 * RequestProcessor and log whether each one failed. Each yield waits for the previous coroutine,
 * so these steps run in this order.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Engine.Common;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.Debugger;
using Network.Api;
using Game;
using Game.Network;
using Game.Scene;
using Game.Scene.Arena;
using Game.Model;
using Game.Model.Proxy;
using Game.MasterLegacy;


namespace Test
{
	public class ArenaTopTest : MonoBehaviour
	{
		public bool isDummy;

		#pragma warning disable 0649

		[SerializeField]
		List<GameObject> _testGameObjets;

		#pragma warning restore 0649

		IEnumerator Start ()
		{
			// アクティブにしないとqueryされない
			foreach (GameObject o in _testGameObjets)
			{
				o.SetActive(true);
			}

			yield return SingletonBehaviour<ScreenFade>.instance.StartFade (true, Constants.viewTransitDuration);

			// DumpMaster reads the Master lists only after this initialization coroutine has
			// finished.
			yield return Singleton<SyokikaManager> .instance.Syokika (isDummy);
			DumpMaster();
			SingletonBehaviour<SceneTree.SceneProcessor>.instance.Goto ("/Arena");

			SingletonBehaviour<DebugInstance>.instance.StartGroup("DEBUG_API");
			// Every button between StartGroup and EndGroup belongs to the "DEBUG_API" group. Each
			// press starts its own request coroutine, and its callback logs the IsError result
			// once that request completes.
			SingletonBehaviour<DebugInstance>.instance.Button("AddUnits", btn => {
				var request = new DebugAddUnitsRequest(new int[]{}, 1, 0);
				StartCoroutine(Singleton<RequestProcessor>.instance.Request(request, ()=>
					{
						Debug.Log(request.IsError());
					}
				));
			});

			SingletonBehaviour<DebugInstance>.instance.Button("OpenQuests", btn => {
				var request = new DebugOpenQuestsRequest(new int[]{});
				StartCoroutine(Singleton<RequestProcessor>.instance.Request(request, ()=>
					{
						Debug.Log(request.IsError());
					}
				));
			});
			SingletonBehaviour<DebugInstance>.instance.EndGroup();
		}

		/// <summary>
		/// Logs each arena spec as JSON and each constant as name:value_int.
		/// </summary>
		void DumpMaster()
		{
			Debug.Log("ArenaSpecs");
			Master.ArenaSpecs.List.ForEach(a => Debug.Log(JsonUtility.ToJson(a)));

			Debug.Log("Consts");
			Master.Consts.List.ForEach(a => Debug.Log(a.name + ":" + a.value_int));
		}
	}
}
