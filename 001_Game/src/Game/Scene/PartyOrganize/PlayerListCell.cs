/*
 * Wraps a PlayerCell in a selectable list row whose check sprite and focus object show whether the
 * player is registered as support. Initialize must run first: it stores the task executor and
 * clears the flag. Active then uses that executor to delay showing the row until the icon load
 * reports back.
 */
using Engine.Common;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI;
using System.Collections;
using System.Collections.Generic;
using Game.Model.Proxy;

namespace Game.Scene.PartyOrganize
{
	using SystemAction = System.Action;
    using UnityEngine;

    public class PlayerListCell : InteractionView
	{

		[SerializeField]
		PlayerCell _cell;

        [SerializeField]
        UISprite _iconCheck;

		[SerializeField]
        GameObject _focus;

        bool			_isSupport = false;
		TaskExecutor	_executor;

		/// <summary>
		/// サポートに登録中かを返す
		/// </summary>
		public bool isSupport
		{
			get { return _isSupport; }
			set { _isSupport = value; }
		}

		public bool loaded
		{
			get { return _cell.loaded; }
		}

		#region Initialize
		/// <summary>
		/// Without a cell or an executor, as before Initialize, the row is shown at once. Otherwise
		/// base.Active is called from the texture callback of a queued icon load, so the row
		/// appears only after the executor has run that load.
		/// </summary>
		public override void Active()
		{
			if (null == _cell || null == _executor)
			{
                base.Active();
				return;
			}

			// 遅延にする
			_executor.AddTask(new CoroutineTask(_cell.LoadIconTask((tex) => { base.Active(); })));
		}

		public void Initialize(TaskExecutor executor)
		{
			_executor = executor;

			_isSupport = false;

			SystemAction action =
				() => { };
			action += InitPlayerCell;
			action += SetFocus;

			action();
		}

		/// <summary>
		/// Sets the support flag and redraws the check sprite and focus object to match.
		/// </summary>
		public void OnSelectCange(bool value)
		{
			_isSupport = value;

			SetFocus();
		}

		private void InitPlayerCell()
		{
		}

		public IEnumerator LoadIconTask()
		{
			yield return _cell.LoadIconTask();
		}

		/// <summary>
		/// 視覚的なフォーカスを更新する
		/// </summary>
		private void SetFocus()
		{
			// The check sprite and the focus object always follow the flag together.
			if (_isSupport)
			{
				_iconCheck.spriteName = "btn_friend_check_on";
			}
			else
			{
				_iconCheck.spriteName = "btn_friend_check_off";
			}

            _focus.gameObject.SetActive(_isSupport);
        }

		#endregion

		void Awake()
		{
		}

		// Use this for initialization
		void Start()
		{
		}

		// Update is called once per frame
		void Update()
		{
		}

		void OnDestroy()
		{
		}
	}
}
