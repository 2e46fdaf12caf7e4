/*
 * Dialog built from a prefab that shows a finished hunter task and closes with a plain
 * DialogResult. Create instantiates it, and Init fills the task view and hooks the close button.
 * The close button and the back action both lead to the same Submit.
 */
using Game.Model.Proxy;
using Game.Scene.UI;
using UnityEngine;
using System.Collections;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI;
using Engine.Platforms.Unity.NGUI.Dialog;
using Game.Model;

namespace Game.Scene.HuntersGuild
{
	public class HunterTaskCompleteDialogView : DialogView
	{
		[SerializeField]
		private HunterTaskView _hunterTaskView;
		[SerializeField]
		private InteractionView _closeButton;
		
		public static HunterTaskCompleteDialogView Create()
		{
			return PrefabInstantiate.Create<HunterTaskCompleteDialogView>("Scene/HuntersGuild/HunterTaskCompleteDialog");
		}
		
		public void Init(UserHunterTaskProxy userHunterTaskProxy)
		{
			// With a null proxy this returns before the close button is hooked, so only the back
			// action can submit.
			if (userHunterTaskProxy == null)
			{
				return;
			}

			this._closeButton.tappedAction += this.OnSubmit;

			if (this._hunterTaskView != null)
			{
				this._hunterTaskView.Init(userHunterTaskProxy);
			}
		}

		private void OnSubmit(InteractionView view)
		{
			this.Submit(new DialogResult());
		}
		
		public override void OnBack()
		{
			this.OnSubmit(null);
		}


		/// <summary>
		/// Ends at once without yielding a frame, as does OnPeek below.
		/// </summary>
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
