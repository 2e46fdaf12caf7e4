/*
 * Lists a set of hunter guild event quests and a title, both supplied by the caller. OnPrepare
 * readies the container's transition. OnArrive reads the quest list from argument 0 and the title
 * from argument 1, binds them to the quest list view and waits for the container to show. OnLeave
 * waits for it to hide. Tapping a quest plays a confirm sound and opens the quest as a
 * HuntersGuildEvent quest, and pressing one plays a touch sound.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Engine.Common;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI;
using Engine.Sound;
using Game.Model.Proxy;
using Game.Scene.Quest;
using Game.Scene.UI;
using SceneTree;
using UnityEngine;

namespace Game.Scene
{
    public class HuntersGuildEventQuestScene : SceneObject
    {
        [SerializeField]
        private ContentsView _container = null;
	    
        [SerializeField]
        private QuestListView _questListView = null;

        [SerializeField]
        private UILabel _questListTitle = null;
        
        private UserQuestsProxy _userQuestsProxy;

        private void Start()
        {
        }

        public override IEnumerator OnPrepare(SceneRequest scene_request)
        {
            _container.PrepareTransition();
            return base.OnPrepare(scene_request);
        }

        public override IEnumerator OnLoad(SceneRequest scene_request)
        {
            // A new quests proxy is created on every load.
            _userQuestsProxy = new UserQuestsProxy();
            return base.OnLoad(scene_request);
        }

        public override IEnumerator OnArrive(SceneRequest scene_request)
        {
            SceneTitleView.Hide();
            SceneBackButtonView.SetBack(OnBack, false);
            SingletonBehaviour<HeaderView>.instance.SetActive(true);
            SingletonBehaviour<FooterView>.instance.SetActive(true);
            
            // Argument 0 must be a List<UserQuestProxy> and argument 1 a string, because the
            // as-casts turn any other type into null.
            List<UserQuestProxy> questList =  scene_request.GetArg(0) as List<UserQuestProxy>;
            string title =  scene_request.GetArg(1) as string;
            _questListTitle.text = title;
            
            // Init returns the list handler, so the press handler is chained onto it in the same
            // statement.
            _questListView.Init(questList, (view, userQuestProxy) =>
            {
                Singleton<SoundPlayer>.instance.PlaySe(SoundPlayer.SeType.se_ok_s, 1);
                // The view type tells the quest scene that the quest was opened from the hunter
                // guild event list.
                QuestService.GotoQuest(userQuestProxy, QuestViewType.HuntersGuildEvent);
            }, null).OnPressAction((arg1, arg2) =>
            {
                Singleton<SoundPlayer>.instance.PlaySe(SoundPlayer.SeType.se_touch, 1);
            });
            
            // Arrival finishes only after the container's show transition completes.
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
    }
}
