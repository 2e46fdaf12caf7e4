/*
 * Main equipment menu. Each of six buttons forwards its tap to a matching event that the owning
 * scene subscribes to.
 */
using UnityEngine;
using Engine.Platforms.Unity.NGUI;
#pragma warning disable 0219
#pragma warning disable 0649

namespace Game.Scene.Equipment
{
	public class EquipmentMenuView : Game.Scene.UI.ContentsView
	{
		[SerializeField]
		InteractionView _ListButton;
		[SerializeField]
		InteractionView _AttachButton;
		[SerializeField]
		InteractionView _SellButton;
		[SerializeField]
		InteractionView _EnhanceButton;
		[SerializeField]
		InteractionView _CraftButton;
		[SerializeField]
		InteractionView _ListItem;

		public event System.Action listTapped;
		public event System.Action attachTapped;
		public event System.Action sellTapped;
		public event System.Action enhanceTapped;
		public event System.Action craftTapped;
		public event System.Action listItemTapped;


		/// <summary>
		/// The lambdas read each event when a tap happens, so subscribers added after Awake still
		/// receive taps.
		/// </summary>
		protected override void Awake()
		{
			// Each event is raised directly, so it must have a subscriber before its button is
			// tapped.
			_ListButton.tappedAction += (InteractionView obj) => {
				listTapped();
			};
			_AttachButton.tappedAction += (InteractionView obj) => {
				attachTapped();
			};
			_SellButton.tappedAction += (InteractionView obj) => {
				sellTapped();
			};
			_EnhanceButton.tappedAction += (InteractionView obj) => {
				enhanceTapped();
			};
			_CraftButton.tappedAction += (InteractionView obj) => {
				craftTapped();
			};
			_ListItem.tappedAction += (InteractionView obj) => {
				listItemTapped();
			};
		}

	}

}
