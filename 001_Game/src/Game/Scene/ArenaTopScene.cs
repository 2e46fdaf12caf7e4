/*
 * Runs the arena top screen. OnLoad creates a task executor that Update runs each frame and
 * prepares the top view's transition. OnArrive shows the header, footer and top view and sets back
 * handling to OnBack. OnLeave queues the view's hide transition in the executor and waits for it
 * before calling the base leave.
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
using Game.Studio;
using Game.Stage;
using UnityEngine;
using DG.Tweening;
using System;
using Game.Scene.Chara;
using Game.Model.Proxy;

namespace Game.Scene
{
	public class ArenaTopScene : SceneTree.SceneObject
	{
		[SerializeField]private ArenaTopView _arenaTopView;

		/// <summary>
		/// Null until OnLoad; OnLeave depends on OnLoad having created it.
		/// </summary>
		private TaskExecutor _te;

		public override IEnumerator OnPrepare(SceneTree.SceneRequest scene_request)
		{
			return base.OnPrepare(scene_request);
		}

		public override IEnumerator OnLoad(SceneTree.SceneRequest scene_request)
		{
			this._te = new TaskExecutor();
			this._arenaTopView.PrepareTransition();

			yield return base.OnLoad(scene_request);
		}

		public override IEnumerator OnArrive(SceneTree.SceneRequest scene_request)
		{
			SceneTitleView.Hide();
			SceneBackButtonView.SetBack(OnBack);
			SingletonBehaviour<HeaderView>.instance.SetActive(true);
			SingletonBehaviour<FooterView>.instance.SetActive(true);

			this._arenaTopView.Show();

			yield return base.OnArrive(scene_request);
		}

		public override IEnumerator OnLeave(SceneTree.SceneRequest scene_request)
		{
			var pe = new Engine.Common.ParallelExecutableTask();

			pe.AddTask(new Engine.Platforms.Unity.CoroutineTask(this._arenaTopView.HideTransition(), 0));

			this._te.AddTask(pe);
			// The wait ends only through Update calling _te.Execute, which moves the task out of
			// the Execute state.
			while (pe.status == TaskStatus.Execute)
			{
				yield return null;
			}
			yield return base.OnLeave(scene_request);
		}

		public override IEnumerator OnUnload(SceneTree.SceneRequest scene_request)
		{
			return base.OnUnload(scene_request);
		}

		public override IEnumerator OnAbort(Exception e)
		{
			return base.OnAbort(e);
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
