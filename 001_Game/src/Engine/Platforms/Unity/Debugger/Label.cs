/*
 * One debug-menu text row cloned from a prefab. It shows a value and, in editable mode, lets the
 * user change it through an NGUI input field. Conversion between text and the typed value goes
 * through an ActionInternal built in Set, so Set must follow Create before any value method is
 * used. Edits turn the text yellow until UpdateText writes the committed text back and restores
 * white.
 */
using System;
using Engine.Platforms.Unity.NGUI;
using UnityEngine;

namespace Engine.Platforms.Unity.Debugger
{
	/// <summary>
	/// View表示のテキスト
	/// </summary>
	public class Label : BaseBehaviour, IDebugObject
	{
		/// <summary>
		/// Template
		/// </summary>
		public UILabel _label;

		/// <summary>
		/// Set by the input's change event and cleared by UpdateText. TextBox reads it to decide
		/// whether to commit when the menu closes.
		/// </summary>
		private bool _edited = false;

		/// <summary>
		/// 編集されてるか
		/// </summary>
		public bool edited
		{
			get
			{
				return _edited;
			}
		}

		/// <summary>
		/// Inputマネージャー
		/// </summary>
		private UIInput _input;

		/// <summary>
		/// Built in Set with the start value, getter and setter.
		/// </summary>
		private IActionInternal _actionInternal;

		private LabelMode _mode;

		public LabelMode mode
		{
			get
			{
				return _mode;
			}
		}

		/// <summary>
		/// Read by DebugView through ignore. When true, layout and Clear skip this row.
		/// </summary>
		public bool _ignore;

		#region  MonoBehaviourの関数

		/// <summary>
		/// Initialize
		/// </summary>
		void Start()
		{
		}

		/// <summary>
		/// Update
		/// </summary>
		void Update()
		{
		}
		#endregion

		/// <summary> テキスト生成
		/// </summary>
		/// <param name="objectName">クローン先の名前</param>
		/// <param name="parent">親</param>
		/// <returns></returns>
		public static Label Create(string objectName, Transform parent)
		{
			var label = (Resources.Load ("Test/Debugger/Label") as GameObject).GetComponent<Label> ();

			var prefabObj = UnityEngine.Object.Instantiate(label);
			prefabObj.Init(objectName, parent);
			return prefabObj;
		}

		/// <summary>
		/// テキスト生成　初期化
		/// </summary>
		/// <param name="objectName">クローン先の名前</param>
		/// <param name="parent">親</param>
		private void Init(string objectName, Transform parent)
		{
			transform.parent = parent;
			transform.Reset();
			// The instance's hash code is appended to the group-prefixed name, e.g. "Player@HP"
			// followed by that number.
			name = objectName + GetHashCode().ToString();
		}

		/// <summary> テキスト表示部の表示更新オブジェクト登録
		/// </summary>
		/// <param name="value">初期値</param>
		/// <param name="getter">値の取得</param>
		/// <param name="setter">値の設定</param>
		/// <param name="mode">表示モード</param>
		/// <param name="ignore">ボタン位置の計算時に無視するか</param>
		public void Set<INITIALIZE>(INITIALIZE value, Func<INITIALIZE> getter, Action<INITIALIZE> setter, LabelMode mode = LabelMode.DispOnly, bool ignore = false)
		{
			// value must not be null because ToString is called on it.
			_label.text = value.ToString();
			_input = _label.GetComponent<UIInput>();
			_input.value = _label.text;

			switch(mode)
			{
				// 更新のみ
				case LabelMode.DispOnly:
				{
					_label.color = Color.gray;
					_input.enabled = false;
					// Disabling the collider keeps this row from receiving taps.
					_label.GetComponent<BoxCollider>().enabled = false;
					break;
				}

				// 編集可能
				case LabelMode.Editable:
				{
					_label.color = Color.white;
					_input.activeTextColor = Color.white;
					_edited = false;

					_input.enabled = true;
					// Only editable rows listen for changes, so edited can become true only in
					// this mode.
					EventDelegate.Add(_input.onChange, OnChangeText);
					break;
				}

				// カテゴリを分けるためのTitle
				case LabelMode.Title:
				{
					_label.color = Color.green;
					_input.enabled = false;
					_label.GetComponent<BoxCollider>().enabled = false;
					break;
				}
			}
			_mode = mode;
			_ignore = ignore;
			// A null getter makes UpdateValue keep the stored value. A null setter makes
			// GetInputValue ignore the typed text.
			_actionInternal = new ActionInternal<INITIALIZE>(value, getter, setter);
		}

		/// <summary> テキスト変化の通知を登録
		/// </summary>
		private void OnChangeText()
		{
			_edited = true;
			_label.color = Color.yellow;
			_input.activeTextColor = Color.yellow;
		}

		/// <summary>記入された表記文字列を返す
		/// </summary>
		/// <returns>編集された文字列</returns>
		public string GetInputValue()
		{
			// Parses the typed text into the stored value, pushes it through the setter and
			// returns the text to display.
			return _actionInternal.GetValue(_input.value);
		}

		/// <summary>テキストの更新
		/// </summary>
		/// <param name="value">更新後のテキスト</param>
		public void UpdateText(string value)
		{
			// Also removes input focus and resets the edit state and colours, so per-frame
			// refreshes clear any highlight.
			_label.text = value;
			_input.value = _label.text;
			_input.RemoveFocus();
			_edited = false;
			_label.color = Color.white;
			_input.activeTextColor = Color.white;
		}

		/// <summary>値を取得して表示を更新する
		/// </summary>
		public void UpdateValue()
		{
			// DebugView calls this every frame for display-only rows.
			string value = _actionInternal.UpdateValue();
			UpdateText(value);
		}

		/// <summary>ボタン位置の計算時に無視するか登録
		/// </summary>
		public bool ignore
		{
			get
			{
				return _ignore;
			}

			set
			{
				_ignore = value;
			}
		}

		/// <summary>
		/// ボタン破棄
		/// </summary>
		public void Destroy()
		{
			// Input-related child components are destroyed first, then the row itself, both
			// immediately rather than at frame end.
			foreach (InteractionView view in this.GetComponentsInChildren<InteractionView>(true))
			{
				UnityEngine.Object.DestroyImmediate(view);
			}
			UnityEngine.Object.DestroyImmediate(gameObject);
		}

		GameObject IDebugObject.gameObject
		{
			get
			{
				return gameObject;
			}
		}

		string IDebugObject.name
		{
			get
			{
				return name;
			}
		}
	}
}
