/*
 * A confirmation dialog for retiring from a battle. Set shows a copy of the dropped item view
 * built from the quest history and wires OK to submit true and Cancel to submit false. The back
 * action taps Cancel, so it gives the same result as Cancel.
 */
using System;
using System.Collections;
using UnityEngine;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI;
using Engine.Platforms.Unity.NGUI.Dialog;
using Game.Quest;

namespace Game.Scene.Battle
{
	public class RetireDialogView : DialogView
	{
		[SerializeField]
		private InteractionView _buttonOK;

		[SerializeField]
		private InteractionView _buttonCancel;

		[SerializeField]
		private GameObject _droppedItemViewRoot;

		[SerializeField]
		private DroppedItemView _droppedItemView;

		private DroppedItemView _droppedItemViewInstance;

		public static RetireDialogView Create()
		{
			return PrefabInstantiate.Create<RetireDialogView>("Scene/Battle/BattleRetireDialogView");
		}

		public void Set(QuestHistoryDescriptor history)
		{
			// A new copy of the template is placed under the root at its origin with unit scale,
			// and the serialized template is not modified.
			_droppedItemViewInstance = UnityEngine.Object.Instantiate(_droppedItemView.gameObject, _droppedItemViewRoot.transform).GetComponent<DroppedItemView>();
			_droppedItemViewInstance.transform.localPosition = Vector3.zero;
			_droppedItemViewInstance.transform.localScale = Vector3.one;
			_droppedItemViewInstance.Initialize(history);
			_buttonOK.tappedAction += new Action<InteractionView>(OnYes);
			_buttonCancel.tappedAction += new Action<InteractionView>(OnNo);
		}

		protected virtual void OnYes(InteractionView obj)
		{
			Submit(new ConfirmDialogResult(true));
		}

		protected virtual void OnNo(InteractionView obj)
		{
			Submit(new ConfirmDialogResult(false));
		}

		/// <summary>
		/// The under and peek hooks finish at once, so the dialog has no transition for them.
		/// </summary>
		public override IEnumerator OnUnder()
		{
			yield break;
		}

		public override IEnumerator OnPeek()
		{
			yield break;
		}

		public override void OnBack()
		{
			_buttonCancel.Tap();
		}
	}
}
