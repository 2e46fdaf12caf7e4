using System;
using System.Collections.Generic;
using Engine.Common;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI;

namespace Game.Scene.UI
{
	/// <summary>
	/// Select list view handler.
	/// </summary>
	public class SelectListViewHandler<MODEL, VIEW> where VIEW : InteractionView,  IInventoryIconView<MODEL>
	{
		/// <summary>
		/// View
		/// </summary>
		private SelectListView _view;
		/// <summary>
		/// ソースデータ
		/// </summary>
		private List<MODEL> _src;
		/// <summary>
		/// Unfiltered source data
		/// </summary>
		private List<MODEL> _originalSrc;
		/// <summary>
		/// グリッドハンドラ
		/// </summary>
		private ICachedListHandler<MODEL> _handler;
		/// <summary>
		/// ソートダイアログのプレハブ
		/// </summary>
		private SortDialog<MODEL> _sortDialogPrefab;
		/// <summary>
		/// ソートの識別キー
		/// </summary>
		private string _sortKey;

		/// <summary>
		/// Null until Init has run.
		/// </summary>
		public ICachedListHandler<MODEL> handler => _handler;

		/// <summary>
		/// 0個の際に表示される文字列
		/// </summary>
		public string emptyText {
			set {
				_view.emptyLabel.text = value;
			}
		}

		/// <summary>
		/// コンストラクタ
		/// <param name="_view">View</param>
		/// </summary>
		public SelectListViewHandler(SelectListView _view) {
			// The view is not checked for null; every later call relies on it.
			this._view = _view;
		}

		/// <summary>
		/// セル用InteractionViewをインスタンスで指定
		/// </summary>
		/// <remarks>
		/// 既存セルは、破棄されます。
		/// シーンで配置したものであれば、冗長な破棄処理です。
		/// </remarks>
		public void SetCellSourceInstance(VIEW cell) {
			_view.SetCellSourceInstance(cell);
		}

		/// <summary>
		/// セル用InteractionViewをプレハブで指定
		/// </summary>
		public void SetCellSourcePrefab(VIEW cell) {
			_view.SetCellSourcePrefab(cell);
		}

		/// <summary>
		/// リストView上部のタイトルを設定する
		/// </summary>
		public void SetTitle(string title_text) {
			_view.SetTitle(title_text);
		}

		/// <summary>
		/// リストViewの縦幅をセットする
		/// </summary>
		public void SetHeight(int height) {
			_view.SetHeight(height);
		}

		/// <summary>
		/// スクロールを含むリストの列数を指定する
		/// </summary>
		public void SetCols(int cols) {
			_view.SetCols(cols);
		}

		/// <summary>
		/// ソート機能を有効にして、ハンドラを設定します。
		/// </summary>
		public void SetSort(SortDialog<MODEL> sort_dialog, string sort_key) {
			// The view's sort button calls OnSortTapped, which needs the dialog prefab and key
			// stored here.
			_view.SetSort(OnSortTapped);
			//ソートに使用するデータを保持しておく
			_sortDialogPrefab = sort_dialog;
			_sortKey = sort_key;

		}

		/// <summary>
		/// カウント表示の取得用デリゲートをセットする
		/// </summary>
		public void SetCounterFunc(Func<int> count_getter, Func<int> max_count_getter = null) {
			_view.SetCounterFunc(count_getter, max_count_getter);
		}

		/// <summary>
		/// パディング値指定
		/// </summary>
		public void SetPadding(UnityEngine.Vector2 padding) {
			_view.SetPadding(padding);
		}

		/// <summary>
		/// リストを初期化します。
		/// 内部に保持しているマスター情報、ソート識別キーを更新します。
		/// </summary>
		public ICachedListHandler<MODEL> Init(TaskExecutor te, List<MODEL> src, Action<VIEW> onCellInitialize, Action<VIEW> onTap) {
			_src = src;
			_originalSrc = src;
			if(null != _sortDialogPrefab) {
				// The sort and filter saved under _sortKey are applied before the first display,
				// so the list opens in the remembered order.
				_src = _src.Sort(true, _sortDialogPrefab.FilterCommand(_sortKey).method, _sortDialogPrefab.SortCommand(_sortKey).method);
				_view.SetSortLabel(_sortDialogPrefab.SortCommand(_sortKey).shortName);
			}
			// The list is built from _src, which the empty label below also checks.
			_handler = _view.Init<MODEL, VIEW>(te, _src, onCellInitialize, onTap);

			if (null != _view.emptyLabel) {
				// The empty label shows only when _src has no items after the filter is applied.
				_view.emptyLabel.enabled = (0 == _src.Count);
			}
			return _handler;
		}

		/// <summary>
		/// 各セルのリストを返す
		/// </summary>
		/// <returns></returns>
		public List<VIEW> Items() {
			// The cells are cast to VIEW, so this only works when every cell is that type.
			return _handler.SortedItemList().ConvertAll<VIEW>((input) => { return (VIEW)input; });
		}

		/// <summary>
		/// ソートボタンのタップ処理（ソートダイアログを表示）
		/// </summary>
		private void OnSortTapped() {
			//ソートダイアログのインスタンス製造
			SortDialog<MODEL> dialog = UnityEngine.Object.Instantiate<SortDialog<MODEL>>(_sortDialogPrefab);
			//初期化！（ソートダイアログの初期化ですが、ソートの更新条件をセットしている）
			dialog.Initialize(_sortKey);
			//ダイアログスタックに突っ込む
			SingletonBehaviour<Engine.Platforms.Unity.NGUI.Dialog.DialogStack>.instance.PushInstance(dialog, (obj) => {
				//正常に実行
				if((obj as Engine.Platforms.Unity.NGUI.Dialog.ConfirmDialogResult).isYes) {
					// Only a confirmed result re-sorts; either way the dialog is popped below.
					_src = _originalSrc.Sort(true, (obj as SortDialogResult<MODEL>).filter.method, (obj as SortDialogResult<MODEL>).sort.method);
					_view.SetSortLabel((obj as SortDialogResult<MODEL>).sort.shortName);
					//リストの更新
					_handler.Reorder(_src);

				}
				//ダイアログを閉じる
				SingletonBehaviour<Engine.Platforms.Unity.NGUI.Dialog.DialogStack>.instance.Pop(1);
			});
		}

		public void UpdateCount()
		{
			_view.UpdateCount();
		}

		public ICachedListHandler<MODEL> OnPressAction(Action<InteractionView, MODEL> action)
		{
			return _handler.OnPressAction(action);
		}

	}
}
