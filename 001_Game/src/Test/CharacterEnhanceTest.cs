using Engine.Common;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.Debugger;
using Game;
using Game.Model;
using Game.Model.Proxy;
using Game.Network;
using Game.Scene;
using Game.MasterLegacy;
using Network.Api;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Engine.Platforms.Unity.NGUI.Dialog;

namespace Test
{
	public class CharacterEnhanceTest : MonoBehaviour
	{
		public string[] _types = new string[] { 
			DebugAPIType.SetDebugUpdateUserRequest.ToString(),
			DebugAPIType.SetDebugItems.ToString(),
			DebugAPIType.SetDebugUnits.ToString(),
			DebugAPIType.SetDebugEvoluteUnit.ToString(),
		};

		public bool[] _flags = new bool[Enum.GetValues(typeof(DebugAPIType)).Length];

		public enum DebugAPIType
		{
			SetDebugUpdateUserRequest,
			SetDebugItems,
			SetDebugUnits,
			SetDebugEvoluteUnit,
		}

		IEnumerator Start()
		{
			Debug.Log ("#### CharacterEnhanceTest");

			yield return Singleton<SyokikaManager>.instance.Syokika (false);
			yield return Singleton<MasterHolder>.instance.LoadMasters();
			yield return SingletonBehaviour<ScreenFade>.instance.StartFade (false, 0.1f, null, Constants.depthGlobalMenu - 1);

			DumpMaster ();

			SingletonBehaviour<DebugInstance>.instance.Initialize();
			SingletonBehaviour<DebugInstance>.instance.StartGroup("Scene");
			SingletonBehaviour<DebugInstance>.instance.Button("ユニット・スペック操作", (btn) => {
				SingletonBehaviour<DebugInstance>.instance.Hide();
				SingletonBehaviour<SceneTree.SceneProcessor>.instance.Goto("/Debug/CharacterSelect", SingletonBehaviour<SceneTree.SceneProcessor>.instance.currentScenePath);
			});
			SingletonBehaviour<DebugInstance>.instance.EndGroup();
		}

		IEnumerator DebugApi()
		{

			var index = 0;
			foreach(var flag in _flags) {
				if (flag) {

					var type = (DebugAPIType)Enum.ToObject(typeof(DebugAPIType), index);

					switch(type) {
					case DebugAPIType.SetDebugUpdateUserRequest:
						Singleton<UserDataProxy>.instance.user.free_gem = 9999;
						Singleton<UserDataProxy>.instance.user.gold = 99999;
						yield return Singleton<SyokikaManager>.instance.SetDebugUpdateUserRequest (null);
						break;
					case DebugAPIType.SetDebugItems:
						yield return Singleton<SyokikaManager>.instance.SetItems (new int[0], 99);
						Debug.Log (Singleton<UserDataProxy>.instance.ToJson ());
						break;
					case DebugAPIType.SetDebugUnits:
						yield return Singleton<SyokikaManager> .instance.SetDebugUnits (new int[] {
							1001003
						}, 1, 0);
						Debug.Log (Singleton<UserDataProxy>.instance.ToJson ());
						break;
					case DebugAPIType.SetDebugEvoluteUnit:
						yield return Singleton<SyokikaManager> .instance.SetDebugEvoluteUnit(4308);
						Debug.Log (Singleton<UserDataProxy>.instance.ToJson ());
						break;
					}
				}

				index++;
			}
		}

		void DumpMaster()
		{
			Master.Items.List.ForEach (e => {
			});
		}		

		void Update()
		{
			#if UNITY_EDITOR || UNITY_DEBUG
			{
				SingletonBehaviour<DebugInstance>.instance.IsActive = Input.GetKey(KeyCode.Space);
				SingletonBehaviour<DebugInstance>.instance.Update();
			}
			#endif
		}
	}
}
