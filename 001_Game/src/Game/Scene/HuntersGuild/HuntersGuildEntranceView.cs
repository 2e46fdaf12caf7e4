/*
 * Main guild screen for one area: it shows the area title, the guide character, and either the
 * list of available hunter tasks or the one active task. It holds no game logic of its own; each
 * user action becomes a call on one of the public callback fields, which the owner assigns. Swipes
 * and the arrow buttons both lead to ChangeArea. UpdateData can be called again with new data
 * without rewiring the buttons hooked in Awake.
 */
using System.Collections.Generic;
using Engine.Common;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI;
using Game.Model;
using Game.Model.Proxy;
using Game.Scene.Area;
using Game.Scene.UI;

using System;
using System.Collections;
using UnityEngine;

namespace Game.Scene.HuntersGuild
{
	public class HuntersGuildEntranceView : ContentsView
	{
		[SerializeField]
		private AreaTitleView _areaTitle;
		[SerializeField]
		private HuntersGuildOjisanView _ojisanView;
		[SerializeField]
		private CurrentHunterTaskView _currentHunterTaskView;
		[SerializeField]
		private HunterTaskListView _hunterTaskListView;
		[SerializeField]
		private InteractionView _nextArrow;
		[SerializeField]
		private InteractionView _prevArrow;
		[SerializeField]
		private InteractionView _areaMapButton;
		/// <summary>
		/// The last data passed to UpdateData; the area map callback receives it.
		/// </summary>
		private UserHunterTasksProxy _userHunterTasksProxy;

		/// <summary>
		/// Null when the base transitioner is not a UITransitioner, in which case SetTransitType
		/// does nothing.
		/// </summary>
		private UITransitioner _transitioner;
		
		/// <summary>
		/// Raised with Left for the next area and Right for the previous one.
		/// </summary>
		public System.Action<InteractionView.SwipeDirection> onChange;
		public System.Action<UserHunterTasksProxy> onGotoAreaMap;
		public System.Action<UserHunterTaskProxy> onShowDetail;
		public System.Action<UserHunterTaskProxy> onReceive;
		public System.Action<UserHunterTaskProxy> onComplete;
		public System.Action<UserHunterTaskProxy> onStop;

		public UserHunterTasksProxy userHunterTasksProxy
		{
			get { return _userHunterTasksProxy; }
		}


		protected override void Awake()
		{
			base.Awake();

			if (this._nextArrow != null)
			{
				this._nextArrow.tappedAction += this.OnNextArea;
			}

			if (this._prevArrow != null)
			{
				this._prevArrow.tappedAction += this.OnPrevArea;
			}

			if (this._areaMapButton != null)
			{
				this._areaMapButton.tappedAction += this.OnGotoAreaMap;
			}

			// Set once in Awake, before any Init, while the two task views get theirs on each
			// UpdateData.
			this._ojisanView.inputTransfer = this;
			this._transitioner = this.transitioner as UITransitioner;
		}

		public void Init(UserHunterTasksProxy userHunterTasksProxy, bool showArrowButton)
		{
			// Both arrows share one flag, so they are shown or hidden together.
			this._nextArrow.SetActive(showArrowButton);
			this._prevArrow.SetActive(showArrowButton);

			UpdateData(userHunterTasksProxy);
		}

		public void UpdateData(UserHunterTasksProxy userHunterTasksProxy)
		{
			this._userHunterTasksProxy = userHunterTasksProxy;

			// A null proxy is stored and ends the update, leaving the previous title and task
			// views on screen.
			if (this._userHunterTasksProxy == null)
			{
				return;
			}

			if (this._areaTitle != null)
			{
				this._areaTitle.UpdateData(this._userHunterTasksProxy.userAreaProxy);
			}

			if (this._ojisanView != null)
			{
				this._ojisanView.UpdateData(userHunterTasksProxy);
			}

			// Only one of the two task views is active at a time: with no active task the list is
			// shown, otherwise the current-task view.
			if (this._userHunterTasksProxy.activeHunterTask == null)
			{
				this._currentHunterTaskView.SetActive(false);

				this._hunterTaskListView.inputTransfer = this;
				this._hunterTaskListView.SetActive(true);
				// Cell taps and detail taps both open the task detail; the complete tap goes to
				// CompleteHunterTask.
				this._hunterTaskListView.Init(this._userHunterTasksProxy,
					(InteractionView view, UserHunterTaskProxy proxy) => { this.ShowHunterTaskDetail(proxy); },
					(InteractionView view, UserHunterTaskProxy proxy) => { this.ShowHunterTaskDetail(proxy); },
					(InteractionView view, UserHunterTaskProxy proxy) => { this.CompleteHunterTask(proxy); });
			}
			else
			{
				this._hunterTaskListView.SetActive(false);
				
				this._currentHunterTaskView.inputTransfer = this;
				this._currentHunterTaskView.SetActive(true);
				this._currentHunterTaskView.Init(this._userHunterTasksProxy.activeHunterTask,
					(InteractionView view, UserHunterTaskProxy proxy) => { this.ShowHunterTaskDetail(proxy); },
					(InteractionView view, UserHunterTaskProxy proxy) => { this.ShowHunterTaskDetail(proxy); },
					(InteractionView view, UserHunterTaskProxy proxy) => { this.CompleteHunterTask(proxy); });
			}
		}

		/// <summary>
		/// Waits for the base transition to finish, then starts the guide view's transition as its
		/// own coroutine, so this does not wait for that one.
		/// </summary>
		public override IEnumerator ShowTransition(System.Action onfinish = null)
		{
			yield return base.ShowTransition(onfinish);
			StartCoroutine(this._ojisanView.ShowTransition());
		}

		public void SetTransitType(TransitType type)
		{
			if (this._transitioner != null)
			{
				this._transitioner.transitType = type;
			}
		}
		
		/// <summary>
		/// Only horizontal swipes change the area; up and down swipes are ignored.
		/// </summary>
		protected override void OnSwipe(InteractionView.SwipeDirection direction)
		{
			if (direction != InteractionView.SwipeDirection.Left
				&& direction != InteractionView.SwipeDirection.Right)
			{
				return;
			}

			this.ChangeArea(direction);
		}
		
		
		private void OnNextArea(InteractionView btn)
		{
			this.ChangeArea(InteractionView.SwipeDirection.Left);
		}

		private void OnPrevArea(InteractionView btn)
		{
			this.ChangeArea(InteractionView.SwipeDirection.Right);
		}

		private void ChangeArea(InteractionView.SwipeDirection direction)
		{
			if (this.onChange != null)
			{
				this.onChange(direction);
			}
		}


		private void OnGotoAreaMap(InteractionView btn)
		{
			if (this.onGotoAreaMap != null)
			{
				this.onGotoAreaMap(this._userHunterTasksProxy);
			}
		}
		
		
		private void ShowHunterTaskDetail(UserHunterTaskProxy userHunterTaskProxy)
		{
			if (this.onShowDetail != null)
			{
				this.onShowDetail(userHunterTaskProxy);
			}
		}

		private void ReceiveHunterTask(UserHunterTaskProxy userHunterTaskProxy)
		{
			if (this.onReceive != null)
			{
				this.onReceive(userHunterTaskProxy);
			}
		}
		
		private void CompleteHunterTask(UserHunterTaskProxy userHunterTaskProxy)
		{
			if (this.onComplete != null)
			{
				this.onComplete(userHunterTaskProxy);
			}
		}

		private void StopHunterTask(UserHunterTaskProxy userHunterTaskProxy)
		{
			if (this.onStop != null)
			{
				this.onStop(userHunterTaskProxy);
			}
		}
	}
}
