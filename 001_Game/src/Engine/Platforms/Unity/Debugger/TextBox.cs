using System;
using Engine.Platforms.Unity.NGUI;
using UnityEngine;

namespace Engine.Platforms.Unity.Debugger
{
	/// <summary>
	/// 編集可能フィールドを持つ　Debug View用テキスト
	/// </summary>
	public class TextBox : BaseBehaviour, IDebugObject
	{
		/// <summary>
		/// 編集可能フィールドを持つ　Debug Label用テキスト
		/// </summary>
		public Label _label;

		/// <summary>
		/// 編集されてるか
		/// </summary>
		public bool edited
		{
			get
			{
				return _label.edited;
			}
		}

		/// <summary>
		/// 押した時何かしたいボタン
		/// </summary>
		public Button _button;

		public bool _ignore;


		#region MonoBehaviourの機能
		/// <summary>
		/// テキスト生成
		/// </summary>
		/// <param name="objectName">クローン先の名前</param>
		/// <param name="parent">親</param>
		public static TextBox Create(string objectName, Transform parent)
		{
			// Loads the prefab from Resources; _label and _button must be set in it.
			var label = (Resources.Load("Test/Debugger/TextBox") as GameObject).GetComponent<TextBox>();
			var prefabObj = GameObject.Instantiate(label);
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
			// The hash code suffix keeps names apart when the same text is registered twice.
			name = objectName + GetHashCode().ToString();
		}

		/// <summary>Labelオブジェクトの更新
		/// </summary>
		/// <param name="buttonText">ボタンの表示文字列</param>
		/// <param name="startValue">初期値</param>
		/// <param name="setter">値の設定</param>
		/// <param name="ignore">ボタン位置の計算時に無視するか</param>
		public void Set<INITIALIZE>(string buttonText, INITIALIZE startValue, Action<INITIALIZE> setter, bool ignore = false)
		{
			_ignore = ignore;
			// The button commits the typed value; its label is told to ignore layout so it never
			// affects the menu's positions.
			_button.Set(buttonText, _OnTapAction, true);
			// With no getter the per-frame refresh never touches it, and the shown value changes
			// only when committed.
			_label.Set<INITIALIZE>(startValue, null, setter, LabelMode.Editable, true);
		}

		/// <summary> ボタン位置の計算時に無視するか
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


		/// <summary> ボタンを含むPrefabの破棄
		/// </summary>
		public void Destroy()
		{
			// Unlike Label, this uses deferred Destroy, so the object remains until the end of the
			// frame.
			_button.Destroy();
			foreach (InteractionView view in this.GetComponentsInChildren<InteractionView>(true))
			{
				UnityEngine.Object.Destroy(view);
			}
			UnityEngine.Object.Destroy(gameObject);
		}


		/// <summary>Action登録
		/// </summary>
		private void _OnTapAction(Button btn)
		{
			// Parses and applies the typed text, then shows the result and clears the edited
			// state.
			var data = _label.GetInputValue();
			_label.UpdateText(data);
		}


		/// <summary>
		/// 入力欄が編集された時に呼びたいAction
		/// </summary>
		public void OnTapAction()
		{
			// Used when the menu closes to commit pending edits without a real tap.
			_OnTapAction(_button);
		}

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
