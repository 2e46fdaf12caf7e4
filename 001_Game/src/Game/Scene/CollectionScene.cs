/*
 * Shows the user's unit collection as a list of variation groups and a detail pane, switching
 * between the two. OnPrepare downloads the portraits of every unit in each variation reachable
 * from the user's collection libraries. OnLoad groups master units by variation into cell models
 * sorted by library and wires the list's tap handlers. OnArrive opens either one unit's detail or
 * the list. _index holds the detail pane's position in _modelList, so left, right and quest
 * navigation know which entry is shown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Game.Model.Proxy;
using Game.Scene.UI;
using Engine.Common;
using Engine.Platforms.Unity;
using Game.Scene.Chara;
using Master;
using Master.Entity;
using Network.Api;
using SceneTree;
using Engine.Sound;
using Engine.Platforms.Unity.NGUI;
using Engine.Platforms.Unity.Asset;

namespace Game.Scene
{
	public class CollectionScene : SceneObject
	{
		private SelectListView _list;
		private SelectListViewHandler<UnitCollectionCellView.UnitCollectionDesc, UnitCollectionCellView> _listHandler;
		[SerializeField]
		private UnitCollectionCellView _cell;
		[SerializeField]
		private UnitCollectionDetailView _collectionDetailView;

		private TaskExecutor _te;

		private List<UnitCollectionCellView.UnitCollectionDesc> _modelList;
		private int _index;
		private void Start()
		{
		}

		/// <summary>
		/// Expands in three steps (collection entry index, then that library's units, then every
		/// unit sharing each of those units' variations) and downloads all their portraits before
		/// the scene loads.
		/// </summary>
		public override IEnumerator OnPrepare(SceneRequest scene_request)
		{
			var librarys = new List<int>();
			foreach(var l in Singleton<UserDataProxy>.instance.userUnitsCollections)
			{
				librarys.Add(l.index);
			}

			var lib_units = new List<Unit>();
			foreach(var library in librarys)
			{
				lib_units.AddRange(Units.GetByLibrary(library));
			}
			var var_units = new List<Unit>();
			foreach(var lib_unit in lib_units)
			{
				var_units.AddRange(Units.GetByVariation(lib_unit.variation));
			}

			var ptrs = new List<string>();
			foreach(var v in var_units)
			{
				ptrs.Add(v.portraitAssetName);
			}
			yield return DownloadView.Download(ptrs);
		}

		public override IEnumerator OnLoad(SceneTree.SceneRequest scene_request)
		{
			// On an installer error, loading stops before any state is built, so _te stays null
			// and Update skips it.
			if (AssetInstaller.instance.error)
			{
				AssetInstaller.instance.OnError();
				yield break;
			}

			_te = new TaskExecutor();

			// Only units whose variation and library are both positive are grouped. For example,
			// variation 3 units in libraries 5 and 6 share one list keyed 3, while a unit with
			// variation 0 never appears in the collection.
			var lib_dict = new Dictionary<int, List<Unit>>();
			for(var i = 0; i < Units.List.Count; i++) {
				if(0 < Units.List[i].variation && 0 < Units.List[i].library)
				{
					if(!lib_dict.ContainsKey(Units.List[i].variation))
					{
						lib_dict.Add(Units.List[i].variation, new List<Unit>());
					} 
					lib_dict[Units.List[i].variation].Add(Units.List[i]);
				}
			}

			_modelList = new List<UnitCollectionCellView.UnitCollectionDesc>();
			foreach(var lib in lib_dict.Keys)
			{
				_modelList.Add(new UnitCollectionCellView.UnitCollectionDesc(lib,lib_dict[lib]));
			}

			// Orders the entries by their representative unit's library and reassigns the returned
			// list to _modelList.
			_modelList = _modelList.Sort(true, (model)=>
				{
					return model.representUnit.library;
				});
				
			_list = SelectListView.Create(this.transform, string.Empty);
			_listHandler = new SelectListViewHandler<UnitCollectionCellView.UnitCollectionDesc, UnitCollectionCellView>(_list);

			_listHandler.SetTitle ("キャラクター一覧");
			_listHandler.SetCellSourceInstance (_cell);

			_list.PrepareTransition();


			// Taps on entries the user does not own are ignored. An owned entry plays the confirm
			// sound, stores its position in _index for left and right navigation, and opens the
			// detail pane. Presses only play a touch sound, also only for owned entries.
			_listHandler.Init (_te, _modelList, (obj)=>{}, (obj)=>{ 
					if(!obj.model.isOwned) 
					{
						return;
					}
					Singleton<SoundPlayer>.instance.PlaySe(SoundPlayer.SeType.se_ok_s);
					_index = _modelList.IndexOf(obj.model);
					ShowCharacter(obj.model); })
				.OnPressAction((arg1, arg2) => {
					if(!arg2.isOwned)
					{
						return;
					}
					Singleton<SoundPlayer>.instance.PlaySe(SoundPlayer.SeType.se_touch);
				});

			_collectionDetailView.PrepareTransition();

			yield return base.OnLoad(scene_request);
		}

		public override IEnumerator OnArrive(SceneTree.SceneRequest scene_request)
		{
			// An optional first argument is cast to an int unit id. If it matches an entry's
			// representative unit, that detail opens and the list is never shown. With no argument
			// or no match, the list appears.
			if (scene_request.GetArg(0) != null)
			{
				int id = (int)scene_request.GetArg(0);

				foreach (var u in _modelList)
				{
                    if (u.representUnit.id == id)
                    {
						_index = _modelList.IndexOf(u);
						ShowCharacter(u);
						yield break;
                    }
				}
			}
			ShowList();
		}

		public override IEnumerator OnLeave(SceneRequest scene_request)
		{
			return base.OnLeave(scene_request);
		}

		public override IEnumerator OnUnload(SceneTree.SceneRequest scene_request)
		{
			yield return _list.HideTransition(null);
		}

		public override IEnumerator OnAbort(System.Exception e)
		{
			
			return base.OnAbort(e);
		}

		public override void OnBack()
		{
			SceneBackButtonView.Back ();
		}

		private void ShowList()
		{
			SceneTitleView.Show("キャラクター図鑑");
			// The list's back button takes a path, while ShowCharacter registers ShowList instead,
			// so back in the detail pane returns to the list rather than leaving the scene.
			SceneBackButtonView.SetBack("..");

			_list.Show();
			_collectionDetailView.Hide ();
		}

		private void ShowCharacter(UnitCollectionCellView.UnitCollectionDesc character)
		{
			SceneTitleView.Show("キャラクター図鑑");
			SceneBackButtonView.SetBack(ShowList);

			_list.Hide ();
			_collectionDetailView.Show ();

			// The detail view is re-initialised with the close, left, right and quest callbacks
			// each time a character is opened.
			_collectionDetailView.Init (character, OnDetailClose, OnDetailLeft, OnDetailRight, OnQuest, _te);
		}

		/// <summary>
		/// Steps back to the previous owned entry, wrapping from 0 to the last index; the loop
		/// stops only on an owned entry. For example, with 5 entries where only 1 and 4 are owned,
		/// going left from 1 lands on 4.
		/// </summary>
		private void OnDetailLeft()
		{
			_index--;
			if(_index < 0) {
				_index = _modelList.Count - 1;
			}
			while(!_modelList[_index].isOwned)
			{
				_index--;
				if(_index < 0) {
					_index = _modelList.Count - 1;
				}
			}
			_collectionDetailView.InitModel(_modelList[_index]);
		}

		/// <summary>
		/// Mirrors OnDetailLeft, wrapping from the last index to 0. In the same example, going
		/// right from 4 lands on 1.
		/// </summary>
		private void OnDetailRight()
		{
			_index++;
			if(_modelList.Count <= _index) {
				_index = 0;
			}
			while(!_modelList[_index].isOwned)
			{
				_index++;
				if(_modelList.Count <= _index) {
					_index = 0;
				}
			}

			_collectionDetailView.InitModel(_modelList[_index]);

		}

		private void OnDetailClose()
		{
			ShowList();
		}

		private void OnQuest()
		{
			_collectionDetailView.Hide();
			// Passes the representative unit id of the entry tracked by _index to the quest list
			// scene.
			SingletonBehaviour<SceneProcessor>.instance.Goto("CharacterQuestList",_modelList[_index].representUnit.id);
		}

		private void Update()
		{
			// _te is created in OnLoad, so frames before loading finishes do nothing.
			if(_te != null)
			{
				_te.Execute();
			}
		}
	}
}
