/*
 * Dialog showing one hunter task, with buttons to take it on or stop it. Init chooses which of the
 * receive and stop buttons is visible from the task's active flag. Receive submits a
 * ConfirmDialogResult of true and stop submits false, while cancel pops the dialog stack without
 * submitting. Back is routed through the cancel button's Tap, so it acts as a cancel tap.
 */
using Game.Model;
using Game.Model.Proxy;
using Game.Scene.UI;
using System.Collections;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI;
using Engine.Platforms.Unity.NGUI.Dialog;
using UnityEngine;

namespace Game.Scene.HuntersGuild
{
	public class HunterTaskDetailDialogView : DialogView
	{
		[SerializeField]
		private HunterTaskView _hunterTaskView;
		[SerializeField]
		private InteractionView _receiveButton;
		[SerializeField]
		private InteractionView _stopButton;
		[SerializeField]
		private InteractionView _cancelButton;
		private UserHunterTaskProxy _userHunterTaskProxy;
		
		public static HunterTaskDetailDialogView Create()
		{
			return PrefabInstantiate.Create<HunterTaskDetailDialogView>("Scene/HuntersGuild/HunterTaskDetailDialog");
		}
		
		public void Init(UserHunterTaskProxy userHunterTaskProxy)
		{
			this._userHunterTaskProxy = userHunterTaskProxy;

			if (this._userHunterTaskProxy == null)
			{
				return;
			}

			this._receiveButton.tappedAction += this.OnReceive;
			this._stopButton.tappedAction += this.OnStop;
			this._cancelButton.tappedAction += this.OnCancel;

			// Only one of the two buttons shows: an inactive task offers receive, an active one
			// offers stop.
			this._receiveButton.SetActive(!this._userHunterTaskProxy.active);
			this._stopButton.SetActive(this._userHunterTaskProxy.active);

			// A DISABLE status keeps the receive button visible but switches its ButtonTweener to
			// the disabled state.
			if (this._userHunterTaskProxy.status == global::Network.Api.UserHunterTaskStatusType.DISABLE)
			{
				this._receiveButton.GetComponent<ButtonTweener>().Disable();
			}

			if (this._hunterTaskView != null)
			{
				this._hunterTaskView.Init(userHunterTaskProxy);
			}
		}

		private void OnReceive(InteractionView view)
		{
			this.Submit(new ConfirmDialogResult(true));
		}

		private void OnStop(InteractionView view)
		{
			this.Submit(new ConfirmDialogResult(false));
		}

		/// <summary>
		/// Pops the dialog stack directly, so no ConfirmDialogResult is submitted.
		/// </summary>
		private void OnCancel(InteractionView view)
		{
			SingletonBehaviour<DialogStack>.instance.Pop();
		}

		public override void OnBack()
		{
			this._cancelButton.Tap();
		}


		public override IEnumerator OnUnder()
		{
			yield break;
		}

		public override IEnumerator OnPeek()
		{
			yield break;
		}
	}
}
