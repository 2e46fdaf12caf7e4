/*
 * A scrolling item list built on CachedListScroll, with an optional sort button, a title and a
 * count readout. Callers create it with Create, then configure the cell source, size, columns,
 * sort handler and count getters, then call Init. Init builds the scroll handler from the data and
 * routes each cell to the caller's initialise and tap callbacks. The count text is rebuilt at the
 * end of Init and whenever UpdateCount is called again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Engine.Common;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI;
using Engine.Platforms.Unity.NGUI.Dialog;

namespace Game.Scene.UI
{
	/// <summary>
	/// Select list view.
	/// </summary>
	public class SelectListView : ContentsView
	{
		
		/// <summary>
		/// スクロール
		/// </summary>
		[SerializeField] private CachedListScroll _scroll;
		/// <summary>
		/// ソートボタン
		/// </summary>
		[SerializeField] private InteractionView _sortButton;
		/// <summary>
		/// ソートラベル
		/// </summary>
		[SerializeField] private UILabel _sortLabel;
		/// <summary>
		/// タイトル
		/// </summary>
		[SerializeField] private UILabel _title;
		/// <summary>
		/// 縦幅設定ウィジェット
		/// </summary>
		[SerializeField] private UIWidget _heightWidget;
		/// <summary>
		/// ベーススプライト
		/// </summary>
		[SerializeField] private UIWidget _baseSprite;

		public UILabel emptyLabel => _emptyLabel;
		/// <summary>
		/// カウントタイトル
		/// </summary>
		[SerializeField] private UILabel _countTitleLabel;
		/// <summary>
		/// カウント
		/// </summary>
		[SerializeField] private UILabel _countLabel;
		/// <summary>
		/// 空テキスト
		/// </summary>
		[SerializeField] private UILabel _emptyLabel;

		/// <summary>
		/// カウント取得デリゲート
		/// </summary>
		private System.Func<int> _countGetter;
		/// <summary>
		/// 最大カウント取得デリゲート
		/// </summary>
		private System.Func<int> _maxCountGetter;
		/// <summary>
		/// ソートデリゲート
		/// </summary>
		private System.Action _onSort;
		/// <summary>
		/// デフォルトの下部Anchor高さ
		/// </summary>
		private int _defaultAnchor;

		/// <summary>
		/// デフォルトのスクロールPos保存/復旧用
		/// </summary>
		private string _defaultScrollPosKey = string.Empty; 

		/// <summary>
        /// 新規作成する
        /// </summary>
		public static SelectListView Create(UnityEngine.Transform parent, string default_scrollpos_key = "") {
			var v = PrefabInstantiate.Create<SelectListView>("Scene/UI/SelectList", parent);
			// Kept for Init, which hands it to the scroll's Initialize as the default scroll
			// position key.
			v._defaultScrollPosKey = default_scrollpos_key;
			return v;
		}

		protected override void Awake() {
			base.Awake();
			// The handler is read at tap time, so one set later by SetSort is picked up.
			_sortButton.tappedAction += (obj) => {
				// ソートを実行する(継承先で)
				if(null != _onSort) {
					_onSort();
				}
			};
			_defaultAnchor = _baseSprite.bottomAnchor.absolute;
		}

		/// <summary>
		/// セル用InteractionViewをインスタンスで指定
		/// </summary>
		/// <remarks>
		/// セル用InteractionViewが存在する場合は、破棄します。
		/// リソースから読み込んだものであれば、アセット対象です。
		/// </remarks>
		public void SetCellSourceInstance(InteractionView cell) {
			if( null != _scroll.src ) {
				// A source loaded as an asset has an empty scene name and is left alone; only a
				// cell living in a scene is destroyed before being replaced.
				if(!string.IsNullOrEmpty(_scroll.src.gameObject.scene.name)) {
					GameObject.Destroy(_scroll.src.gameObject);
				}
			}
			_scroll.src = cell;
			cell.transform.ResetTo(_scroll.transform);
			// Kept inactive under the scroll, so the source cell itself is not shown.
			cell.gameObject.SetActive(false);
		}

		/// <summary>
		/// セル用InteractionViewをプレハブで指定
		/// </summary>
		public void SetCellSourcePrefab(InteractionView cell) {
			_scroll.src = cell;
		}

		/// <summary>
		/// リストView上部のタイトルを設定する
		/// </summary>
		public void SetTitle(string title_text) {
			if(null == _title) {
				return;
			}
			_title.text = title_text;
		}

		/// <summary>
		/// リストViewの縦幅をセットする
		/// </summary>
		public void SetHeight(int height) {
			if( null == _heightWidget ) {
				return;
			}
			_heightWidget.height = height;
		}

		/// <summary>
		/// スクロールを含むリストの列数を指定する
		/// </summary>
		public void SetCols(int cols) {
			_scroll.columnCount = cols;
		}

		/// <summary>
		/// ソート機能を有効にして、ハンドラを設定します。
		/// </summary>
		public void SetSort(Action on_sort) {
			_onSort = on_sort;
			// Passing null clears the handler and hides the button.
			_sortButton.SetActive(null != on_sort);
		}

		/// <summary>
		/// ソートボタンの説明文字列をセットする
		/// </summary>
		public void SetSortLabel(string text)
		{
			_sortLabel.text = text;
		}

		/// <summary>
		/// カウント表示の取得用デリゲートをセットする
		/// </summary>
		public void SetCounterFunc(Func<int> count_getter, Func<int> max_count_getter) {
			_countGetter = count_getter;
			_maxCountGetter = max_count_getter;
		}

		/// <summary>
		/// パディング値指定
		/// </summary>
		public void SetPadding(UnityEngine.Vector2 padding) {
			_scroll.padding = padding;
		}

		/// <summary>
		/// マスタデータを指定しリストを完成させる
		/// </summary>
		public ICachedListHandler<TYPE> Init<TYPE, ICON>(TaskExecutor te, List<TYPE> src, Action<ICON> onCellInitialize, Action<ICON> onTap) where ICON : InteractionView, IInventoryIconView<TYPE> {
			// The readout is shown when either getter is set; UpdateCount builds the text from
			// whichever are present.
			if(null == _countGetter && null == _maxCountGetter) {
				_countLabel.SetActive(false);
				_countTitleLabel.SetActive(false);
			}
			else {
				_countLabel.SetActive(true);
				_countTitleLabel.SetActive(true);
			}

			var handler = _scroll.Initialize<TYPE>(src, (obj, item) => {
					// Cells are cast with as, so the cell source must be an ICON for Initialize
					// and the callbacks to get a non-null view.
					var icon = obj as ICON;
					icon.Initialize(item, te);
					if(null != onCellInitialize) {
						onCellInitialize(icon);
					}
				}, _defaultScrollPosKey)
				.OnTapAction((obj, item) => {
					var icon = obj as ICON;
					if(null != onTap) {
						onTap(icon);
					}
				});
			
			//ハンドラ初期化
			handler.ModifyHeight(_scroll.height);
			handler.ScrollToDefault();
			UpdateCount();

			return handler;
		}

		public void UpdateCount() {
			// With both getters, e.g. 3 and 10, the text is "3/10"; with only one it is just that
			// number, and with neither the label is emptied.
			string ct = string.Empty;
			if(null != _countGetter) {
				ct += _countGetter().ToString();
				if(null != _maxCountGetter) {
					ct += "/";
				}
			}
			if(null != _maxCountGetter) {
				ct += _maxCountGetter();
			}
			_countLabel.text = ct;
		}
	}
}
