/*
 * One portrait slot in the battle timeline strip. Initialize gives it a blue frame for a player
 * unit and red otherwise, or blanks and disables the slot for a null pointer. The selection marker
 * is set from isSelected in either case.
 */
using System;
using Engine.Platforms.Unity.NGUI;
using Game.Battle;
using UnityEngine;

namespace Game.Scene.Battle
{
	public class UnitTimelineCell : InteractionView
	{
		[SerializeField]
	    UISprite _base = null;

		[SerializeField]
	    UITexture _icon = null;

		[SerializeField]
		GameObject _selected = null;

		public Action<UnitTimelineCell> onTapped;

		public BattlerPointer pointer { get; protected set;}

		public void Select()
		{
			_selected.SetActive(true);
		}

		public void UnSelect()
		{
			_selected.SetActive(false);
		}

		private void Awake()
		{
			this.enableInput = false;
			this.UnSelect();
		}
		
		public void Initialize(BattlerPointer p, Texture icon, bool isPlayer, bool isSelected)
		{
			this.pointer = p;
			if (pointer.isNull())
			{
				_base.enabled = false;
				_icon.enabled = false;
				this.enableInput = false;
			}
			else
			{
				_base.enabled = true;
				if (isPlayer)
				{
					_base.spriteName = "frm_list_item_s_blue";
				}
				else
				{
					_base.spriteName = "frm_list_item_s_red";
				}
				this.enableInput = true;

				_icon.enabled = true;
				_icon.mainTexture = icon;
			}

			if (isSelected)
			{
				Select();
			}
			else
			{
				UnSelect();
			}
		}

		/// <summary>
		/// onTapped is invoked without a null check, so it must be assigned before the cell can
		/// receive a tap.
		/// </summary>
		protected override void OnTapped()
		{
			base.OnTapped();

			this.onTapped(this);
		}
	}
}
