/*
 * Shows every owned character in a sortable select list, and tapping one plays a sound and opens
 * its detail view. A task executor made in OnPrepare is pumped by Update each frame. OnLoad builds
 * the view and configures the handler once. Each OnArrive reinitialises the handler with a fresh
 * character proxy list and plays the show transition, which OnLeave reverses.
 */
using Engine.Common;
using Game.Scene.Chara;
using Game.Scene.UI;
using SceneTree;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Scene
{
    public class CharacterListScene : SceneObject
    {
		public CharacterListScene()
		{
		}

		SelectListView _unitList;
		SelectListViewHandler<Game.Model.Proxy.UserCharacterProxy, Game.Scene.Chara.CharacterIconCell> _unitListHandler;

		TaskExecutor _te;

		public override IEnumerator OnPrepare(SceneRequest scene_request)
		{
			_te = new TaskExecutor();
			return base.OnPrepare(scene_request);
		}

        public override IEnumerator OnLoad(SceneRequest scene_request)
        {
            _unitList = SelectListView.Create(transform, "character_list"); // IDゲート対象の名称にする

            _unitListHandler = new SelectListViewHandler<Game.Model.Proxy.UserCharacterProxy, CharacterIconCell>(_unitList);
            _unitListHandler.SetTitle("所持キャラクター一覧");
            // The counter reports the length of userUnits, not the size of the proxy list passed
            // to Init.
            _unitListHandler.SetCounterFunc(() => Singleton<Game.Model.Proxy.UserDataProxy>.instance.userUnits.Length);
            _unitListHandler.SetCellSourceInstance(Game.Scene.Chara.CharacterIconCell.Create(this.gameObject));
            _unitListHandler.SetSort(Game.Scene.Chara.CharacterSortDialogView.GetPrefab(), "list");
            _unitListHandler.SetPadding(new Vector2(10.0f, 10.0f));
            yield return null;
        }

        public override IEnumerator OnArrive(SceneRequest scene_request)
        {
            SceneTitleView.Show("一覧");
            SceneBackButtonView.SetBack("..", false);

            // A fresh proxy list is fetched on every arrival. The per-cell setup callback is empty
            // because cells here need no extra state.
            _unitListHandler.Init(_te,
                Singleton<Game.Model.Proxy.UserDataProxy>.instance.GetUserCharacterProxyList(),
                (Game.Scene.Chara.CharacterIconCell icon) => {
                },
                (Game.Scene.Chara.CharacterIconCell icon) => {
                    Singleton<Engine.Sound.SoundPlayer>.instance.PlaySe(Engine.Sound.SoundPlayer.SeType.se_ok_s, 1.0f);
					icon.ShowCharacterDetailView();
				}
            );
            _unitListHandler.OnPressAction((arg1, arg2) =>
            {
                Singleton<Engine.Sound.SoundPlayer>.instance.PlaySe(Engine.Sound.SoundPlayer.SeType.se_touch, 1.0f);
            });

            yield return _unitList.ShowTransition();
        }
		
		public override IEnumerator OnLeave(SceneRequest scene_request)
		{
            yield return _unitList.HideTransition();
        }
		
        public override IEnumerator OnUnload(SceneRequest scene_request)
        {
			return base.OnUnload(scene_request);
        }

        public override IEnumerator OnAbort(Exception e)
        {
            return base.OnAbort(e);
        }

        void Update()
        {
            if (_te != null)
            {
                // Pumps the executor handed to the list handler; the null check covers frames
                // before OnPrepare.
                _te.Execute();
            }
        }
    }
}
