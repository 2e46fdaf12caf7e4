/*
 * Lets the player pick a character to evolve. On each arrival it lists the owned units whose
 * master data has an evolved unit id above zero, shows them in a sortable select list and marks
 * units that sit in any deck. A tap hides the list and moves to ./EvolveBase with the chosen
 * character proxy. A task executor created in OnLoad drives the list's work and is pumped by
 * Update each frame. The tutorial button is shown on arrival and hidden on leave.
 */
using UnityEngine;
using SceneTree;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Game.Scene
{
    public class CharacterEvolveScene : SceneObject
    {
        Game.Scene.UI.SelectListView _list;
        Game.Scene.UI.SelectListViewHandler<Game.Model.Proxy.UserCharacterProxy, Game.Scene.Chara.CharacterIconCell> _listHandler;

        /// <summary>
        /// Created in OnLoad and handed to the list handler in ShowView; it is null before load,
        /// which is why Update checks it first.
        /// </summary>
        Engine.Common.TaskExecutor _te;

        public CharacterEvolveScene()
        {
        }

        public override IEnumerator OnPrepare(SceneRequest scene_request)
		{
            yield return base.OnPrepare(scene_request);
        }
		
		public override IEnumerator OnLoad(SceneRequest scene_request)
		{
			_te = new Engine.Common.TaskExecutor();
			yield return base.OnLoad(scene_request);
		}
		
        public override IEnumerator OnArrive(SceneRequest scene_request)
		{
            // シーンシステムからの戻り、コルーチン以外でのメソッド実行不可なので
            ShowView();
            Game.Scene.UI.FirstViewTutorialButtonView.Show("character_evolve");
            yield return base.OnArrive(scene_request);
        }
		
		public override IEnumerator OnLeave(SceneRequest scene_request)
		{
            Game.Scene.UI.FirstViewTutorialButtonView.Hide();
            yield return base.OnLeave(scene_request);
        }
		
        public override IEnumerator OnUnload(SceneRequest scene_request)
		{
            // Hides the list built in ShowView before the base unload runs.
            _list.Hide(false);
            yield return base.OnUnload(scene_request);
		}
		
		void Update()
		{
			if(_te != null)
			{
				_te.Execute();
			}
		}

        void ShowView()
        {
            Game.Scene.UI.SceneBackButtonView.SetBack("../", false);
            Game.Scene.UI.SceneTitleView.Show("進化");

            // The list view is created once and reused on later arrivals, but the handler below is
            // rebuilt each time so it binds to the freshly gathered unit list.
            if (null == _list)
            {
                _list = UI.SelectListView.Create(transform, string.Empty);
            }

            // 進化キャラクターリスト
            List<Game.Model.Proxy.UserCharacterProxy> evolve_list = new List<Game.Model.Proxy.UserCharacterProxy>();
            foreach (var item in Engine.Common.Singleton<Game.Model.Proxy.UserDataProxy>.instance.userUnits)
            {
                // A null unit entry is kept as a null slot rather than dropped, so positions carry
                // over. For example, units [A evolvable, null, B not evolvable] give [A, null] and
                // a count of 2.
                if (item == null)
                {
                    evolve_list.Add(null);
                    continue;
                }

                // 進化できるキャラ
                if (0 < item.unitMaster.evolved_unit_id)
                {
                    evolve_list.Add(Engine.Common.Singleton<Game.Model.Proxy.UserDataProxy>.instance.GetUserCharacterProxy(item.user_unit_id));
                    continue;
                }
            }

            // デッキ編成されているユニットIDリスト
            List<long> user_unit_ids = new List<long>();
            // Collects the unit ids from every deck, duplicates included; they are used only for
            // the deck-membership test in the cell setup below.
            foreach (var item in Engine.Common.Singleton<Game.Model.Proxy.UserDataProxy>.instance.userDecks)
            {
                user_unit_ids.AddRange(item.user_unit_ids);
            }

            _listHandler = new Game.Scene.UI.SelectListViewHandler<Game.Model.Proxy.UserCharacterProxy,Game.Scene.Chara.CharacterIconCell>(_list);
            _listHandler.SetTitle("進化キャラクター選択");
            _listHandler.SetCellSourceInstance(Game.Scene.Chara.CharacterIconCell.Create(_list.gameObject));
            _listHandler.SetSort(Game.Scene.Chara.CharacterSortDialogView.GetPrefab(),"evolve");
            // The counter reads evolve_list.Count through the closure, so null slots are counted
            // too.
            _listHandler.SetCounterFunc(() => evolve_list.Count);
            _listHandler.SetPadding(new Vector2(10.0f, 15.0f));
            _listHandler.Init(_te,
                evolve_list,
                (Game.Scene.Chara.CharacterIconCell obj) =>
                {
                    // A long press opens the detail view, while a normal tap goes through the
                    // select callback further down.
                    obj.longTappedAction += (Engine.Platforms.Unity.NGUI.InteractionView iv) => {
                        obj.ShowCharacterDetailView();
                    };

                    // Cells whose unit id appears in any deck are marked as embedded; all others
                    // are explicitly cleared, since the flag is set on each cell setup.
                    if (user_unit_ids.Contains(obj.model.userUnitId))
                    {
                        obj.SetEmbedded(true);
                    }
                    else
                    {
                        obj.SetEmbedded(false);
                    }
                },

                (Game.Scene.Chara.CharacterIconCell obj) => {
                    Engine.Common.Singleton<Engine.Sound.SoundPlayer>.instance.PlaySe(Engine.Sound.SoundPlayer.SeType.se_ok_s, 1.0f);
                    OnTapCharaSelect(obj);
                });

            _listHandler.OnPressAction((arg1, arg2) =>
            {
                Engine.Common.Singleton<Engine.Sound.SoundPlayer>.instance.PlaySe(Engine.Sound.SoundPlayer.SeType.se_touch, 1.0f);
            });

            //表示
            _list.PrepareTransition();
            _list.Show();
        }

        void OnTapCharaSelect(Game.Scene.Chara.CharacterIconCell cell)
        {
            // The list is hidden before Goto, and the tapped cell's model becomes the routing
            // argument for EvolveBase.
            _list.Hide(false);
            //ここは安全な画面だから、タスクリスト不要
            Engine.Platforms.Unity.SingletonBehaviour<SceneProcessor>.instance.Goto("./EvolveBase", cell.model);
        }
    }
}
