using System;
using UnityEngine;
using Engine.Platforms.Unity.NGUI;
using Engine.Platforms.Unity.NGUI.Dialog;
using Engine.Platforms.Unity;

namespace Game.Scene.UI
{
	/// <summary>
	/// SortCommandの基底クラス
	/// </summary>
	/// <remarks>
	/// コマンドに表示する文字列とコマンドのデリゲートを格納します。
	/// 派生クラスで従属先の名称とデリゲートをセットしてください。
	/// </remarks>
	public class SortCommand<T>
	{
		/// <summary>
		/// フルの名称
		/// 派生クラスで実装してください。
		/// </summary>
		public virtual string name { get; }
		/// <summary>
		/// ショートを名称
		/// 派生クラスで実装してください。
		/// </summary>
		public virtual string shortName { get; }
		/// <summary>
		/// 実行デリゲート
		/// 派生クラスでメソッドを参照してセットしてください。
		/// </summary>
		public virtual Func<T, object> method { get; }
	}

	/// <summary>
	/// ソートダイアログの戻り値
	/// </summary>
	public class SortDialogResult<T> : ConfirmDialogResult
	{
		/// <summary>
		/// ソートコマンド
		/// </summary>
		public SortCommand<T> sort;
		/// <summary>
		/// フィルターコマンド
		/// </summary>
		public SortCommand<T> filter;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="isYes"></param>
		/// <param name="sort"></param>
		/// <param name="filter"></param>
		public SortDialogResult(bool isYes, SortCommand<T> sort, SortCommand<T> filter) : base(isYes) {
			this.sort = sort;
			this.filter = filter;
		}
	}

	/// <summary>
	/// ソートダイアログ
	/// </summary>
	public class SortDialog<T> : CommonConfirmDialogView
	{
		/// <summary>
		/// ソート機能のボタン
		/// </summary>
		[SerializeField] private System.Collections.Generic.List<InteractionView> _sortButtons = null;
		/// <summary>
		/// フィルター機能のボタン
		/// </summary>
		[SerializeField] private System.Collections.Generic.List<InteractionView> _filterButtons = null;
		/// <summary>
		/// ソートコマンド
		/// </summary>
		private SortCommand<T> _sortCommand;
		/// <summary>
		/// フィルターコマンド
		/// </summary>
		private SortCommand<T> _filterCommand;
		/// <summary>
		/// 保存先のコンテンツキー
		/// </summary>
		private string _contentKey;
		/// <summary>
		/// 現在、選択されているソートボタン 
		/// </summary>
		InteractionView _currentSort = null;
		/// <summary>
		/// 現在、選択されているフィルターボタン 
		/// </summary>
		InteractionView _currentFilter = null;

		/// <summary>
		/// 指定キーに保存されているソートを取得する
		/// </summary>
		/// <returns>未保存であれば、デフォルトのソートとして負の値を指定する</returns>
		public SortCommand<T> SortCommand(string content_key) {
			// Missing saved values read as -1, and SortFactory treats that as the default.
			int sort= Prefs.Get(sortKey + content_key, -1);
			return SortFactory(sort);
		}
		/// <summary>
		/// 指定キーに保存されているフィルターを取得する
		/// </summary>
		/// <returns>未保存であれば、デフォルトのソートとして負の値を指定する</returns>
		public SortCommand<T> FilterCommand(string content_key) {
			int filter= Prefs.Get(filterKey + content_key, -1);
			return FilterFactory(filter);
		}

		/// <summary>
		/// ソートコマンドを作成
		/// </summary>
		/// <param name="index">指定しない場合、デフォルトのソートになります（0が負を指定する）</param>
		/// <returns></returns>
		protected virtual SortCommand<T> SortFactory(int index) {
			// Returns null in the base class, so a subclass must override this for sorting to
			// work.
			return null;
		}

		/// <summary>
		/// フィルターコマンドを作成
		/// </summary>
		/// <param name="index">指定しない場合、デフォルトのソートになります（0が負を指定する）</param>
		/// <returns></returns>
		protected virtual SortCommand<T> FilterFactory(int index) {
			return null;
		}

		/// <summary>
		/// ソートのセーブキーを作成したものを返す
		/// </summary>
		protected virtual string sortKey { get; }

		/// <summary>
		/// Combined with the content key to form the saved key, so each list keeps its own choice.
		/// </summary>
		protected virtual string filterKey { get; }


