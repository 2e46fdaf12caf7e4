/*
 * Shows one gacha at a time, built from the user's gacha records and the master tables, with left
 * and right paging, page dots, a banner, an availability-date label, the user's balance of the
 * cost currency or item, and one button per course. Awake wires the tap and swipe handlers and
 * hides the three button templates. Initialize must run before any UpdateList call, because it
 * builds _gachaList and _dots, which UpdateList reads. UpdateList(index) wraps the index,
 * refreshes every widget and rebuilds the course buttons. The arrow taps and banner swipes call it
 * with the index moved by one, and the bundle and detail buttons open web view dialogs for the
 * current gacha.
 */
using System;
using System.Collections.Generic;
using Engine.Common;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI;
using Engine.Platforms.Unity.NGUI.Dialog;
using Game.Model.Proxy;
using Game.Scene.News;
using Game.Scene.UI;
using Game.Utility;
using MasterConsts = Master.Consts;
using MasterGachaCourse = Master.GachaCourses;
using MasterGachaSpec = Master.GachaSpecs;
using Master.Entity;
using Network.Api;
using UnityEngine;
using AssetPool = Engine.Platforms.Unity.Asset.AssetPool;

namespace Game.Scene.Gacha {

	public class GachaContentsView : ContentsView {

		/// <summary>
		/// 左ボタン
		/// </summary>
		[SerializeField]
		Engine.Platforms.Unity.NGUI.InteractionView _leftButton;

		/// <summary>
		/// 右ボタン
		/// </summary>
		[SerializeField]
		Engine.Platforms.Unity.NGUI.InteractionView _rightButton;

		/// <summary>
		/// 提供割合ボタン
		/// </summary>
		[SerializeField]
		Engine.Platforms.Unity.NGUI.InteractionView _bundleButton;

		/// <summary>
		/// 詳細ボタン
		/// </summary>
		[SerializeField]
		Engine.Platforms.Unity.NGUI.InteractionView _detailButton;

		/// <summary>
		/// バナー
		/// </summary>
		[SerializeField]
		Engine.Platforms.Unity.NGUI.InteractionView _bannerInteraction;

		/// <summary>
		/// 日付ラベル
		/// </summary>
		[SerializeField]
		UILabel _dateLabel;

		/// <summary>
		/// 提供テクスチャ
		/// </summary>
		[SerializeField]
		UITexture _promotionTex;

		/// <summary>
		/// ドット整列コンテナ
		/// </summary>
		[SerializeField]
		Transform _dotsContainer;

		/// <summary>
		/// 消費DiamondSprite
		/// </summary>
		[SerializeField]
		UISprite _costSpr;

		/// <summary>
		/// 消費TwoSprite
		/// </summary>
		[SerializeField]
		UITexture _costTex;

		/// <summary>
		/// 消費コストラベル
		/// </summary>
		[SerializeField]
		UILabel _costNameLabel;

		/// <summary>
		/// 消費コストラベル
		/// </summary>
		[SerializeField]
		UILabel _costLabel;

		/// <summary>
		/// ガシャ名ラベル
		/// </summary>
		[SerializeField]
		UILabel _gachaName;

		/// <summary>
		/// グリッド
		/// </summary>
		[SerializeField]
		UIGrid _grid;

		/// <summary>
		/// 吹き出しコンテナ
		/// </summary>
		[SerializeField]
		Transform _fukida;

		/// <summary>
		/// 吹き出しラベル
		/// </summary>
		[SerializeField]
		UILabel _fukidaLabel;

		/// <summary>
		/// ノーマルビューインスタンス
		/// </summary>
		[SerializeField]
		GachaButtonView _normalButtonSrc;

		/// <summary>
		/// ゴージャスビューインスタンス
		/// </summary>
		[SerializeField]
		GachaButtonView _gorgeousButtonSrc;

		/// <summary>
		/// ワイドビューインスタンス
		/// </summary>
		[SerializeField]
		GachaButtonView _wideButtonSrc;

