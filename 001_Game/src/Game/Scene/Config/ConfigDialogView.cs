/*
 * Settings dialog that hosts an option panel and, during battle, a battle menu panel inside one
 * scroll view. The parameterless Initialize shows options only. The battle overload adds tabs and
 * a retire button, shrinks and shifts the scroll area, and lets the tabs switch the active panel.
 * Retiring opens a confirmation dialog built from the stored quest history.
 */
using UnityEngine;
using Network.Api;
using Engine.Common;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI;
using Engine.Platforms.Unity.NGUI.Dialog;
using Engine.Sound;
using Game.Network;
using Game.Model.Proxy;
using Game.Scene.UI;

namespace Game.Scene.Config
{
	public class ConfigDialogView : CommonConfirmDialogView
	{
		[SerializeField]
		private SomehowScrollView _scroll;
		[SerializeField]
		private UILabel _optionTitleLabel;
		[SerializeField]
		private UILabel _battleTitleLabel;
		[SerializeField]
		private OptionView _option;
		[SerializeField]
		private BattleMenuView _battle;
		[SerializeField]
		private UIWidget _retireArea;
		[SerializeField]
		private InteractionView _retireButton;
		[SerializeField]
		private TabButtonGroup _tab;

		private Game.Quest.QuestHistoryDescriptor _history;

		public static ConfigDialogView Create()
		{
			return PrefabInstantiate.Create<ConfigDialogView>("Scene/Config/ConfigDialog", null);
		}

		/// <summary>
		/// Outside battle, the tabs, retire area, battle title and battle panel are hidden; only
		/// the options are added to the scroll view, which is reset to ratio 0.
		/// </summary>
		public void Initialize()
		{
			_tab.gameObject.SetActive(false);
			_retireArea.gameObject.SetActive(false);
			_battleTitleLabel.gameObject.SetActive(false);
			_option.Initialize();
			_option.gameObject.SetActive(true);
			_battle.gameObject.SetActive(false);
			_scroll.AddWidget(_option.GetComponent<UIWidget>());
			_scroll.ScrollByRatio(0f);
		}

		public void Initialize(Game.Battle.BattleInitializeData battleData, Game.Quest.QuestHistoryDescriptor quest_descriptor)
		{
			_tab.gameObject.SetActive(true);
			_retireArea.gameObject.SetActive(true);
			_optionTitleLabel.gameObject.SetActive(false);
			// Height drops by the tab height, the retire area height and 10 more. For example, 800
			// with a 60 tab and a 100 retire area leaves 630. The view is then moved down by the
			// tab height.
			_scroll.ModifyHeight(_scroll.height - _tab.GetComponent<UIWidget>().height - _retireArea.height - 10);
			_scroll.transform.localPosition += Vector3.down * _tab.GetComponent<UIWidget>().height;
			_option.Initialize();
			_scroll.AddWidget(_battle.GetComponent<UIWidget>());
			_scroll.AddWidget(_option.GetComponent<UIWidget>());
			_retireButton.tappedAction += OnRetire;
                // OnTab maps index 0 to the battle menu and any other index to options; 0 is the
                // starting tab.
                _tab.Initialize(OnTab, 0);
			_battle.Initialize(battleData, quest_descriptor);
			// Kept so OnRetire can hand it to the retire dialog.
			_history = quest_descriptor;
			_scroll.CalculateWidget();
		}

                /// <summary>
                /// Triggers the retire button's tap from code.
                /// </summary>
                public void ShowRetire ()
                {
                        _retireButton.Tap ();
                }

                private void OnTab(int index)
                {
                        // Each switch hides one panel, resets the scroll, shows the other, then
                        // recalculates the widgets so the scroll extents match the visible panel.
                        if (index == 0)
                        {
                                _option.gameObject.SetActive(false);
                                _scroll.ScrollByRatio(0f);
				_battle.gameObject.SetActive(true);
				_scroll.CalculateWidget();
                        }
                        else
                        {
                                _battle.gameObject.SetActive(false);
                                _scroll.ScrollByRatio(0f);
				_option.gameObject.SetActive(true);
				_scroll.CalculateWidget();
                        }
		}

		private void OnRetire(InteractionView obj)
		{
			var view = Game.Scene.Battle.RetireDialogView.Create();
			view.Set(_history);
			// The retire dialog is popped on any result; only a yes confirmation submits this
			// dialog.
			SingletonBehaviour<DialogStack>.instance.PushInstance(view, (result) => {

				var confirm = result as ConfirmDialogResult;
				SingletonBehaviour<DialogStack>.instance.Pop(1);

				if(confirm.isYes) 
				{
					Submit(submitResult);
				}
			});
		}
	}
}