		/// <summary>
		/// 初期化処理
		/// セーブデータからソートとフィルターを取得してビューを更新
		/// </summary>
		/// <param name="content_key">Content key.</param>
		public void Initialize(string content_key) {
			_contentKey = content_key;
			//セーブからキーを取得
			int sort = Prefs.Get(sortKey + content_key, -1);
			int filter = Prefs.Get(filterKey + content_key, -1);


			//ソート更新
			_sortCommand = SortFactory(sort);
			//決められた範囲に収まっていれば、初期値（+1）を設定する
			if(0 <= sort && sort < _sortButtons.Count) {
				_currentSort = _sortButtons[sort];
				ButtonOn(_currentSort);
			}

			//フィルター更新
			_filterCommand = FilterFactory(filter);
			//決められた範囲に収まっていれば、初期値（+1）を設定する
			if(0 <= filter && filter < _filterButtons.Count) {
				_currentFilter = _filterButtons[filter];
				ButtonOn(_currentFilter);
			}


			//ソートボタンのデリゲート登録
			foreach(InteractionView view in _sortButtons) {
				// Handlers are added each time this is called, so it should run once per dialog
				// instance.
				view.tappedAction += OnSortTapped;
			}

			//フィルターボタンのデリゲート登録
			foreach(InteractionView view in _filterButtons) {
				view.tappedAction += OnFilterTapped;
			}
		}

		/// <summary>
		/// 決定ボタンのタップ処理
		/// </summary>
		protected override ConfirmDialogResult submitResult {
			get {
				//ソートを更新
				var sortIndex = _sortButtons.IndexOf(_currentSort);
				Prefs.Set(sortKey + _contentKey, sortIndex);
				//フィルターを更新
				var filterIndex = _filterButtons.IndexOf(_currentFilter);
				Prefs.Set(filterKey + _contentKey, filterIndex);

				return new SortDialogResult<T>(true, _sortCommand, _filterCommand);
			}
		}

		/// <summary>
		/// ボタン選択時の処理
		/// </summary>
		private void ButtonOn(InteractionView obj) {
			if(null == obj) {
				return; 
			}
			var image = obj.GetComponent<UISprite>();
			// The selected state depends on the sprite names using the _off and _on suffixes.
			image.spriteName = image.spriteName.Replace("_off", "_on");
			obj.GetComponentInChildren<UILabel>().color = new Color(255/255f, 255/255f, 214/255f);
			obj.GetComponentInChildren<UILabel>().effectColor = new Color(176/255f, 83/255f, 28/255f);
		}

		/// <summary>
		/// ボタン選択解除時の処理
		/// </summary>
		private void ButtonOff(InteractionView obj) {
			if(null == obj) {
				return; 
			}
			var image = obj.GetComponent<UISprite>();
			image.spriteName = image.spriteName.Replace("_on", "_off");
			obj.GetComponentInChildren<UILabel>().color = new Color(173/255f, 173/255f, 173/255f);
			obj.GetComponentInChildren<UILabel>().effectColor = Color.black;
		}

		/// <summary>
		/// ソートのボタンが押されたとき
		/// </summary>
		private void OnSortTapped(InteractionView obj) {
			//既に選ばれていれば、背景などを戻す
			ButtonOff(_currentSort);

			//ソートボタンのON/OFF状態を切り替え
			if(obj == _currentSort) {
				//押されたソートボタンが選ばれていれば、選ばれていない状態にする
				_currentSort = null;
				//ソートコマンドをnullにする
				_sortCommand = SortFactory(-1);
			}
			else {
				//選ばれていなければ、ソートコマンドを取得して結果格納用の変数に格納
				ButtonOn(obj);	//操作パネルに変更を加える
				_currentSort = obj;

				int index = _sortButtons.IndexOf(obj);
				// The button's position in the list is the factory index that gets saved in Prefs.
				_sortCommand = SortFactory(index);
			}
		}

		/// <summary>
		/// フィルターのボタンが押されたとき
		/// </summary>
		private void OnFilterTapped(InteractionView obj) {
			//既に選ばれていれば、背景などを戻す
			ButtonOff(_currentFilter);

			//フィルターボタンのON/OFF状態を切り替え
			if(obj == _currentFilter) {
				//押されたフィルターボタンが選ばれていれば、選ばれていない状態にする
				_currentFilter = null;
				//ソートコマンドをnullにする
				_filterCommand = FilterFactory(-1);
			}
			else {
				ButtonOn(obj);
				_currentFilter = obj;

				//選ばれていなければ、ソートコマンドを取得して結果格納用の変数に格納
				int index = _filterButtons.IndexOf(obj);
				_filterCommand = FilterFactory(index);
			}
		}
	}
}
