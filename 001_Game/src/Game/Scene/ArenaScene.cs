/*
 * Runs the arena hub screen. OnLoad creates a task executor, starts the arena BGM and fades the
 * background in. OnArrive shows the header and footer, the tutorial button for "arena" and the
 * ArenaCheckView, which receives the executor. OnLeave runs the view's hide transition through
 * that executor and waits for it, and OnUnload fades the background out before finishing. Back
 * uses the scene history when possible and otherwise goes Home.
 */
using System.Collections;
using Engine.Common;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI.Dialog;
using Engine.Sound;
using Network.Api;
using Game.Scene.Arena;
using Game.Scene.Home;
using Game.Scene.UI;
using UnityEngine;
using DG.Tweening;
using System;
using System.Globalization;

namespace Game.Scene
{
    public class ArenaScene : SceneTree.SceneObject
	{
		[SerializeField]private ArenaCheckView _arenaCheckView;
        [SerializeField]private UITexture _bg;

        private TaskExecutor _te;

		public override IEnumerator OnPrepare(SceneTree.SceneRequest scene_request)
		{
			return base.OnPrepare(scene_request);
		}

		void Awake()
		{
            // The background starts transparent so the OnLoad tween fades it from 0 to 1.
            _bg.alpha = 0;
		}

		public override IEnumerator OnLoad(SceneTree.SceneRequest scene_request)
		{
			// Created before OnArrive hands it to the check view; OnLeave also depends on it being
			// set.
			_te = new TaskExecutor();

			_arenaCheckView.PrepareTransition();

            Singleton<SoundPlayer>.instance.PlayBgm("bgm", "bgm_cut10_arena");

            DOTween.ToAlpha(
                    () => this._bg.color,
                    (color) => this._bg.color = color,
                    1f,
                    0.2f
                    ).SetEase(Ease.Linear);
            


            yield return base.OnLoad(scene_request);
		}

		public override IEnumerator OnArrive(SceneTree.SceneRequest scene_request)
		{
			SceneTitleView.Hide();
			SingletonBehaviour<HeaderView>.instance.SetActive(true);
			SingletonBehaviour<FooterView>.instance.SetActive(true);
			SceneBackButtonView.SetBack(OnBack);

            UI.FirstViewTutorialButtonView.Show("arena");

			this._arenaCheckView.Init(_te);
			this._arenaCheckView.Show();

			// These lines only write the device culture and its LCID to the log.
			Debug.Log("CultureInfo.CurrentCulture:" + CultureInfo.CurrentCulture);
			Debug.Log("CultureInfo.CurrentCulture.LCID:" + CultureInfo.CurrentCulture.LCID);

			yield return base.OnArrive(scene_request);
        }

        public override IEnumerator OnLeave(SceneTree.SceneRequest scene_request)
        {
            FirstViewTutorialButtonView.Hide();

            var pe = new Engine.Common.ParallelExecutableTask();

			pe.AddTask(new Engine.Platforms.Unity.CoroutineTask(this._arenaCheckView.HideTransition(), 0));

            this._te.AddTask(pe);
            // Progress comes from Update calling _te.Execute each frame; this loop yields one
            // frame at a time while the task reports Execute.
            while (pe.status == TaskStatus.Execute)
            {
                yield return null;
            }
			yield return base.OnLeave(scene_request);
		}

		public override IEnumerator OnUnload(SceneTree.SceneRequest scene_request)
		{
            Tween tween = DOTween.ToAlpha(
                () => this._bg.color,
                (color) => this._bg.color = color,
                0f,
                0.2f
				).SetEase(Ease.Linear);

            // The unload completes only after the 0.2-second fade-out stops playing.
            yield return new WaitWhile(() => tween.IsPlaying());
        }

		public override IEnumerator OnAbort(Exception e)
		{
			return base.OnAbort(e);
		}

		public override void OnBack()
		{
			// Back goes to the previous scene in the history when there is one; otherwise it falls
			// back to the Home scene.
			if (SingletonBehaviour<SceneTree.SceneProcessor>.instance.CanHistoryBack())
			{
				SingletonBehaviour<SceneTree.SceneProcessor>.instance.HistoryBack();
			}
			else
			{
				SingletonBehaviour<SceneTree.SceneProcessor>.instance.Goto("/Home");
			}
		}

		void Start()
		{
		}

		void Update()
		{
			if (_te != null)
			{
				_te.Execute();
			}
		}
	}
}
