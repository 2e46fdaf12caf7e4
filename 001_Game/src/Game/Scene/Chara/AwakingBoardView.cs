/*
 * Builds an awakening board from placeholder transforms whose names hold a node id and a size
 * code. Awake clones the matching node prefab under each placeholder, keys it by id and links it
 * to the path view under the same placeholder. Show then binds every node found in the board
 * master to the user's awaked state, the awake callback and the shared input transfer.
 */
namespace Game.Scene.Chara
{
	using System.Collections.Generic;
	using UnityEngine;
	using System;
	
	using Engine.Common;
	using Engine.Platforms.Unity;
	using Engine.Platforms.Unity.NGUI;

	using Game.Model.Proxy;

	using Master;
	using Master.Entity;

	public class AwakingBoardView : MonoBehaviour
	{
		[SerializeField]
		private AwakingNodeView _smallSrc;
		[SerializeField]
		private AwakingNodeView _middleSrc;
		[SerializeField]
		private AwakingNodeView _lergeSrc;
		[SerializeField]
		private AwakingNodeView _xLargeSrc;

		[SerializeField]
		private List<Transform> _nodeList;

		private UserCharacterProxy _character;
		/// <summary>
		/// Filled once in Awake; Show looks nodes up here by master id.
		/// </summary>
		private Dictionary<int, AwakingNodeView> _nodeDict;

		/// <summary>
		/// Only Awake reads _nodeList, so the list has to be set before Awake runs to take effect.
		/// </summary>
		public void Set(List<Transform> node_list)
		{
			_nodeList = node_list;
		}
		
		void Awake()
		{
			_nodeDict = new Dictionary<int, AwakingNodeView>();
			foreach (Transform transform in _nodeList)
			{
				// The name is split on '_': the first part is parsed as the id and the second
				// picks the size, so "12_m" gives id 12 with the middle prefab.
				string parent_name = transform.gameObject.name;

				string[] arr = parent_name.Split('_');

				int id = int.Parse(arr[0]);
				string size = arr[1];

				AwakingNodeView src = null;

				switch (size)
				{
				case "s":	// Small
					// The clone is renamed after its prefab so its name has no "(Clone)" suffix.
					src = Instantiate(_smallSrc);
					src.name = _smallSrc.gameObject.name;
					break;
				case "m":	// Middle
					src = Instantiate(_middleSrc);
					src.name = _middleSrc.gameObject.name;
					break;
				case "l":	// Large
					src = Instantiate(_lergeSrc);
					src.name = _lergeSrc.gameObject.name;
					break;
				case "x":	// Xlarge
					src = Instantiate(_xLargeSrc);
					src.name = _xLargeSrc.gameObject.name;
					break;
				default:
					break;
				}

				src.transform.ResetTo(transform);
				src.gameObject.SetActive(true);

				// A repeated id makes Add throw.
				_nodeDict.Add(id, src);
			}

			foreach (AwakingNodeView view in _nodeDict.Values)
			{
				// Each node takes the first AwakingPathView under its placeholder, including
				// inactive ones.
				view.path = view.transform.parent.GetComponentInChildren<AwakingPathView>(true);
			}
		}

		public void Show(UserCharacterProxy user_character_proxy, int awaking_board_id, Action<AwakingNodeView, bool> on_awake, InteractionView node_transfer)
		{
			_character = user_character_proxy;
			global::Network.Api.UserUnitAwakingBoard awaking_board = Singleton<UserDataProxy>.instance.GetUserUnitAwakingBoard(user_character_proxy.userUnitId, awaking_board_id);

			// 覚醒ボードマスタ取得
			var am = AwakingBoards.GetByAwakingBoardId(awaking_board_id);
			
			// Master ids without a placeholder are skipped; placeholders that have no master entry
			// are never bound.
			foreach (int id in am.Keys)
			{
				if(!_nodeDict.ContainsKey(id))
				{
					continue;
				}

				// The awaked state comes from the user's saved board data for this board and node
				// id.
				bool awaked = awaking_board.Awaked(awaking_board_id, id);
				_nodeDict[id].inputTransfer = node_transfer;
				_nodeDict[id].Set(user_character_proxy, am[id], awaked, on_awake);
			}
		}
	}
}
