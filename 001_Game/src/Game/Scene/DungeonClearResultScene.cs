/*
 * A scene shown after a dungeon clear that steps through result pages on tap. OnLoad hooks the tap
 * listener, readies both views' transitions, takes a label widget from the first scene argument
 * and starts the dungeon BGM. OnArrive hides the header, footer, title and back button, then fills
 * the views from the user's dungeon proxy. It queues them in a ContentsViewSequencer whose finish
 * callback goes to "/Dungeon/". Each tap runs ShowNext, which ignores taps while a step is still
 * in progress.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using DG.Tweening;
using Engine.Common;
using Engine.Sound;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI;
using Engine.Platforms.Unity.NGUI.Dialog;
using SceneTree;
using Game.Scene.UI;
using Game.Scene.Dungeon;
using Game.Scene.Chara;
using Game.Model.Proxy;
using Master;

namespace Game.Scene {

	public class DungeonClearResultScene : SceneObject {
		[SerializeField] InteractionView _tapListener;

		[SerializeField] DungeonClearTresureResultView _tresureResultView;
		[SerializeField] DungeonClearTouhaResultView _touhaResultView;

		ContentsViewSequencer _seq;
		/// <summary>
		/// A label faded out before the last page is shown; it is checked for null before use.
		/// </summary>
		UIWidget _nextLabel;

		void Start(){
		}

		public override IEnumerator OnPrepare (SceneRequest scene_request)
		{
			return base.OnPrepare (scene_request);
		}

		public override IEnumerator OnLoad (SceneRequest scene_request)
		{
			_tapListener.tappedAction += onTouch;

			// ロード不要なので同期的に呼び出す
			_tresureResultView.PrepareTransition();
			_touhaResultView.PrepareTransition();
			
			// The first scene argument is cast to UIWidget, so an argument of any other type
			// throws InvalidCastException.
			_nextLabel = (UIWidget)scene_request.GetArg(0);
			
			Singleton<Engine.Sound.SoundPlayer>.instance.PlayBgm("bgm", "bgm_ui04_dungeon", 1f, 0);

			yield break;
		}

		public override IEnumerator OnArrive (SceneRequest scene_request)
		{
			SceneTitleView.Hide();
			SceneBackButtonView.Hide();
			SingletonBehaviour<HeaderView>.instance.SetActive(false);
			SingletonBehaviour<FooterView>.instance.SetActive(false);

			var userDungeonProxy = Singleton<UserDataProxy>.instance.userDungeonProxy;
			_tresureResultView.Init(userDungeonProxy.treasureRewardList);
			_touhaResultView.Init(userDungeonProxy);

			_seq = new ContentsViewSequencer(()=>{
				SingletonBehaviour<SceneProcessor>.instance.Goto(
					"/Dungeon/",
					true);
			});
			// The treasure page is always queued; the point page is queued only when the dungeon
			// was completed.
			_seq.Add(_tresureResultView, true);
			if(userDungeonProxy.userDungeon.completed){
				_seq.Add(_touhaResultView, true);
			}
			
			// The first page is shown right away, without waiting for a tap.
			StartCoroutine(ShowNext());

			return base.OnArrive (scene_request);
		}

		void onTouch(InteractionView obj)
		{
			StartCoroutine(ShowNext());
		}

		public override IEnumerator OnLeave (SceneRequest scene_request)
		{
			SingletonBehaviour<SceneProcessor>.instance.HistoryClear();
			
			return base.OnLeave (scene_request);
		}

		public override IEnumerator OnUnload (SceneRequest scene_request)
		{
			return base.OnUnload (scene_request);
		}

		public override IEnumerator OnAbort (Exception e)
		{
			return base.OnAbort (e);
		}

		/// <summary>
		/// Empty override, so back input does nothing on this scene.
		/// </summary>
		public override void OnBack(){
		}

		IEnumerator ShowNext(){
			// The isProcessing guard drops taps that arrive while a page transition is running.
			if(_seq.isProcessing){
				Debug.Log("連打ダメ、絶対！");
				yield break;
			}
			// Input is disabled for the whole step and re-enabled only after the sequencer's step
			// finishes.
			_tapListener.enableInput = false;
			// Before the final step, the next label fades to alpha 0 over 0.2s.
			if (_seq.IsLastSequence() && _nextLabel != null)
			{
				DOTween.ToAlpha(()=>_nextLabel.color, (color)=>_nextLabel.color = color, 0, 0.2f);
			}
			yield return _seq.ShowNext();
			_tapListener.enableInput = true;
		}
	}
}
