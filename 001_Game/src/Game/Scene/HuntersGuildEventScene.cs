/*
 * Builds the hunters' guild event menu. On arrival it gathers displayable advent and event quests,
 * keeps one entry per quest group, and hands them to the quest list view with two tap handlers
 * before playing the container's show transition. The first handler jumps straight into the chosen
 * quest. The second opens the group's quest scene, passing the group's quest list and group name
 * as arguments. Prepare, load, unload and abort all defer to the base scene.
 */
using Game.Scene.Quest;
using Game.Scene.UI;
using Master;
using Master.Entity;
using System;
using System.Collections;
using System.Collections.Generic;
using Engine.Common;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI;
using Engine.Sound;
using Game.Model.Proxy;
using SceneTree;
using UnityEngine;

namespace Game.Scene
{
    public class HuntersGuildEventScene : SceneObject
    {
        [SerializeField]
        private ContentsView _container;

        [SerializeField]
        private QuestListView _questListView;

        // Use this for initialization
        private void Start()
        {
        }

        #region SceneProcess

        public override IEnumerator OnPrepare(SceneRequest scene_request)
        {
            return base.OnPrepare(scene_request);
        }

        public override IEnumerator OnLoad(SceneRequest scene_request)
        {
            return base.OnLoad(scene_request);
        }

        public override IEnumerator OnArrive(SceneRequest scene_request)
        {
            SceneTitleView.Hide();
            SceneBackButtonView.SetBack(OnBack);
            SingletonBehaviour<HeaderView>.instance.SetActive(true);
            SingletonBehaviour<FooterView>.instance.SetActive(true);

            // Only these two quest types are listed, and the predicate below also drops quests
            // whose display flag is false.
            var types = new List<QuestType>
            {
                QuestType.ADVENT, // 降臨
				QuestType.EVENT // イベント
            };
            var list = UserQuestsProxy.GetUserQuestProxyList(q => types.Contains(q.quest.type) && q.display);
            var questProxyList = new List<UserQuestProxy>();
            // Keeps the first quest met for each group_id, in the order the proxy returns them;
            // for example, group ids 5, 5, 7 yield two entries: the first 5 and the 7. Exists
            // scans the growing list on each pass, so the cost grows with the square of the quest
            // count.
            foreach (var quest in list)
            {
                if (questProxyList.Exists(q => q.quest.group_id == quest.quest.group_id))
                {
                    continue;
                }
                questProxyList.Add(quest);
            }

            _questListView.Init(questProxyList,
                    (view, userQuestProxy) =>
                    {
                        Singleton<SoundPlayer>.instance.PlaySe(SoundPlayer.SeType.se_ok_s);
                        QuestService.GotoQuest(userQuestProxy, QuestViewType.HuntersGuildEvent);
                    },
                    (view, userQuestProxy) =>
                    {
                        Singleton<SoundPlayer>.instance.PlaySe(SoundPlayer.SeType.se_ok_s);
                        SingletonBehaviour<SceneTree.SceneProcessor>.instance.Goto("./HuntersGuildEventQuest", userQuestProxy.groupQuestList, userQuestProxy.questGroup.group_name);
                    })
                .OnPressAction((arg1, arg2) => { Singleton<SoundPlayer>.instance.PlaySe(SoundPlayer.SeType.se_touch); });

            // Runs after the list is filled, so the view appears already populated.
            yield return _container.ShowTransition();
        }

        public override IEnumerator OnLeave(SceneRequest scene_request)
        {
            yield return _container.HideTransition();
        }

        public override IEnumerator OnUnload(SceneRequest scene_request)
        {
            return base.OnUnload(scene_request);
        }

        public override IEnumerator OnAbort(Exception e)
        {
            return base.OnAbort(e);
        }

        #endregion
    }
}
