/*
 * Row in the guild list for one area's task set, showing the area name, the task count with a
 * badge, the active task's name and done mark, and a flag image loaded asynchronously. Init needs
 * a non-null proxy whose area is set, since the area name and flag are read from it.
 */
using Game.Scene.UI;
using System;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI;
using Game.Model.Proxy;
using UnityEngine;

namespace Game.Scene.HuntersGuild
{
	public class HuntersGuildListCell : InteractionView
	{
		[SerializeField]
		private UILabel _areaName;
		[SerializeField]
		private UILabel _hunterTaskName;
		[SerializeField]
		private UILabel _count;
		[SerializeField]
		private UISprite _done;
		[SerializeField]
		private UISprite _badge;
		[SerializeField]
		private AssetImage _flag;
		private UserHunterTasksProxy _userHunterTasksProxy;
		private Action<InteractionView, UserHunterTasksProxy> _onTap;
		
		public void Init(UserHunterTasksProxy userHunterTasksProxy, Action<InteractionView, UserHunterTasksProxy> onTap)
		{
			this._userHunterTasksProxy = userHunterTasksProxy;
			this._onTap = onTap;
			if (this._areaName != null)
			{
				this._areaName.text = this._userHunterTasksProxy.area.name;
			}

			if (this._count != null)
			{
				this._count.text = this._userHunterTasksProxy.taskCount.ToString();
			}

			// The badge hides only when taskCount is exactly zero.
			this._badge.SetActive(this._userHunterTasksProxy.taskCount != 0);

			UserHunterTaskProxy userHunterTaskProxy = this._userHunterTasksProxy.activeHunterTask;

			// With no active task the name label is hidden and the done mark is off, since isDone
			// requires an active task first.
			bool isActive = userHunterTaskProxy != null;
			this._hunterTaskName.SetActive(isActive);
			if (isActive && this._hunterTaskName != null)
			{
				this._hunterTaskName.text = userHunterTaskProxy.name;
			}

			bool isDone = isActive && userHunterTaskProxy.done;

			this._done.SetActive(isDone);

			if (this._flag != null)
			{
				this._flag.Initialize(
					userHunterTasksProxy.area.flagAssetBundleName,
					userHunterTasksProxy.area.flagAssetName,
					string.Empty,
					string.Empty);
				// The flag loads as a coroutine on this cell, so it keeps running after Init
				// returns.
				StartCoroutine(this._flag.Load());
			}
		}

		/// <summary>
		/// Passes this cell, not the tapped view, to the callback along with the stored proxy.
		/// </summary>
		private void OnTap(InteractionView btn)
		{
			if (this._onTap != null)
			{
				this._onTap(this, this._userHunterTasksProxy);
			}
		}
	}
}
