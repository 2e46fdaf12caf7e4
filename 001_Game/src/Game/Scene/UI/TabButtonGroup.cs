/*
 * Turns a list of buttons into a tab strip with one highlighted entry: each press plays a touch
 * sound, recolours every tab and reports the pressed button's list index through the callback
 * given to Initialize.
 */
using UnityEngine;
using System;

using System.Collections.Generic;
using Engine.Common;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI;
using Engine.Sound;

namespace Game.Scene.UI
{
	public class TabButtonGroup : MonoBehaviour
	{
		[SerializeField] private List<InteractionView> _buttons;

		private	Action<int>    	_onSelect;
		private static Color inActiveColor = new Color(0x7E/255f, 0x6E/255f, 0x61/255f);

		public TabButtonGroup(){}
		/// <summary>
		/// PlaySE is added before Activate, so the sound comes before the selection callback; calls
		/// through Select skip the sound.
		/// </summary>
		void Awake()
		{
			foreach(var button in _buttons )
			{
				button.pressedAction += PlaySE;
				button.pressedAction += Activate;
			}
		}

		public void Initialize( Action<int> on_select, int selected_index = -1 )
		{
			_onSelect = on_select;

			if( 0 <= selected_index )
			{
				Select( selected_index );	
			}
		}

		public void Select( int index )
		{
			Activate( _buttons[index] );
		}

		private void PlaySE( InteractionView button )
		{
			Singleton<SoundPlayer>.instance.PlaySe( SoundPlayer.SeType.se_touch );
		}

		/// <summary>
		/// Initialize must have run first, since _onSelect is invoked here without a null check.
		/// </summary>
		private void Activate( InteractionView button )
		{
			for( int i = 0;i < _buttons.Count;i ++ )
			{
				if( _buttons[i] == button )
				{
					Tab( _buttons[i], Color.white );
					_onSelect( i );
				}
				else
				{
					Tab( _buttons[i], inActiveColor );
				}
			}	
		}

		private void Tab( InteractionView target, Color color )
		{
			foreach( var widget in target.GetComponentsInChildren<UIWidget>() )
			{
				widget.color = color;
			}
		}
	}
}
