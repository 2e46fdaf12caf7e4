/*
 * Dialog showing the user's free_gem and gem counts, plus a two-tab history list of Hc additions
 * and spendings. OnInit fills the counts and shows tab 0 at once. OnPush then fetches both logs
 * one after the other, turns each into row data topped by a caption row, and initializes the tabs
 * again after the base push. Switching tabs rebuilds the scrolling list from the matching stored
 * list.
 */
namespace Game.Scene.Menu {
	using Engine.Common;
	using Engine.Platforms.Unity;
	using Engine.Platforms.Unity.NGUI;
	using Engine.Platforms.Unity.NGUI.Dialog;
	using Game.Model.Proxy;
	using Game.Network;
	using Game.Scene.UI;
	using global::Network;
	using global::Network.Api;
	using System.Collections;
	using System.Collections.Generic;
	using UnityEngine;

	public class HcOwnDialogView : CommonNotifyDialogView {
		[SerializeField] private UILabel _free;
		[SerializeField] private UILabel _payed;
		[SerializeField] private TabButtonGroup _tab;
		[SerializeField] private CachedListScroll _list;

		private List<HcHistoryRowData> _addList;
		private List<HcHistoryRowData> _spentList;


		public static HcOwnDialogView Create() {
			var view = PrefabInstantiate.Create<HcOwnDialogView>("Scene/Menu/HcOwnDialog");

			return view;
		}

		private void OnTab(int index) {
			List<HcHistoryRowData> listData = (index == 0) ? _addList : _spentList;

			// Before OnPush has built the lists, a tab shows only the header row.
			if(listData == null) {
				listData =new List<HcHistoryRowData>();
				listData.Add(new HcHistoryRowData());
			}
			_list.Initialize(listData, (arg1, arg2) => {
				var h_v = (arg1 as HcHistoryRowView);
				h_v.Show(arg2);
			}, string.Empty);

		}

		public override void OnInit()
		{
			_free.text = "×" + Singleton<UserDataProxy>.instance.user.free_gem;
			_payed.text = "×" + Singleton<UserDataProxy>.instance.user.gem;

			_tab.Initialize(OnTab,0);


			base.OnInit();
		}

		public override IEnumerator OnPush()
		{
			HcAddLogGetRequest add_req = new HcAddLogGetRequest();

			// The callbacks are empty; the responses are read afterwards through each request's
			// GetResponse.
			yield return Singleton<RequestProcessor>.instance.Request<HcAddLogGetRequest,
				HcAddLogGetResponse>(add_req,()=>{	
			},false);

			HcSpendLogGetRequest	spent_req = new HcSpendLogGetRequest();

			yield return Singleton<RequestProcessor>.instance.Request<HcSpendLogGetRequest,
				HcSpendLogGetResponse>(spent_req,()=>{		
			},false);

			_addList = new List<HcHistoryRowData>();
			_addList.Add(new HcHistoryRowData());

			HcAddLog[] add_list= add_req.GetResponse().list;
			for (int i = 0; i < add_list.Length;i++) {
				// Data rows are numbered from 1 so that index 0 stays the header and row colors
				// alternate from the first entry.
				_addList.Add(new HcHistoryRowData(i+1,add_list[i]));
			}

			_spentList = new List<HcHistoryRowData>();
			_spentList.Add(new HcHistoryRowData());

			HcSpendLog[] spent_list = spent_req.GetResponse().list;
			for (int j = 0; j < spent_list.Length; j++) {
				_spentList.Add(new HcHistoryRowData(j + 1, spent_list[j]));
			}

			yield return base.OnPush();
			// Running tab initialization again redraws tab 0 with the fetched rows instead of the
			// header-only placeholder.
			_tab.Initialize(OnTab, 0);
		}
	}
}
