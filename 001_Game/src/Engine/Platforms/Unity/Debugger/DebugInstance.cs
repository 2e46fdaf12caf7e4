using System;
using System.Collections;
using Engine.Common;
using Engine.Platforms.Unity.Debugger;
using UnityEngine;

namespace Engine.Platforms.Unity.Debugger
{
	/// <summary>
	/// デバッグ用　AppControllerの上へ
	/// </summary>
	public class DebugInstance : SingletonBehaviour<DebugInstance>
	{
		/// <summary>
		/// デバッグビュー
		/// </summary>
		private DebugView _view = null;


		/// <summary>
		/// TaskExcecutor
		/// </summary>
		private TaskExecutor _te = null;

		/// <summary>
		/// Exposes the executor so callers can queue tasks; it stays null until Initialize has run.
		/// </summary>
		public TaskExecutor te
		{
			get
			{
				return _te;
			}
		}

		/// <summary> 
		/// デバッグインスタンスを作る
		/// </summary> 
		private DebugInstance()
		{

		}

		/// <summary>
		/// デバッグビュー初期化
		/// </summary>
		public void Initialize()
		{
			// Initialize can be called repeatedly; the view and executor are each created only
			// once.
			if (null == _view)
			{
				_view = DebugView.Create();
			}
			//タスク生成
			if (_te == null)
			{
				_te = new TaskExecutor();
			}
		}

		/// <summary>
		/// Tasks queued on te run once per frame here, and nothing runs before Initialize.
		/// </summary>
		void Update()
		{
			if (_te != null)
			{
				_te.Execute();
			}
		}

		/// <summary>
		/// 表示
		/// </summary>
		public void Show()
		{
			// Show, Hide, display and every registration call go through _view, so Initialize must
			// come first.
			_view.Show();
		}

		/// <summary>
		/// 非表示
		/// </summary>
		public void Hide()
		{
			_view.Hide();
		}

		/// <summary>
		/// メソッドが直接見えている場所から呼び出してね
		/// </summary>
		/// <param name="task">タスク</param>
		public void StartTask(System.Collections.IEnumerator task)
		{
			// Coroutines started here belong to this object and stop if it is destroyed or
			// disabled.
			StartCoroutine(task);
		}

		/// <summary>表示非表示
		/// </summary>
		public bool display
		{
			get
			{
				return _view.display;
			}

			set
			{
				_view.display = value;
			}
		}

		/// <summary>決定ボタンを押した時の処理を登録する
		/// </summary>
		/// <param name="buttonText">ボタンの表示文字列</param>
		/// <param name="onTapAction">決定ボタンを押した時の処理を登録する</param>
		public void Button(string buttonText, Action<Button> onTapAction)
		{
			// Items register into whatever group is open, or the default group when none is.
			_view.Button(buttonText, onTapAction);
		}

		/// <summary>表示テキストの登録
		/// </summary>
		/// <param name="name">表示名</param>
		/// <param name="value">変数の初期値</param>
		/// <param name="getter">値の取得</param>
		/// <param name="setter">値の設定</param>
		public void Label<INITIALIZE>(string name, INITIALIZE value, Func<INITIALIZE> getter, Action<INITIALIZE> setter)
		{
			_view.Label<INITIALIZE>(name, value, getter, setter);
		}

		/// <summary>変更可能テキストの登録
		/// </summary>
		/// <param name="buttonText">ボタンの表示文字列</param>
		/// <param name="startValue">変数の初期値</param>
		/// <param name="setter">値の設定</param>
		public void TextBox<INITIALIZE>(string buttonText, INITIALIZE startValue, Action<INITIALIZE> setter)
		{
			_view.TextBox<INITIALIZE>(buttonText, startValue, setter);
		}

		/// <summary>
		/// 全てのボタンを削除する
		/// </summary>
		public void Clear()
		{
			_view.Clear();
		}

		/// <summary>
		/// Removes only the named group's items and resets the current group to the default.
		/// </summary>
		public void Clear(string groupName)
		{
			_view.Clear(groupName);
		}

		/// <summary>
		/// ボタン群を一つのグループとして登録
		/// </summary>
		/// <param name="groupName">グループ名</param>
		public void StartGroup(string groupName)
		{
			// Everything registered up to the next EndGroup goes into this group.
			_view.StartGroup(groupName);
		}

		/// <summary>
		/// グループ登録終了
		/// </summary>
		public void EndGroup()
		{
			_view.EndGroup();
		}
	}
}
