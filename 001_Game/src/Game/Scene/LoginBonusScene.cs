/*
 * Plays the login-bonus sequence for the current user. On arrival it fades in a dimmed background,
 * builds one LoginBonusView per bonus record held by UserDataProxy, and adds each one to a single
 * ContentsViewSequencer. It then sends the receive request; once the response callback runs, it
 * fades in the "next" prompt and shows the first view. Each tap routed through _tapListener calls
 * ShowNext, which ignores taps while a step is still playing and blocks input until that step
 * ends.
 */
namespace Game.Scene {
	using Engine.Common;
	using Engine.Platforms.Unity;
	using Engine.Platforms.Unity.NGUI;
	using Game.Model.Proxy;
	using Game.Network;
	using Game.Scene.LoginBonus;
	using Game.Scene.UI;
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using UnityEngine;
	using SceneTree;
	using global::Network.Api;
	using DG.Tweening;
	using Master.Entity;
	using Game.Model;
	using UnityEngine.SceneManagement;
	using DG.Tweening.Core;
	using DG.Tweening.Core.Enums;
	using Game.Utility;

	public class LoginBonusScene : SceneObject{
		[SerializeField] private GameObject _content;
		[SerializeField] private InteractionView _tapListener;
		[SerializeField] private UIWidget _nextLabel;
		[SerializeField] private UIWidget _bg;

		private ContentsViewSequencer _seq;

		public LoginBonusScene (){
		}

		private void Start () {
			
		}

		public override IEnumerator OnPrepare (SceneRequest scene_request) {
			return base.OnPrepare(scene_request);
		}

		public override IEnumerator OnLoad (SceneRequest scene_request) {
			// Each tap starts its own coroutine, so repeated taps are filtered inside ShowNext
			// rather than here.
			_tapListener.tappedAction += obj => StartCoroutine(ShowNext());
			return base.OnLoad(scene_request);
		}

		public override IEnumerator OnArrive(SceneRequest scene_request)
		{
			// バックボタンを消す
			SceneBackButtonView.Hide();

			// Alpha is zeroed before activation so the background never appears at full opacity;
			// the tween then raises it to 0.75.
			_bg.alpha=0;
			_bg.gameObject.SetActive (true);

			DOTween.ToAlpha (
				()=>_bg.color,
				color=>_bg.color=color,
				0.75f,
				Constants.viewTransitDuration
			);

			// The sequencer is given navigation to the relative path ".." as its callback.
			// ShowNext and IsLastSequence later query this same instance.
			_seq = new ContentsViewSequencer(()=>{
				SingletonBehaviour<SceneProcessor>.instance.Goto("..");
			});

			//サーバー側から取得した履歴の数分プレハブ作る
			List<UserLoginBonusProxy> login_bonus_list=
				Singleton<UserDataProxy>.instance.GetUserLoginBonusProxyList();

			// If the list is empty, no views are queued, but the receive request and the first
			// ShowNext still run.
			foreach(UserLoginBonusProxy login_bonus in login_bonus_list){
				LoginBonusView loginbonus_prefab = LoginBonusView.Create(login_bonus);

				loginbonus_prefab.transform.ResetTo(_content.transform);
				loginbonus_prefab.transform.localScale = Vector3.one;
				loginbonus_prefab.transform.localPosition = Vector3.zero;

				//各プレハブの最大縦幅をセット

				loginbonus_prefab.GetComponent<UITransitioner>().maxHeight=

					loginbonus_prefab.GetComponent<UIWidget>().height;

				loginbonus_prefab.GetComponent<UITransitioner>().maxWidth=

					loginbonus_prefab.GetComponent<UIWidget>().width; 

				// PrepareTransition runs only after maxHeight and maxWidth are copied from the
				// widget, so it works from the view's authored size.
				loginbonus_prefab.PrepareTransition();
				_seq.Add(loginbonus_prefab, true);
			}

			// ReceiveTask yields until the request finishes, and the prompt and first view are set
			// up inside its callback. base.OnArrive therefore runs only after that.
			yield return ReceiveTask(()=>{
				_nextLabel.alpha=0;
                _nextLabel.SetActive(true);

                DOTween.ToAlpha (
					() => _nextLabel.color,
					color => _nextLabel.color=color,
					1f,
					Constants.viewTransitDuration
				);

				StartCoroutine(ShowNext());

            });
			//SceneObject.OnArriveを呼び出す
			yield return base.OnArrive(scene_request);
		}

		public override IEnumerator OnLeave(SceneRequest scene_request)
		{
			// The fade back to 0 is not awaited; it plays alongside the base leave transition.
			DOTween.ToAlpha (
				()=>_bg.color,
				color=>_bg.color=color,
				0,
				Constants.viewTransitDuration
			);
			return base.OnLeave(scene_request);
		}

		public override IEnumerator OnUnload(SceneRequest scene_request){
			return base.OnUnload(scene_request);
		}

		public override IEnumerator OnAbort(Exception e){
			return base.OnAbort(e);
		}

		private IEnumerator ReceiveTask(Action onFinish=null){
			LoginBonusReceiveRequest request = new LoginBonusReceiveRequest();

			yield return Singleton<RequestProcessor>.instance.Request<
				LoginBonusReceiveRequest,
				LoginBonusReceiveResponse,
				LoginBonusReceiveProxy>(
					request,
					(LoginBonusReceiveProxy proxy) => {
						if(onFinish != null){
							onFinish();
						}
					},
					true
			);

		}

		private IEnumerator ShowNext(){
			// While the sequencer reports it is processing, the tap is dropped and the current
			// step is left untouched.
			if(_seq.isProcessing){
				Debug.Log("連打ダメ、絶対！");
				yield break;
			}

			_tapListener.enableInput = false;

			// When IsLastSequence is true, the prompt fades to 0 as the final step begins.
			if(_seq.IsLastSequence()){
				DOTween.ToAlpha (
					() => _nextLabel.color,
					color => _nextLabel.color=color,
					0,
					Constants.viewTransitDuration
				);
			}

			yield return _seq.ShowNext();

			// Input returns only after the step's coroutine completes, so no tap can land
			// mid-step.
			_tapListener.enableInput = true;
		}
	}
}
