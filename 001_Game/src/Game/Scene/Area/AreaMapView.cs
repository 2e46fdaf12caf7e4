/*
 * Shows an area map with one spot icon per spot of a UserAreaProxy, each cloned from a template
 * icon into a container. UpdateData rebuilds the icons and UpdateAreaSpots filters them; taps and
 * horizontal swipes go out through onTapAreaSpot and onSwipe. Arrive and show transitions fade the
 * view in and play an opening animation for spots the user has not seen, marking each shown so it
 * plays once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI;
using Game.Model.Proxy;
using Game.Scene.UI;
using Master;
using Master.Entity;
using UnityEngine;

namespace Game.Scene.Area
{
	public class AreaMapView : ContentsView
	{
		[SerializeField]
		private AreaMapImage _areaMapImage;
		[SerializeField]
		private AreaSpotIcon _areaSpotIcon;
		[SerializeField]
		private GameObject _areaSpotContainer;
		private UITransitioner _transitioner;
		private UserAreaProxy _userAreaProxy;
		private QuestType[] _filters;

		public Action<UserAreaSpotProxy> onTapAreaSpot;
		public Action<InteractionView.SwipeDirection> onSwipe;

		private List<AreaSpotIcon> _areaSpots = new List<AreaSpotIcon>();

		private void Start() {
			// The cast gives null for any other transitioner type, which SetTransitType checks
			// for.
			_transitioner = transitioner as UITransitioner;
		}

		public void Init() {
			// The template stays hidden; only clones made in CreateAreaSpot are activated.
			_areaSpotIcon.SetActive(false);
		}

		public IEnumerator LoadImage(int areaId)
		{
			yield return _areaMapImage.LoadImage (areaId);
		}

		public void SetTransitType(TransitType type) {
			if(_transitioner != null) {
				_transitioner.transitType = type;
			}
		}
			
		/// <summary>
		/// A clone for spot 12 is named after the template plus "_12". It starts at alpha 0 at the
		/// spot's area_x, area_y in container space, so it stays invisible until a transition shows
		/// it.
		/// </summary>
		private AreaSpotIcon CreateAreaSpot(UserAreaSpotProxy area_spot_proxy) {
			var icon = GameObject.Instantiate(_areaSpotIcon);
			icon.transform.ResetTo(_areaSpotContainer.transform);
			icon.SetActive(true);
			icon.UpdateData(area_spot_proxy);
			icon.gameObject.name = _areaSpotIcon.gameObject.name + "_" + area_spot_proxy.areaSpot.id;
			//ここでゲームイベントリスナーを追加
			icon.tappedAction += OnTapFlag;
			icon.alpha = 0;
			icon.transform.localPosition = new Vector3(area_spot_proxy.areaSpot.area_x, area_spot_proxy.areaSpot.area_y);
			return icon;
		}

		private void ClearAreaSpots() {
			for(int index=0; index < _areaSpots.Count; index++) {
				GameObject.Destroy(_areaSpots[index].gameObject);
			}
			_areaSpots.Clear();
		}

		public void UpdateAreaSpots(QuestType[] filters, Predicate<UserAreaSpotProxy> areaspot_show_predicate) {
			// Filters reach only the icons that already exist.
			_filters = filters;
			for(int index=0; index < _areaSpots.Count; index++) {
				var area_flag = _areaSpots [index];
				area_flag.SetFilter(filters, areaspot_show_predicate);
			}
		}

		public void UpdateData(UserAreaProxy userAreaProxy){
			_userAreaProxy = userAreaProxy;
			// Old icons are destroyed first; a null proxy leaves the map empty.
			ClearAreaSpots();
			if(_userAreaProxy == null) {
				return;
			}
			var list = _userAreaProxy.userAreaSpotProxyList;
			for(int index=0; index < list.Count; index++) {
				UserAreaSpotProxy area_spot_proxy = list [index];
				var area_spot_icon = CreateAreaSpot(area_spot_proxy);
				_areaSpots.Add(area_spot_icon);
				if(area_spot_proxy.type == Master.Entity.AreaSpotType.GUILD) {
					// The badge is set only for guild spots and is on only when the active hunter
					// task is done.
					area_spot_icon.SetHunterTaskBadge(userAreaProxy.activeHunterTask != null && userAreaProxy.activeHunterTask.done);
				}
				// Only logs here; new spots are marked as shown by the transitions.
				if(UserDataProxy.instance.userUnlock.IsNew(area_spot_proxy.userAreaSpot)) {
					Debug.Log("AreaSpot " + area_spot_proxy.userAreaSpot.area_spot_id + " is New");
				}
			}
		}
			
		// AreaSpotアイコンタップ
		private void OnTapFlag(InteractionView flag) {
			var flag_chip = (flag as AreaSpotIcon).areaSpotProxy;
			if(onTapAreaSpot != null) {
				onTapAreaSpot (flag_chip);
			}
		}

		protected override void OnSwipe(InteractionView.SwipeDirection direction) {
			// Vertical swipes are ignored.
			if(direction != InteractionView.SwipeDirection.Left && direction != InteractionView.SwipeDirection.Right) {
				return;
			}
			if(onSwipe != null) {
				onSwipe(direction);
			}
		}

		public override void PrepareTransition() {
			base.PrepareTransition();
			this.alpha = 1.0f;
			this.transform.localScale = Vector3.one;
		}

		public IEnumerator ArriveTransition() {
			// Scales from 0.9 to 1 and fades alpha from 0 to 1 over 0.1 s; the coroutine ends
			// without waiting for these tweens.
			transform.localScale = Vector3.one * 0.9f;
			transform.DOScale(Vector3.one, 0.1f)
					.SetEase(Ease.InQuad);
			alpha = 0;
			DOTween.To(() =>
				{
					return alpha;
				},
				(a) =>
				{
					alpha = a;
				},
				1,
				0.1f)
					.SetEase(Ease.Linear);
			for(int index=0; index < _areaSpots.Count; index++) {
				var area_spot = _areaSpots[index];
				if(UserDataProxy.instance.userUnlock.IsNew(area_spot.areaSpotProxy.userAreaSpot)) {
					// Marked before Open starts, so a later transition shows the spot normally
					// instead of replaying its opening.
					UserDataProxy.instance.userUnlock.MarkAsShow(area_spot.areaSpotProxy.userAreaSpot);
					StartCoroutine(area_spot.Open());
				} else {
					StartCoroutine(area_spot.ShowTransition());
				}
			}
			yield break;
		}

		public IEnumerator LeaveTransition() {
			DOTween.To(() => { return alpha; }, (a) => { alpha = a; }, 0, 0.2f).SetEase(Ease.Linear);
			// Waits out the 0.2 s fade started above.
			yield return new WaitForSeconds (0.2f);
		}

		public override IEnumerator ShowTransition(Action onfinish = null) {
			// Icons are shown before the base transition; new spots are opened only after it
			// completes.
			for (int index = 0; index < _areaSpots.Count; index++) {
				var flag = _areaSpots [index];
				flag.Show ();
			}
			yield return base.ShowTransition(onfinish);
			for(int index=0; index < _areaSpots.Count; index++) {
				var area_spot = _areaSpots[index];
				if(UserDataProxy.instance.userUnlock.IsNew(area_spot.areaSpotProxy.userAreaSpot)) {
					UserDataProxy.instance.userUnlock.MarkAsShow(area_spot.areaSpotProxy.userAreaSpot);
					// Open is started as a coroutine here, as in ArriveTransition.
					StartCoroutine(area_spot.Open());
				}
			}
		}

		public override IEnumerator HideTransition(Action onfinish = null, bool walkthrough = false) {
			return base.HideTransition(onfinish, walkthrough);
		}
	}
}
