/*
 * Opens the battle unit-state list dialog on demand in a test scene. Start activates the listed
 * objects, fades in and runs the initialization. OnGUI draws a 150-pixel button in the top-left
 * corner, and each press pushes a new dialog onto the DialogStack.
 */
using System.Collections;
using System.Collections.Generic;
using Engine.Common;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI.Dialog;
using Game;
using Game.Network;
using Game.Scene;
using Game.Scene.Battle;
using Game.MasterLegacy;
using UnityEngine;

namespace Test
{
	/// <summary>
	/// バトルのダイアログをテストするクラス
	/// </summary>
	public class BattleDialogTest : MonoBehaviour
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

			yield return SingletonBehaviour<ScreenFade>.instance.StartFade(true, Constants.viewTransitDuration);
			yield return Singleton<SyokikaManager>.instance.Syokika(isDummy);
		}

		void OnGUI()
		{
			if(GUI.Button( new Rect(0, 0, 150, 150), "battle")) {
				var view = BattleUnitStateListDialogView.Create ();
				// When the dialog reports a result, the callback pops one entry from the stack.
				SingletonBehaviour<DialogStack>.instance.PushInstance (view, (DialogResult result) => {
					SingletonBehaviour<DialogStack>.instance.Pop (1);
				});
			}			
		}
	}
}
