/*
 * Start loads the CRI data locally, then loads each listed cue sheet in turn. OnGUI draws one
 * button per sheet name, and pressing it passes that name to CriPlayer.instance.Se.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Engine.Platforms.Unity.CRI;
using Engine.Common;


namespace Test
{
	public class CriTest : MonoBehaviour
	{
		private IEnumerator Start()
		{
			yield return Singleton<CriLoader>.instance.LocalLoad();

			var sheetList = Singleton<CriLoader>.instance.SheetList();
			foreach (var sheet in sheetList)
			{
				yield return Singleton<CriLoader>.instance.LoadCueSheet(sheet);
			}
		}

		private void OnGUI()
		{
			var sheetList = Singleton<CriLoader>.instance.SheetList();
			foreach (var sheet in sheetList)
			{
				if (GUILayout.Button(sheet))
				{
					CriPlayer.instance.Se(sheet);
				}
			}
		}
	}
}
