/*
 * Shows the arena tier reward view for the player's current arena data. The view is hidden in
 * Awake, gets its transition ready in OnLoad, is filled from a new UserArenaProxy and shown on
 * arrival, and its hide transition is awaited on leave. Back goes to the parent scene.
 */
using System.Collections;
using Engine.Common;
using Engine.Platforms.Unity;
using Game.Model.Proxy;
using Game.Scene.Arena;
using UnityEngine;

namespace Game.Scene
{
	public class ArenaRewardScene : SceneTree.SceneObject
	{
		[SerializeField] private ArenaTierRewardView _arenaRewardView;


		void Awake()
		{
			// Keeps the view hidden until OnArrive plays its show transition.
			this._arenaRewardView.SetActive(false);
		}

		void Start()
		{
		}

		public override IEnumerator OnPrepare(SceneTree.SceneRequest scene_request)
		{
			return base.OnPrepare(scene_request);
		}

		public override IEnumerator OnLoad(SceneTree.SceneRequest scene_request)
		{
			this._arenaRewardView.PrepareTransition();

			yield break;
		}

		public override IEnumerator OnArrive(SceneTree.SceneRequest scene_request)
		{
			UI.SceneTitleView.Hide();
			UI.SceneBackButtonView.SetBack("..");

			// A new proxy is built on each arrival, so the view reflects the userArena data held
			// at that moment.
			var userArenaProxy = new UserArenaProxy(Singleton<UserDataProxy>.instance.userArena);

			this._arenaRewardView.Init(userArenaProxy);

			yield return _arenaRewardView.ShowTransition(null);
		}

		public override IEnumerator OnLeave(SceneTree.SceneRequest scene_request)
		{
			yield return this._arenaRewardView.HideTransition();
		}

		public override IEnumerator OnUnload(SceneTree.SceneRequest scene_request)
		{
			return base.OnUnload(scene_request);
		}

		public override System.Collections.IEnumerator OnAbort(System.Exception e)
		{
			return base.OnAbort(e);
		}
	}
}
