/*
 * Builds the debug menu from a prefab and stacks labels, text boxes and buttons in one column
 * under a content widget. Each item is named group + "@" + text and kept per group in _dictGroup.
 * Display order is the sorted group names, then each group's enumeration order. Every add or
 * removal reruns positioning, which places each item below the previous one and resizes the
 * content height. Display-only labels refresh every frame, and text boxes with pending edits are
 * committed when the menu closes. Create must be used, because Init builds the executor that
 * Update and OnDestroy call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Engine.Common;
using Engine.Platforms.Unity.Debugger;
using Engine.Platforms.Unity.NGUI;
using UnityEngine;

namespace Engine.Platforms.Unity.Debugger
{
	/// <summary>
	/// デバッグのView 入力の処理
	/// </summary>
	public class DebugView : BaseBehaviour
	{
		#region MonoBehaviourの機能
		/// <summary>
		/// Its display flag is the menu's visible state, read by display and GetMenuActivate.
		/// </summary>
		[SerializeField]
		DebugContainer _container;

		/// <summary>
		/// メニュー表示ボタン
		/// </summary>
		[SerializeField]
		InteractionView _buttonShow;

		/// <summary>
		/// ゲームの終了ボタン
		/// </summary>
		[SerializeField]
		InteractionView _buttonExit;

		/// <summary>
		/// メニュー部に表示するUI
		/// </summary>
		[SerializeField]
		UIWidget _content;

		/// <summary>
		/// UIのカメラ
		/// </summary>
		[SerializeField]
		UICamera _camera;
		#endregion

		/// <summary>
		/// Created in Init and also handed to DebugInputController, so Update and OnDestroy need
		/// Init to have run first.
		/// </summary>
		private TaskExecutor _tasks = null;
		/// <summary>
		/// デバッグの入力処理
		/// </summary>
		private DebugInputController _controller = null;

		/// <summary>
		/// 要素の間隔
		/// </summary>
		private Vector3 _offset = new Vector3(0f, 30f, 0f);

		/// <summary>
		/// defaultのグループ名　グループに分けずに登録した場合はこの名前のグループに登録されます
		/// </summary>
		private const string defaultGroupName = "default";

		/// <summary>
		/// 現在のグループ名
		/// </summary>
		private string _currentGroupName = defaultGroupName;

		/// <summary>
		/// 登録されたグループ名とオブジェクトのペア
		/// </summary>
		private Dictionary<string, Dictionary<string, IDebugObject>> _dictGroup = new Dictionary<string, Dictionary<string, IDebugObject>>();

		/// <summary>
		/// 毎フレーム更新するテキストを保管
		/// </summary>
		private Dictionary<string, Label> _dictUpdateLabel = new Dictionary<string, Label>();

		/// <summary>
		/// 編集可能フィールドをもったテキスト
		/// </summary>
		private Dictionary<string, TextBox> _dictTextBox = new Dictionary<string, TextBox>();

		void Start()
		{

		}

		/// <summary>
		/// ゲーム実行中に更新する処理
		/// </summary>
		void Update()
		{
			_tasks.Execute();

			// Only rows registered through Label are here. Each pulls its getter and rewrites its
			// text, which also clears any edit highlight.
			foreach (KeyValuePair<string, Label> pair in _dictUpdateLabel)
			{
				pair.Value.UpdateValue();
			}
		}

		/// <summary>GameObject を破棄した時、シーンが終了された時、アプリケーションが終了した時に呼び出される、クリーンナップイベント
		/// </summary>
		void OnDestroy()
		{
			_tasks.Clear();
		}

		/// <summary>
		/// デバッグプレハブを生成
		/// </summary>
		public static DebugView Create()
		{
			// Loads the prefab under Resources and clones it. Init is run on the clone, not on the
			// prefab asset.
			var view = (Resources.Load ("Test/Debugger/DebugView") as GameObject).GetComponent<DebugView> ();
			var res = UnityEngine.Object.Instantiate(view);
			res.Init();
			return res;
		}

		/// <summary>Input関連の初期化
		/// </summary>
		private void Init()
		{
			// タスク生成
			_tasks = new Engine.Common.TaskExecutor();

			// 入力の処理生成
			_controller = new DebugInputController(_tasks, _buttonShow, _buttonExit, GetMenuActivate, SetMenuActivate);

			//デバッグビューは起動時表示しないので
			_container.display = false;
		}

		/// <summary>
		/// メニューが表示されている時trueを返す
		/// </summary>
		/// <returns>表示されている</returns>
		public bool GetMenuActivate()
		{
			return display;
		}

		/// <summary>
		/// メニューの表示非表示
		/// </summary>
		/// <param name="enable">有効</param>
		public void SetMenuActivate(bool enable)
		{
			// Opening relays out all items. Closing commits every text box with unconfirmed edits
			// through its button action, so typed values reach their setters before the menu
			// hides.
			if (enable)
			{
				// 再表示時、座標の修正を行う
				Reposition();
			}
			else
			{
				// 閉じる時　編集中のテキストを確定させる
				foreach(KeyValuePair<string, TextBox> pair in _dictTextBox)
				{
					if(pair.Value.edited)
					{
						pair.Value.OnTapAction();
					}
				}
			}

			// Set last, so repositioning or committing happens before visibility changes.
			_container.display = enable;
		}

		/// <summary>メニュー表示を有効にする
		/// </summary>
		public void Show()
		{
			// The controller was given GetMenuActivate and SetMenuActivate in Init, so visibility
			// changes come back through SetMenuActivate.
			_controller.Show();
		}

		/// <summary>メニュー表示を無効にする
		/// </summary>
		public void Hide()
		{
			_controller.Hide();
		}

		/// <summary>表示非表示
		/// </summary>
		public bool display
		{
			get
			{
				return _container.display;
			}

			set
			{
				// Routed through SetMenuActivate so pending edits are committed on close.
				SetMenuActivate(value);
			}
		}

		/// <summary>表示テキストの登録
		/// </summary>
		/// <param name="name">表示名</param>
		/// <param name="value">変数の初期値</param>
		/// <param name="getter">値の取得</param>
		/// <param name="setter">値の設定</param>
		public void Label<INITIALIZE>(string name, INITIALIZE value, Func<INITIALIZE> getter, Action<INITIALIZE> setter)
		{
			// The group is prefixed, e.g. group "Player" and name "HP" give "Player@HP" before
			// Label.Init appends the hash code.
			var buttonName = GetName(name);
			Label label = Engine.Platforms.Unity.Debugger.Label.Create(buttonName, _content.gameObject.transform);
			label.Set<INITIALIZE>(value, getter, setter);

			// GetDictionary creates the group entry if missing, so the indexer on the next line
			// finds it.
			var dict = GetDictionary(_currentGroupName);
			if(!dict.ContainsKey(label.name))
				_dictGroup[_currentGroupName].Add(label.name, label);

			// Positioned only after joining its group, because SetPosition looks up its index in
			// the sorted list and skips unregistered objects.
			SetPosition(label);

			// Registered for per-frame refresh. Clear removes it again only for DispOnly mode, the
			// default used here.
			if(!_dictUpdateLabel.ContainsKey(label.name))
			{
				_dictUpdateLabel.Add(label.name, label);
			}
		}

		/// <summary>変更可能テキストの登録
		/// </summary>
		/// <param name="buttonText">ボタンの表示文字列</param>
		/// <param name="startValue">変数の初期値</param>
		/// <param name="setter">値の設定</param>
		public void TextBox<INITIALIZE>(string buttonText, INITIALIZE startValue, Action<INITIALIZE> setter)
		{
			var buttonName = GetName(buttonText);
			TextBox box = Engine.Platforms.Unity.Debugger.TextBox.Create(buttonName, _content.gameObject.transform);
			// TextBox.Set gives its inner label no getter, so it keeps the entered value instead
			// of refreshing.
			box.Set<INITIALIZE>(buttonText, startValue, setter);

			var dict = GetDictionary(_currentGroupName);
			if(!dict.ContainsKey(box.name))
				_dictGroup[_currentGroupName].Add(box.name, box);

			SetPosition(box);

			// Tracked so SetMenuActivate can commit pending edits when the menu closes.
			if(!_dictTextBox.ContainsKey(box.name))
			{
				_dictTextBox.Add(box.name, box);
			}
		}

		/// <summary>決定ボタンを押した時の処理を登録する
		/// </summary>
		/// <param name="buttonText">ボタンの表示文字列</param>
		/// <param name="onTapAction">決定ボタンを押した時の処理を登録する</param>
		public void Button(string buttonText, Action<Button> onTapAction)
		{
			var buttonName = GetName(buttonText);
			Button button = Engine.Platforms.Unity.Debugger.Button.Create(buttonName, _content.gameObject.transform);
			button.Set(buttonText, onTapAction);

			var dict = GetDictionary(_currentGroupName);
			if(!dict.ContainsKey(button.name))
				_dictGroup[_currentGroupName].Add(button.name, button);

			// Buttons need no other tracking; group membership alone decides their position and
			// removal.
			SetPosition(button);
		}


		/// <summary>ボタン群を一つのグループとして登録
		/// </summary>
		/// <param name="groupName">グループ名</param>
		public void StartGroup(string groupName)
		{
			// A null name keeps the current group instead of switching.
			if(groupName != null)
			{
				_currentGroupName = groupName;
			}
			// The title key has no hash suffix, so calling StartGroup again for the same group
			// adds no second title.
			var titleName = GetName("title");

			var dict = GetDictionary(_currentGroupName);
			if(!dict.ContainsKey(titleName))
			{
				Label group = Engine.Platforms.Unity.Debugger.Label.Create(titleName, _content.gameObject.transform);
				group.Set<string>(groupName, null, null, LabelMode.Title);
				_dictGroup[_currentGroupName].Add(titleName, group);
			}

			// Everything is relaid out because the new group's name may sort before existing
			// groups.
			Reposition();
		}

		/// <summary>グループ登録終了
		/// </summary>
		public void EndGroup()
		{
			// リポジション確認
			Reposition();
			// Later registrations fall back to the default group.
			_currentGroupName = defaultGroupName;
		}

		/// <summary>
		/// 全てのボタンを削除する
		/// </summary>
		public void Clear()
		{
			// Keys are copied first because Clear(string) removes entries from _dictGroup during
			// the loop.
			var keys = new string[_dictGroup.Keys.Count];
			_dictGroup.Keys.CopyTo(keys, 0);
			foreach(var t in keys)
			{
				Clear(t);
			}
		}

		/// <summary>
		/// 指定グループのボタンを破棄
		/// </summary>
		/// <param name="groupName">グループを破棄</param>
		public void Clear(string groupName)
		{
			// create is false so clearing an unknown group does not add an empty one.
			var dic = GetDictionary(groupName, false);
			if(dic == null)
				return;

			// Values are copied so entries can be removed from the group dictionary inside the
			// loop.
			var objList = dic.Values.ToList();

			for (int loop = objList.Count - 1; loop >= 0; loop--)
			{
				// Items flagged ignore are skipped and not destroyed.
				if (objList[loop].ignore)
					continue;

				// The type checks are exact. Display-only labels leave the refresh set, and title
				// labels were never in it.
				if (objList[loop].GetType() == typeof(Label))
				{
					if ((objList[loop] as Label).mode == LabelMode.DispOnly)
					{
						_dictUpdateLabel.Remove(objList[loop].name);
					}
				}
				if (objList[loop].GetType() == typeof(TextBox))
				{
					_dictTextBox.Remove(objList[loop].name);
				}

				// nullは全体
				if (groupName == null)
				{
					_dictGroup[groupName].Remove(objList[loop].name);
					objList[loop].gameObject.transform.parent = null;
					objList[loop].Destroy();
				}
				else
				{
					// Names start with the group they were created in plus "@", so members of this
					// group match.
					if (objList[loop].name.Contains(groupName))
					{
						_dictGroup[groupName].Remove(objList[loop].name);
						// Detached before destroying. TextBox.Destroy defers destruction, so this
						// takes it out of the content hierarchy at once.
						objList[loop].gameObject.transform.parent = null;
						objList[loop].Destroy();
					}
				}
			}

			// The whole group entry is dropped. The current group resets to default even if a
			// different group was being filled.
			_dictGroup.Remove(groupName);
			_currentGroupName = defaultGroupName;

			// リポジション確認
			Reposition();
		}

		/// <summary> 現在のグループ名から登録するオブジェクトの名前生成
		/// </summary>
		/// <returns></returns>
		private string GetName(string name)
		{
			// For example, current group "default" and name "title" give "default@title".
			return _currentGroupName + "@" + name;
		}

		/// <summary>グループの情報をもったDictionaryをもつ
		/// </summary>
		/// <param name="groupName">登録するグループ名</param>
		/// <returns></returns>
		private Dictionary<string, IDebugObject> GetDictionary(string groupName, bool create = true)
		{
			Dictionary<string, IDebugObject> dictionary;
			// 無いものを指定してたら作って返す
			if (!_dictGroup.TryGetValue(groupName, out dictionary))
			{
				// Returns null only when the group is missing and create is false.
				if (create)
				{
					dictionary = new Dictionary<string, IDebugObject>();
					_dictGroup.Add(groupName, dictionary);
				}
			}
			if (dictionary == null)
				return null;

			return _dictGroup[groupName];
		}

		/// <summary>
		/// 全てのObjectをArrayにぶち込んで、座標を再度計算する
		/// </summary>
		private void Reposition()
		{
			// Placement stops at the first ignored item, so later items in sorted order keep their
			// old positions.
			List<IDebugObject> array = DictToList();

			for (int loop = 0; loop < array.Count; loop++)
			{
				if (array[loop].ignore)
					return;

				// Items are placed in list order, so each predecessor already has its new position
				// when it is measured.
				SetPosition(array[loop]);
			}
		}

		/// <summary>指定オブジェクトに座標を入れる
		/// </summary>
		/// <param name="obj"></param>
		private void SetPosition(IDebugObject obj)
		{
			// Each call rebuilds the sorted list to find the index and again to measure the size.
			var index = GetIndex(obj);
			if (index == -1)
				return;

			// positionの登録
			obj.gameObject.transform.localPosition = CalculateItemPosition(index);

			// sizeの登録
			_content.height = (int)CalculateItemSize().y;
		}

		/// <summary>オブジェクト添字の取得
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		private int GetIndex(IDebugObject obj)
		{
			int index = -1;
			var array = DictToList();

			index = array.IndexOf(obj);
			return index;
		}

		/// <summary>指定indexの時の前のIDebugObjectを取る
		/// </summary>
		/// <param name="index">添字</param>
		/// <returns></returns>
		private IDebugObject GetPrev(int index)
		{
			// Walks back to the nearest non-ignored item. If every earlier item is ignored, the
			// item at index 0 is returned.
			var array = DictToList();
			IDebugObject obj = array[index];
			for (int loop = index - 1; loop >= 0; loop--)
			{
				obj = array[loop];
				if (obj.ignore == false)
				{
					break;
				}
			}
			return obj;
		}

		/// <summary>添字からオブジェクトの座標を取る
		/// </summary>
		/// <param name="index"></param>
		/// <returns></returns>
		private Vector3 CalculateItemPosition(int index)
		{
			Vector3 ret = Vector3.zero;
			// Index 0 sits at the origin. Other items go one predecessor height plus 30 below it,
			// e.g. a predecessor at y -60 with height 20 gives y -110.
			if (0 < index)
			{
				var obj = GetPrev(index);
				UIWidget widget = obj.gameObject.GetComponent<UIWidget>();

				ret +=
					obj.gameObject.transform.localPosition -
					(new Vector3(0, widget.height, 0) + _offset);
			}

			return ret;
		}

		/// <summary>origin座標から現在の要素分のサイズを取る
		/// </summary>
		/// <returns></returns>
		private Vector3 CalculateItemSize()
		{
			// Finds the lowest item (most negative y; ties and all-zero keep the earlier one) and
			// measures from the origin to its bottom edge plus spacing. It is only reached from
			// SetPosition after an index was found, so the list is never empty here.
			Vector3 ret = Vector3.zero;
			var array = DictToList();
			float y = 0;
			int index = 0;
			int arrayMaxIndex = 0;
			foreach (var i in array)
			{
				if (y > i.gameObject.transform.localPosition.y)
				{
					y = i.gameObject.transform.localPosition.y;
					arrayMaxIndex = index;
				}
				index++;
			}
			UIWidget widget = array[arrayMaxIndex].gameObject.GetComponent<UIWidget>();
			ret = array[arrayMaxIndex].gameObject.transform.localPosition -
				(new Vector3(0, widget.height, 0) + _offset);
			// Scaling by its own unit vector makes the downward offset positive: (0,-110,0) times
			// (0,-1,0) gives (0,110,0), used as the content height.
			ret.Scale(ret.normalized);
			return ret;
		}

		/// <summary>Dictionaryをもった連想配列をlist型に変換
		/// </summary>
		/// <returns> List型に入れ替えたもの</returns>
		private List<IDebugObject> DictToList()
		{
			List<IDebugObject> list = new List<IDebugObject>();
			
			// Sorted with the default string comparison, so columns follow group names, not
			// registration order. Within a group, dictionary enumeration order is used.
			string[] keys = _dictGroup.Keys.ToArray();
			Array.Sort(keys);
			foreach(string key in keys)
			{
				var dict = _dictGroup[key];
				foreach(KeyValuePair<string, IDebugObject> pair in dict)
				{
					list.Add(pair.Value);
				}
			}

			return list;
		}
	}
}
