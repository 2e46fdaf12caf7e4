/*
 * A dialog for entering a party name that returns a PartyNameInputResult with a yes/no flag and
 * the name. Create instantiates the prefab and fills the label and input with a default name.
 * Typing turns tabs and spaces into full-width spaces, and a submit keeps the text only if it has
 * 1 to 12 characters, otherwise the last accepted name comes back. The submit button forces an
 * input submit before closing with yes, and cancel or back closes with no and the stored name.
 */
using System;
using UnityEngine;
using Engine.Platforms.Unity.NGUI;
using Engine.Platforms.Unity.NGUI.Dialog;
using Game.Scene.UI;
using Engine.Common;

namespace Game.Scene.PartyOrganize
{
	/// <summary>
	/// パーティ名入力
	/// </summary>
	public class PartyNameInputResult : ConfirmDialogResult
	{
		public string deckName;

		public PartyNameInputResult( bool is_yes, string partyName ) : base( is_yes )
		{
			deckName = partyName;
		}
	}

	public class PartyNameInputDialogView : DialogView
	{
		#region Embedded field

		[SerializeField]
		private InteractionView _SubmitButton;
		
		[SerializeField]
		private InteractionView _CancelButton;

		[SerializeField]
		private UILabel _inputLabel;

		[SerializeField]
		private UIInput _input;
		#endregion

		#region Public methods

		public static PartyNameInputDialogView Create(string default_name)
		{
			PartyNameInputDialogView prefab = UnityEngine.Resources.Load<PartyNameInputDialogView>("Scene/UI/PartyNameInputDialogView");
			PartyNameInputDialogView instance = UnityEngine.Object.Instantiate<PartyNameInputDialogView>(prefab);
			instance.Set(default_name);
			return instance;
		}

		/// <summary>
		/// 初期化
		/// </summary>
		/// <param name="default_name">Name.</param>
		public void Set( string default_name )
		{
			_name = default_name;
			_inputLabel.text = _name;
			_input.value = _name;
		}

		#endregion // Public methods
		#region Local
		string _name;
		
		void Awake()
		{
			// Unity runs Awake during Instantiate for an active object, so these hooks are in
			// place before Create calls Set.
			_input.onChange.Add( new EventDelegate( new EventDelegate.Callback( this.OnInputChange ) ) );
			_input.onSubmit.Add( new EventDelegate( new EventDelegate.Callback( this.OnInputSubmit ) ) );
			
			_SubmitButton.tappedAction += obj => {
				_input.Submit();
				Submit(new PartyNameInputResult(true, _name));
			};
			
			_CancelButton.tappedAction += obj => {
				Submit(new PartyNameInputResult(false, _name));
			};
		}
		
		void OnInputChange()
		{
			_input.value = _input.value.Replace( "\t", "　" );
			_input.value = _input.value.Replace( " ", "　" );
			_input.value = _input.value.Replace( "\r", string.Empty );
			_input.value = _input.value.Replace( "\n", string.Empty );
		}
		
		void OnInputSubmit()
		{
			if (!OnNameValidate(_input.value))
			{
				// A rejected name reverts both the label and the input, so _name keeps the last
				// valid value.
				_inputLabel.text = _name;
				_input.value = _name;
				return;
			}
			OnInputChange();
			_name = _input.value;
		}
		
		private bool OnNameValidate(string val)
		{
			if(string.IsNullOrEmpty(val))
			{
				return false;
			}
			// Length counts UTF-16 characters: 12 passes and 13 fails.
			if (12 < val.Length)
			{
				return false;
			}
			return true;
		}
		#endregion
		
		#region DialogView
		
		public override void OnBack()
		{
			_CancelButton.Tap();
		}
		#endregion
	}
}