		/// <summary>
		/// ドット制御
		/// </summary>
		Dots _dots;

		/// <summary>
		/// 選択時通知
		/// </summary>
		Action<GachaCourseProxy> _onSelect;

		/// <summary>
		/// ガシャリスト
		/// </summary>
		List<GachaSpec> _gachaList;

		/// <summary>
		/// インデックス
		/// </summary>
		int _index;

		/// <summary>
		/// ボタンリスト
		/// </summary>
		List<GachaButtonView> _buttonList;


		/// <summary>
		/// Reads _gachaList at _index, which UpdateList keeps in range when the list is not empty.
		/// </summary>
		GachaSpec gacha
		{
			get { return this._gachaList[this._index]; } 
		}

        protected override void Awake() 
        {
            base.Awake();

            // Created here so that the first UpdateList call has an empty list to clear.
            this._buttonList = new List<GachaButtonView>();



			this._leftButton.tappedAction += OnLeftTapped;
			this._rightButton.tappedAction += OnRightTapped;
			this._bundleButton.tappedAction += OnBundleTapped;
			this._detailButton.tappedAction += OnDetailTapped;
			// A left swipe moves forward like the right button, and a right swipe moves back like
			// the left button.
			this._bannerInteraction.swipeAction += (arg1, arg2) =>
			{
				if (arg2 == InteractionView.SwipeDirection.Left)
				{
					OnRightTapped(arg1);
				}
				if (arg2 == InteractionView.SwipeDirection.Right)
				{
					OnLeftTapped(arg1);
				}
			};
			// The label's prefab text is used as a format string, with the paid gem name put into
			// its placeholder. It runs once in Awake because, after formatting, the placeholder is
			// gone.
			this._fukidaLabel.text = string.Format(this._fukidaLabel.text, Constants.payedGemName);

			// The templates stay hidden, and each clone made in UpdateList is activated
			// explicitly.
			this._normalButtonSrc.SetActive(false);
			this._gorgeousButtonSrc.SetActive(false);
			this._wideButtonSrc.SetActive(false);
        }

		
		/// <summary>
		/// 初期化処理
		/// </summary>
		public void Initialize(Action<GachaCourseProxy> on_select)
		{
			this._onSelect = on_select;

			// Collects distinct spec ids in the order of the user's records. A spec is skipped
			// only while it is already listed, so if one record's course is sold out, a later
			// record of the same spec with another course can still add it.
			List<int> gachaIDList = new List<int>();
			foreach (UserGacha usergacha in UserDataProxy.instance.userGachas)
			{
				if (gachaIDList.Contains(usergacha.gacha_spec_id))		continue;

				GachaCourse gachaCource = MasterGachaCourse.GetById(usergacha.gacha_course_id);
				if (gachaCource == null)									continue;

				// A course is dropped only when it has a positive limit, the user has reached it,
				// and the limit does not reset daily. A limit of 0 means unlimited. For example,
				// limit 1 and purchase_count 1 without daily reset is skipped, but the same course
				// with daily reset is kept.
				if (0 < gachaCource.purchase_count_limit && 
				    gachaCource.purchase_count_limit <= usergacha.purchase_count &&
				    (gachaCource.purchase_count_dairy_reset == false))		continue;

                gachaIDList.Add(usergacha.gacha_spec_id);
            }
            this._gachaList = new List<GachaSpec>();
            foreach (int gachaID in gachaIDList)
            {
                GachaSpec gachaSpec = MasterGachaSpec.GetById(gachaID);
                if (gachaSpec == null) continue;
                // TICKET-type specs never appear in this view.
                if (gachaSpec.type == GachaType.TICKET) continue;
                this._gachaList.Add(gachaSpec);
            }

            // Orders the pages by each spec's sort value.
            this._gachaList.Sort(true, (obj) => obj.sort);

			// The dots are created on the first Initialize call and re-initialized on later calls,
			// so their count matches the rebuilt list.
			if (this._dots == null)
			{
				this._dots = Dots.Create(this._dotsContainer.gameObject, this._gachaList.Count, 0);
			}
			else
			{
				this._dots.Init(this._gachaList.Count, 0);
			}
		}
		
		
		/// <summary>
		/// リスト更新
		/// </summary>
		public void UpdateList()
		{
            // Redraws the current page, for example after balances change.
            UpdateList(this._index);
        }

