/*
 * Lists the character quests of one unit. OnLoad reads the unit id from the first request
 * argument. OnArrive looks up that unit's master quest list, keeps only the quests that have a
 * user quest proxy, and feeds them to the quest list view. Tapping a quest wraps it in
 * TargetMapData and routes to QuestSelect/HelperSelect. Back returns to the parent scene with the
 * same unit id, and the content container shows on arrival and hides on leave.
 */
using System.Collections;
using System.Collections.Generic;
using Engine.Common;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI;
using Game.Model;
using Game.Model.Proxy;
using Game.Scene.Quest;
using Game.Scene.UI;
using Master;
using UnityEngine;

namespace Game.Scene
{
    public class CharacterQuestListScene : SceneTree.SceneObject
    {
        [SerializeField]
        QuestListView _list; // クエスト一覧View
        [SerializeField]
        ContentsView _container; // 背景含むコンテンツ領域
        private int _unitId; //ユニットID
        private int _unitCollectionId; // 図鑑ID

        private List<Master.Entity.Quest> _questList;  // マスタークエスト一覧
        private List<UserQuestProxy> _userQuestList; // 作成したクエスト一覧

        public override IEnumerator OnPrepare(SceneTree.SceneRequest scene_request)
        {
            _container.PrepareTransition();
            return base.OnPrepare(scene_request);
        }

        public override IEnumerator OnLoad(SceneTree.SceneRequest scene_request)
        {
            // The cast unboxes, so the first argument has to be a boxed int; a missing argument or
            // a different boxed type throws here.
            _unitId = (int)scene_request.args[0];

            yield break;
        }

        public override IEnumerator OnArrive(SceneTree.SceneRequest scene_request)
        {
            SceneTitleView.Show("キャラクタークエスト");

            SceneBackButtonView.SetBack(() =>
            {
                    // Gotoの遅延バグがあったためSingletonを利用
                    SingletonBehaviour<SceneTree.SceneProcessor>.instance.Goto("../", _unitId);
            }, false
            );
            // キャラクタークエストは解放条件なしのため解放演出は行わない。

            // キャラクタークエストを表示させる
            Master.Entity.Unit unit = Units.Dictionary[_unitId];
            _questList = unit.characterQuest;

            // マスタークエストからクエストプロキシを作成
            _userQuestList = new List<UserQuestProxy>();
            // Quests for which GetUserQuest returns null are skipped. For example, three master
            // quests with one lacking a proxy show as two rows.
            foreach (Master.Entity.Quest quest in _questList)
            {
                UserQuestProxy proxy = UserQuestsProxy.GetUserQuest(quest.id);
                if (proxy != null)
                {
                    _userQuestList.Add(proxy);
                }
            }

            _list.Init(_userQuestList, (arg1, arg2) =>
            {
                Singleton<Engine.Sound.SoundPlayer>.instance.PlaySe(Engine.Sound.SoundPlayer.SeType.se_ok_s, 1f);
                // The select callback's second argument is what the helper-select scene receives,
                // wrapped in TargetMapData.
                TargetMapData target_data = new TargetMapData(arg2);

                // Gotoの遅延バグがあったためSingletonを利用
                SingletonBehaviour<SceneTree.SceneProcessor>.instance.Goto("QuestSelect/HelperSelect", target_data);

            }, null
            ).OnPressAction((arg1, arg2) =>
            {
                Singleton<Engine.Sound.SoundPlayer>.instance.PlaySe(Engine.Sound.SoundPlayer.SeType.se_touch, 1f);
            }
            );

            yield return _container.ShowTransition();
        }

        public override IEnumerator OnLeave(SceneTree.SceneRequest scene_request)
        {
            yield return _container.HideTransition();
        }

        public override IEnumerator OnUnload(SceneTree.SceneRequest scene_request)
        {
            return base.OnUnload(scene_request);
        }

        public override IEnumerator OnAbort(System.Exception e)
        {
            return base.OnAbort(e);
        }
    }
}
