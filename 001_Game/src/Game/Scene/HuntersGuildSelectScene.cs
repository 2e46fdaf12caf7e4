/*
 * Lists the guild's areas and sends the player into the chosen one through QuestService, carrying
 * along the rank view passed in as the first argument. OnPrepare wires the close button and the
 * selection handler without any data. OnArrive fills the list from the guild's task proxies on
 * every arrival, so returning here shows the current task state.
 */
using DG.Tweening;
using Game.Scene.HuntersGuild;
using Game.Scene.UI;
using Engine.Common;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI;
using Engine.Sound;
using Game.Model.Proxy;
using SceneTree;
using System.Collections;
using UnityEngine;

namespace Game.Scene
{
    public class HuntersGuildSelectScene : SceneObject
    {
        [SerializeField]
        private ContentsView _container;
        [SerializeField]
        private HuntersGuildListView _guildListView;
        [SerializeField]
        private InteractionView _closeButton;

        #region SceneProcess

        // Use this for initialization
        private void Start()
        {
        }

        public override IEnumerator OnPrepare(SceneRequest scene_request)
        {
            _container.PrepareTransition();

            // The close button behaves exactly like back.
            _closeButton.tappedAction += (obj) => { OnBack(); };

            // Supplied by the hub's Goto. It is null if the caller passed anything else, and that
            // null is what reaches GotoHuntersGuild.
            var hunterRank = scene_request.GetArg(0) as HunterRankView;

            var hunterGuildProxy = Singleton<UserDataProxy>.instance.hunterGuildProxy;

            // The list starts with no data; entries arrive in OnArrive through UpdateData.
            _guildListView.Init(null, (view, proxy) =>
                {
                    QuestService.GotoHuntersGuild(proxy.userAreaProxy, hunterRank);
                });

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

            var hunterGuildProxy = Singleton<UserDataProxy>.instance.hunterGuildProxy;
            // Re-reads the guild proxy on each arrival instead of reusing the one read during
            // prepare.
            _guildListView.UpdateData(hunterGuildProxy.GetUserHunterTasksProxyList());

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

        public override IEnumerator OnAbort(System.Exception e)
        {
            return base.OnAbort(e);
        }

        #endregion
    }
}
