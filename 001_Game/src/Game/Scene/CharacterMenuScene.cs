/*
 * Menu hub for the character features. At load it wires each button to a relative scene path,
 * switches the background and starts the operation BGM. On arrival it sets the title, hides the
 * back button and slides the buttons in, and leaving slides them out through the same
 * transitioner. OnBack leads to /Home. The menu background is kept on unload only when the last
 * routing path contains Equipment.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DG.Tweening;

using Network.Api;
using Engine.Common;
using Engine.Platforms.Unity.NGUI;

using Game.Model;
using Game.Model.Proxy;

using Master;
using Master.Entity;

using SceneTree;
using Game.Scene.UI;
using Game.Scene.Chara;
using Game.Scene;

namespace Game.Scene
{
    public class CharacterMenuScene : SceneObject
    {
        [SerializeField]
        ScreenSlideTransitioner _transitioner;//トランジション
        [SerializeField]
        InteractionView _btnPartyOrganize;
        [SerializeField]
        InteractionView _btnEnhance;
        [SerializeField]
        InteractionView _btnEvolve;
        [SerializeField]
        InteractionView _btnAwake;
        [SerializeField]
        InteractionView _btnDressUp;
        [SerializeField]
        InteractionView _btnCollection;

        public override IEnumerator OnPrepare(SceneRequest scene_request)
        {
            yield return base.OnPrepare(scene_request);
        }

        public override IEnumerator OnLoad(SceneRequest scene_request)
        {
            // Handlers are added with += here rather than in ShowView: OnLoad runs once per load,
            // while adding them on each arrival would stack another copy of every handler.
            InitView();
            //背景変更
            BgView.instance.Show("bgCharaMenu", Constants.viewTransitDuration);
            //BGM変更
            Singleton<Engine.Sound.SoundPlayer>.instance.PlayBgm("bgm", "bgm_cut15_operation", 1.0f, 0.0f);
            yield return base.OnLoad(scene_request);
        }

        public override IEnumerator OnArrive(SceneRequest scene_request)
        {
            ShowView();
            // BGM変更
            Singleton<Engine.Sound.SoundPlayer>.instance.PlayBgm("bgm", "bgm_cut15_operation", 1.0f, 0.0f);
            yield return base.OnArrive(scene_request);
        }

        public override IEnumerator OnLeave(SceneRequest scene_request)
        {
            yield return _transitioner.HideTransition();
        }

        public override IEnumerator OnUnload(SceneRequest scene_request)
        {
            // A last routing path containing Equipment keeps the background; any other path fades
            // it out over the shared transition duration.
            if (scene_request.lastRouting.path.Contains("Equipment") == false)
            {
                BgView.instance.Hide(Constants.viewTransitDuration);
            }
            yield break;
        }

        public override void OnBack()
        {
			Engine.Platforms.Unity.SingletonBehaviour<SceneProcessor>.instance.Goto("/Home");
		}

        void InitView()
        {
            _btnPartyOrganize.tappedAction += (obj) => { Engine.Platforms.Unity.SingletonBehaviour<SceneProcessor>.instance.Goto("./PartyOrganize"); };
            _btnEnhance.tappedAction += (obj) => { Engine.Platforms.Unity.SingletonBehaviour<SceneProcessor>.instance.Goto("./Enhance"); };
            _btnEvolve.tappedAction += (obj) => { Engine.Platforms.Unity.SingletonBehaviour<SceneProcessor>.instance.Goto("./Evolve"); };
            _btnAwake.tappedAction += (obj) => { Engine.Platforms.Unity.SingletonBehaviour<SceneProcessor>.instance.Goto("./Awake"); };
            // Dress-up gets no tap handler, and its tweener is disabled.
            _btnDressUp.GetComponent<ButtonTweener>().Disable();
            _btnCollection.tappedAction += (obj) => { Engine.Platforms.Unity.SingletonBehaviour<SceneProcessor>.instance.Goto("./CharacterList"); };
        }

        void ShowView()
        {
            SceneTitleView.Show("キャラクターメニュー");
            SceneBackButtonView.Hide();
            _transitioner.PrepareTransition();
            _transitioner.Show();
        }
    }
}
