/*
 * A world map test driver. Start switches one set of objects off and another on, hooks the map
 * tap, and runs SyokikaManager's initialization, which uses dummy data when isDummy is set. It
 * then dumps master and user world data to the log and goes to "/WorldMap". Finally it builds a
 * debug group with two buttons that send debug API requests and log whether each returned an
 * error. Tapping the map moves the icon to the tap point and shows its rounded coordinates.
 * FlagMap lays out a 5x5 grid of icon copies.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Engine.Platforms.Unity.NGUI;
using Engine.Platforms.Unity.Debugger;
using Master;
using Game.Model.Proxy;
using Network.Api;
using Game.Network;
using Engine.Common;
using SceneTree;

namespace Test
{
	public class WorldMapTest : MonoBehaviour
	{
		/// <summary>
		/// シーンの機能を確認したいが、サーバとの通信ができないので、ダミーのデータを入れて通せるようにする。
		/// </summary>
		public bool isDummy = false;

		[SerializeField]
		private List<GameObject> _testGameObjets = null;
		[SerializeField]
		private List<GameObject> _offGameObjets = null;

		[SerializeField]
		InteractionView _map = null;
		[SerializeField]
		InteractionView _icon = null;

		[SerializeField] UILabel _positionLabel = null;

		/// <summary>
		/// Returning IEnumerator makes Unity run Start as a coroutine, so the dump, scene change
		/// and debug buttons wait until initialization finishes.
		/// </summary>
		IEnumerator Start()
		{
			foreach (var obj in _offGameObjets)
			{
				obj.SetActive(false);
			}

			foreach (var obj in _testGameObjets)
			{
				obj.SetActive(true);
			}

			// The tap handler is attached before initialization, so taps are handled as soon as
			// the map receives them.
			_map.tappedAction += OnTapMap;

			yield return SyokikaManager.instance.Syokika(isDummy);

			DumpMaster();

			SceneProcessor.instance.Goto("/WorldMap");

			DebugInstance.instance.StartGroup("DEBUG_API");
			DebugInstance.instance.Button("AddUnits", btn =>
			{	
				// Both requests are built with an empty id array; the logged IsError result shows
				// whether the server rejected the call.
				var request = new DebugAddUnitsRequest(new int[] {}, 1, 0);
				StartCoroutine(RequestProcessor.instance.Request(request, () =>
				{
					Debug.Log(request.IsError());
				}));
			});
			DebugInstance.instance.Button("OpenQuests", btn =>
			{	
				var request = new DebugOpenQuestsRequest(new int[] {});
				StartCoroutine(RequestProcessor.instance.Request(request, () =>
				{
					Debug.Log(request.IsError());
				}));
			});
			DebugInstance.instance.EndGroup();

		}

		void OnTapMap(InteractionView view)
		{
			Debug.Log(view . tapPosition);

			_icon.transform.localPosition = view . tapPosition;

			// The "0" format rounds to whole units, so a position of 123.6 is shown as "124", with
			// x and y on separate lines.
			_positionLabel.text = _icon.transform.localPosition.x.ToString("0") + "\n" + _icon.transform.localPosition.y.ToString("0");
		}

		/// <summary>
		/// Grid positions follow distance * i - width / 2, so i from 0 to 4 gives -280, -140, 0,
		/// 140 and 280. Because 4 × 140 equals 560, the grid is centred on the map.
		/// </summary>
		void FlagMap()
		{
			float width = 560;
			float height = 560;
			float distance = 140;
	
			for (int i = 0; i < 5; i++)
			{

				for (int j = 0; j < 5; j++)
				{
					var obj = Instantiate(_icon);

					// Reparenting keeps the world scale, so the local scale is reset to one to
					// match the map's own scale.
					obj.transform.parent = _map.transform;
					obj.transform.localScale = Vector3.one;

					obj.transform . localPosition = new Vector3(distance * i - width / 2, distance * j - height / 2, 0);

					// Label
					var l = obj.GetComponentInChildren<UILabel>();

					if (l != null)
					{
						l . text = obj.transform.localPosition.x.ToString("0") + "\n" + obj.transform.localPosition.y.ToString("0");
					}
				}
			}

		}

		/// <summary>
		/// マスターのダンプ
		/// </summary>
		void DumpMaster()
		{
			// ワールドリストのダンプ
			Worlds.List.ForEach(e =>
			{
				
				// For each world this logs its JSON and then its areas with their count. It also
				// logs its spots with their count, and the quests of any spot that has at least
				// one.
				Debug.Log("ワールドリスト");
				Debug.Log(JsonUtility.ToJson(e));
				Debug.Log("エリアリスト");
				Debug.Log(e.Areas_by_world_id.Count);
				e.Areas_by_world_id.ForEach(e2 =>
				{
					Debug.Log(JsonUtility.ToJson(e2));
				});
				Debug.Log("エリアスポットリスト");
				Debug.Log(e.AreaSpots_by_world_id.Count);
				e.AreaSpots_by_world_id.ForEach(e2 =>
				{
					Debug.Log(JsonUtility.ToJson(e2));
					if(e2.Quests_by_area_spot_id.Count > 0)
					{
						Debug.Log("クエストリスト");
						e2.Quests_by_area_spot_id.ForEach(obj =>
						{
							Debug.Log(JsonUtility.ToJson(obj));
						});
					}
				});
			});
			
			Debug.Log("dump world by dictionary");
			// Fetches the world keyed 1 directly from the dictionary to compare against the list
			// dump above.
			Debug.Log(JsonUtility.ToJson(Worlds.Dictionary[1]));

			Areas.List.ForEach(e =>
			{
				Debug.Log("dump areas");
				Debug.Log(JsonUtility.ToJson(e));
				// Also logs each area's linked World object, which shows the relation resolved
				// from the area side.
				Debug.Log(JsonUtility.ToJson(e.World));
			});

			// ユーザワールドのダンプ

			Debug.Log("ワールド");
			{
				// The user world, area and spot dumps read static dictionaries on UserWorldsProxy
				// and walk their values with an explicit enumerator.
				for (var e = UserWorldsProxy . userWorldProxyDictionary.Values.GetEnumerator (); e.MoveNext ();)
				{
					var wd = e.Current;
					Debug.Log(wd.world.id + " : " + wd.world.name);
				}
			}

			// ユーザエリアリストのダンプ

			Debug.Log("エリア");
			{
				for (var e = UserWorldsProxy . userAreaProxyDictionary.Values.GetEnumerator (); e.MoveNext ();)
				{
					var pd = e.Current;
					Debug.Log(pd.area.id + " : " + pd.area.name + " -> " + pd.area.world_id);
				}
			}

			// ユーザエリアスポットリストのダンプ

			Debug.Log("エリアスポット");
			{
				for (var e = UserWorldsProxy . userAreaSpotProxyDictionary.Values.GetEnumerator (); e.MoveNext ();)
				{
					var th = e.Current;
					Debug.Log(th . areaSpot.id + " : " + th . areaSpot.flavor + " -> " + th . areaSpot.area_id);
				}
			}

			Debug.Log("クエスト");
			{
				//UserQuestsProxyを使ってみる
				var proxy = new UserQuestsProxy();

				// Unlike the dumps above, quests come from a freshly constructed UserQuestsProxy
				// instance rather than a static dictionary.
				for (var e = proxy . userQuestProxyDictionary.Values.GetEnumerator (); e.MoveNext ();)
				{
					var th = e.Current;
					Debug.Log(th . quest.id + " : " + th . quest.name + " -> " + th . quest.area_spot_id);
				}
			}
		}
	}
}