        /// <summary>
        /// リストの更新評価
        /// </summary>
        public void UpdateList(int index)
        {
            // Out-of-range indexes wrap to the other end. With 3 gachas, -1 becomes 2 and 3
            // becomes 0.
            if ( index < 0 ) index = this._gachaList.Count - 1;
            if ( this._gachaList.Count <= index ) index = 0;

            this._index = index;
            this._dots.SetOn(this._index);

			//=====================================

			this._gachaName.text = this.gacha.name;

			AssetPool pool = Singleton<AssetPool>.instance;

			//=====================================

			this._promotionTex.mainTexture = pool.Fetch("gacha_" + this.gacha.banner_id).asset as Texture;
			// A positive start_period_days means the gacha runs for a period counted from the
			// user's game start. The label shows the earlier of end_date (when set) and that
			// period's end, so an end_date before the period end wins.
			if (0 < this.gacha.start_period_days)
			{
				this._dateLabel.gameObject.SetActive(true);

				UInt32 periodTime = DateUtility.GetPeriodDaysUtcTime(UserDataProxy.instance.user.gamestarted_at, this.gacha.start_period_days + 1);
				
				if ( 0 < this.gacha.end_date && this.gacha.end_date < periodTime )
				{
					this._dateLabel.text = "提供期間:" + DateUtility.GetDateTimeStringYYYYMDHHmm(gacha.end_date) + "まで";
				}
				else
				{
					this._dateLabel.text = "提供期間:" + DateUtility.GetDateTimeStringYYYYMDHHmm(periodTime) + "まで";
				}
				
			}
			else if (DateUtility.IsEver(this.gacha.end_date))
			{
				// A never-ending gacha with no user-relative period shows no date.
				this._dateLabel.gameObject.SetActive(false);
			}
			else
			{
				// Otherwise the fixed end_date is shown.
				this._dateLabel.gameObject.SetActive(true);
				string dateString = DateUtility.GetDateTimeStringYYYYMDHHmm(gacha.end_date);
                this._dateLabel.text = "提供期間:" + dateString + "まで";
			}

            //=====================================

            if (gacha.costsHc)
			{
				// A gem cost shows the sprite and both the free and the paid gem balances.
				this._costSpr.SetActive(true);
				this._costTex.SetActive(false);
				
				this._costNameLabel.text = "所持" + Constants.gemName;
				this._costLabel.text = "無償:" + UserDataProxy.instance.user.free_gem + "\u3000\u3000有償:" + UserDataProxy.instance.user.gem;
			}
			else
			{
                // An item cost shows the item icon texture. If costItem is null, the name and
                // count labels keep their previous text.
                this._costSpr.SetActive(false);
				this._costTex.SetActive(true);

				Item item = gacha.costItem;
                if (item != null)
				{
					// The icon loads through a callback. If the bundle lacks the item's icon, the
					// previous texture stays.
					pool.Fetch(Item.iconAssetBundleName, (obj) =>
					{
						if (obj.assets.ContainsKey(item.iconAssetName) == false) return;
						this._costTex.mainTexture = obj.assets[item.iconAssetName] as Texture;
					});

					this._costNameLabel.text = "所持" + item.name;
					UserItemProxy userItem = UserDataProxy.instance.GetUserItemProxy(item.id);
					// An item the user has no record of is shown as 0.
					if ( userItem == null )
					{
						this._costLabel.text = "0";
					}
                    else
                    {
                        this._costLabel.text = userItem.userItem.num.ToString();
                    }
				}
			}

			//=====================================

			foreach (GachaButtonView view in this._buttonList)
			{
				// Unity's Destroy takes effect only at the end of the frame, so the old buttons
				// are detached first to keep grid.Reposition below from laying them out with the
				// new ones.
				view.transform.parent = null;
				Destroy(view.gameObject);
			}
			this._buttonList.Clear();

			//=====================================

			this._fukida.gameObject.SetActive(gacha.type == GachaType.NORMAL);

			// One button per course. A START gacha uses the wide template for every course,
			// otherwise courses paid with purchased gems use the gorgeous template, and all others
			// use the normal one.
			foreach (GachaCourse course in gacha.GachaCourses_by_gacha_spec_id)
			{
				GachaButtonView colla = null;

				if (gacha.type == GachaType.START)
				{
					colla = this._wideButtonSrc;
				}
				else if (course.cost_type == GachaCostType.HC_PAYED)
				{
					colla = this._gorgeousButtonSrc;
				}
				else
				{
					colla = this._normalButtonSrc;
				}

				GachaButtonView view = GameObject.Instantiate(colla);

				view.transform.ResetTo(this._grid);
				view.SetActive(true);

				// Every button shares the _onSelect callback given to Initialize, so a course tap
				// is reported to that caller.
				view.Initialize(new GachaCourseProxy(course), this._onSelect);
				
				view.name = "gacha_cource_" + course.id;

				this._buttonList.Add(view);
			}

			// Lays out the newly added buttons in the grid.
			this._grid.Reposition();
			
		}


