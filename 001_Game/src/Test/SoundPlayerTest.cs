/*
 * A sound test screen that loads preferences and initializes SoundPlayer. It then reads a
 * comma-separated cue-sheet file under the data path and sorts its rows into static BGM and SE
 * lists by their fourth field. OnGUI draws one scrollable button per BGM entry that plays it, plus
 * a button that stops both BGM and SE.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Engine.Common;
using Engine.Platforms.Unity;
using Engine.Sound;
using UnityEngine.SceneManagement;
using System.IO;

namespace Test
{
	public class SoundPlayerTest : MonoBehaviour
	{
		public static List<KeyValuePair<string, string>> bgmList;
		public static List<KeyValuePair<string, string>> seList;
		Vector2 _scrollPos;

		IEnumerator Start()
		{
			Prefs.Load();

			bgmList = new List<KeyValuePair<string, string>>();
			seList = new List<KeyValuePair<string, string>>();
			// サウンドプレイヤー初期化
			yield return SoundPlayer.instance.Initialize();

			string [] cri = File.ReadAllLines(Application.dataPath + "/A3Nene/cri_cuesheet_info.txt");
			foreach (var line in cri)
			{
				// Reading split[3] needs at least four fields per line; field 1 becomes the key
				// and field 2 the value, and both are later passed to PlayBgm.
				var split = line.Split(new char[]{','});
				// Rows whose fourth field is neither "bgm" nor "se" are ignored.
				if (split[3] == "bgm")
				{
					bgmList.Add(new KeyValuePair<string, string>(split[1], split[2]));
				}
				else if (split[3] == "se")
				{
					seList.Add(new KeyValuePair<string, string>(split[1], split[2]));
				}
			}

		}

		private void Update()
		{
		}

		void OnGUI ()
		{
			_scrollPos = GUILayout.BeginScrollView(_scrollPos);
			foreach (var e in bgmList)
			{
				if (GUILayout.Button(e.Value))
				{
					SoundPlayer.instance.PlayBgm(e.Key, e.Value);
				}
			}

			GUILayout.EndScrollView();

			// 再生停止
			if (GUILayout.Button("停止"))
			{
				SoundPlayer.instance.StopBgm();
				SoundPlayer.instance.StopSe();
			}
		}
	}
}