		/// <summary>
		/// 左ボタン押下
		/// </summary>
		/// <param name="obj"></param>
		void OnLeftTapped(InteractionView obj)
		{
			// Wrapping below the first gacha is handled by UpdateList.
			UpdateList(this._index - 1);
		}

		/// <summary>
		/// 右ボタン押下
		/// </summary>
		/// <param name="obj"></param>
		void OnRightTapped(InteractionView obj)
		{
			// Wrapping past the last gacha is handled by UpdateList.
			UpdateList(this._index + 1);
		}


		/// <summary>
		/// 提供割合押下
		/// </summary>
		/// <param name="obj"></param>
		void OnBundleTapped(InteractionView obj)
		{
			// Opens only when the master constant exists. The URL is the API endpoint, the
			// constant's path, "/" and the gacha id. Any dialog result closes the dialog by
			// popping the stack.
			if (MasterConsts.GetByName("WEBVIEW_PATH_GACHA_LINEUPS") != null)
			{
				WebViewDialog dialog = WebViewDialog.Create(string.Format("「{0}」提供割合", this.gacha.name), global::Network.Config.ApiEndPoint + MasterConsts.GetByName("WEBVIEW_PATH_GACHA_LINEUPS").value_str + "/" + this.gacha.id);
				SingletonBehaviour<DialogStack>.instance.PushInstance(dialog, (DialogResult res) =>
				{
					SingletonBehaviour<DialogStack>.instance.Pop();
				});
			}
		}

		/// <summary>
		/// 詳細押下
		/// </summary>
		/// <param name="obj"></param>
		void OnDetailTapped(InteractionView obj)
		{
			// Works like OnBundleTapped, with the detail path constant.
			if (MasterConsts.GetByName("WEBVIEW_PATH_GACHA_DETAIL") != null)
			{
				WebViewDialog dialog = WebViewDialog.Create(string.Format("「{0}」詳細", this.gacha.name), global::Network.Config.ApiEndPoint + MasterConsts.GetByName("WEBVIEW_PATH_GACHA_DETAIL").value_str + "/" + this.gacha.id);
				SingletonBehaviour<DialogStack>.instance.PushInstance(dialog, (DialogResult res) =>
				{
					SingletonBehaviour<DialogStack>.instance.Pop();
				});
			}
		}
	}
}
