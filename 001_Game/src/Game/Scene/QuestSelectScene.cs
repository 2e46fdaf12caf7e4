/*
 * Shows a party picker next to a list of quests for one area spot, plus a second list that holds
 * the difficulty variants of a tapped quest group. OnPrepare takes the shared TargetMapData from
 * the request and hooks its filter callback. OnLoad wires the views and makes the quest list
 * current. OnArrive, OnLeave and OnUnload then show or hide the views according to the scene paths
 * the request comes from or goes to. _currentSelectView is shared by the transitions, the back
 * button and ChangeSelectView. Taps write the chosen quest into the shared TargetMapData before
 * navigating.
 */
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using Engine.Common;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI;
using Master.Entity;
using SceneTree;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using EntityQuest = Master.Entity.Quest;
using Game.Model.Proxy;
using Game.Scene.HuntersGuild;
using Game.Scene.PartyOrganize;
using Game.Scene.UI;
using Game.Scene.Quest;
using Game.Studio;

namespace Game.Scene {
public class QuestSelectScene : SceneObject {
	//
	// var
	//
	[Header("パーティ選択")]

	// パーティセレクトビュー
	[SerializeField]
	private PartySelectView _partySelectView = null;

	// 出撃パーティー用ヘッダー
	[SerializeField]
	private UIWidget _departureHeader = null;

	// 編集ボタン
	[SerializeField]
	private InteractionView _editButton = null;

	// パーティ名ラベル
	[SerializeField]
	private UILabel _partyNameLabel = null;

	/// <summary>
	/// _currentSelectView only ever holds one of the two QuestSelectView fields below, and
	/// _filterTypes starts as every QuestType value, so the list is unfiltered until the filter
	/// callback replaces it.
	/// </summary>
	[Header("クエスト選択")]

	// クエストセレクトビュー
	[SerializeField]
	private QuestSelectView _questSelectView = null;

	// 難易度選択ビュー
	[SerializeField]
	private QuestSelectView _difficultySelectView = null;

	// ターゲットマップデータ
	TargetMapData _targetMapData;

	// 現在のセレクトビュー
	QuestSelectView _currentSelectView;

	// フィルターのQuestMode
	private QuestType[] _filterTypes = (QuestType[])System.Enum.GetValues(typeof(QuestType));

	//
	// Mono
	//
	public void Start() {
		// Readies all three views for the show and hide transitions run by the scene steps and by
		// ChangeSelectView.
		_partySelectView.PrepareTransition();
		_questSelectView.PrepareTransition();
		_difficultySelectView.PrepareTransition();
	}

	//
	// 準備
	//
	public override IEnumerator OnPrepare(SceneRequest scene_request) {
		// The first request argument must be a TargetMapData; with `as`, any other value becomes
		// null and the next lines would throw.
		TargetMapData targetMapData = scene_request.GetArg(0) as TargetMapData;
		_targetMapData = targetMapData;
		// A filter change keeps the new types for later reloads and rebuilds the quest list for
		// the same area spot; OnUnload sets this back to null.
		_targetMapData.onChangeQuestTypeFilter = (filterTypes) => {
			_filterTypes = filterTypes;
			_questSelectView.ReloadQuestList(_targetMapData.areaSpot, _filterTypes);
		};

		yield return base.OnPrepare(scene_request);
	}

	//
	// ロード
	//
	public override IEnumerator OnLoad(SceneRequest scene_request) {
		// 編集ボタンのイベント設定
		_editButton.tappedAction += OnTapEdit;

		// パーティセレクトビュー
		_partySelectView.onChanged += OnPartyChanged;
		// The picker opens on the stored deck index, which OnPartyChanged keeps updated.
		_partySelectView.Init(Singleton<UserDataProxy>.instance.GetUserDeckProxyList(), Singleton<UserDataProxy>.instance.currentDeckIndex);
		_partySelectView.onTapped = (view) => {
			
		};
		_partySelectView.onLongTapped = (view) => {
			
		};

		// クエストセレクトビュー
		// クリックした際のイベントもセットしておく
		_questSelectView.Init(_targetMapData.areaSpot, _filterTypes, OnTapQuestCell, OnTapGroupCell);

		// 難易度セレクトビュー
		// クリックした際のイベントもセットしておく
		_difficultySelectView.Init((List<UserQuestProxy>)null, OnTapQuestCell, null);

		// The quest list starts as the current view; the difficulty list starts empty with no
		// group handler and is filled only by OnTapGroupCell.
		_currentSelectView = _questSelectView;

		yield return base.OnLoad(scene_request);;

		// ヘルパー選択画面から戻ってきた時は、パーティ選択はアプローチ中
		if (scene_request.toPath.Contains("HelperSelect")) {
			// When the destination path contains HelperSelect, the party view's show transition
			// already plays during load.
			yield return _partySelectView.ShowTransition();
		}
	}

	//
	// 到着
	//
	public override IEnumerator OnArrive(SceneRequest scene_request) {
		
		SceneTitleView.Show("クエスト選択");

		SceneBackButtonView.SetBack(OnTapBack);

		SingletonBehaviour<HeaderView>.instance.SetActive(true);
		SingletonBehaviour<FooterView>.instance.SetActive(true);

		// The label is set from the deck name as stored, without the numbered fallback used in
		// OnPartyChanged.
		_partyNameLabel.text = _partySelectView.currentDeckProxy.name;

		// Coming back from PartyOrganize fades the header and filter back in, reversing
		// ToPartyOrganize.
		if (scene_request.fromPath.Contains("PartyOrganize")) {
			FromPartyOrganize();
		}
		if (scene_request.fromPath.Contains("HelperSelect")) {
		}

        // Both show transitions run side by side; the loop steps the parallel task once per frame
        // until its status leaves Execute.
        var pe = new ParallelExecutableTask();
        pe.AddTask(new CoroutineTask(_currentSelectView.ShowTransition()));
        pe.AddTask(new CoroutineTask(_partySelectView.ShowTransition()));
        while(pe.status == TaskStatus.Execute) {
            pe.Execute();
            yield return null;
        }
	}

	//
	// 離脱
	//
	public override IEnumerator OnLeave(SceneRequest scene_request) {
		yield return base.OnLeave(scene_request);

		var fp = scene_request.firstRouting;
		// When the first routing step goes up, the home background is rebuilt for the selected
		// deck, then both views hide together and the path checks below are skipped.
		if (fp.isUp) {
			// 家の更新
			yield return ReloadHome();

			var pe = new ParallelExecutableTask();
			pe.AddTask(new CoroutineTask(_currentSelectView.HideTransition(null, false)));
			pe.AddTask(new CoroutineTask(_partySelectView.HideTransition(null, false)));
			while(pe.status == TaskStatus.Execute) {
				pe.Execute();
				yield return null;
			}

			yield break;
		}

		// Before PartyOrganize, only the quest side hides, so the party view stays on screen while
		// the editor uses it.
		if (scene_request.toPath.Contains("PartyOrganize")) {
			ToPartyOrganize();
			yield return _currentSelectView.HideTransition(null, false);
		}
		else if (scene_request.toPath.Contains("HelperSelect")) {
			// The second argument is true only while the difficulty list is current.
			yield return _currentSelectView.HideTransition(null, _currentSelectView == _difficultySelectView);
			yield break;
		}
	}

	//
	// アンロード
	//
	public override IEnumerator OnUnload(SceneRequest scene_request) {
		// Unhooking the filter callback keeps the map data from reloading this scene's list after
		// it unloads.
		_targetMapData.onChangeQuestTypeFilter = null;
		// クエスト部分だけ残しつつ表示したりするケースもあるので細かくする
		if (scene_request.toPath.Contains("Stage")) {
			yield return _partySelectView.HideTransition(null, false);
			yield break;
		}
		yield return _partySelectView.HideTransition(null, false);
	}

	//
	// アボート
	//
	public override IEnumerator OnAbort(System.Exception e) {
		return base.OnAbort(e);
	}

	//
	// 戻るボタンタップ
	//
	private void OnTapBack() {
		// On the difficulty list, back only swaps to the quest list; otherwise it steps back in
		// scene history, and uses OnBack only when there is no history.
		if (_currentSelectView == _difficultySelectView) {
			StartCoroutine(ChangeSelectView());
			return;
		}
		
		if (SingletonBehaviour<SceneProcessor>.instance.CanHistoryBack()) {
			SingletonBehaviour<SceneProcessor>.instance.HistoryBack();
			return;
		}
		OnBack();
	}

	//
	// 家の更新
	//
	private IEnumerator ReloadHome() {
		// Updateにおける攻撃等の処理を止める
		Singleton<ContentsManager>.instance.EndProtect();

		// アクターを破棄
		Singleton<HomeBackground>.instance.ReleaseActor();

		// ホーム背景リロード
		yield return Singleton<HomeBackground>.instance.LoadActor(_partySelectView.currentDeckProxy);

		// 攻撃等常時待機処理を破棄
		Singleton<ContentsManager>.instance.Dispose();
		// Update処理再開
		Singleton<ContentsManager>.instance.BeginProtect();
	}

	//
	// 編集タップ
	//
	private void OnTapEdit(InteractionView obj) {
		// The path is built from this scene's path, so the editor opens as a child scene, and it
		// receives the party view as its argument.
		SingletonBehaviour<SceneProcessor>.instance.Goto(scenePath + "PartyOrganize", _partySelectView);
	}

	//
	// パーティセレクト変更
	//
	private void OnPartyChanged(UserDeckProxy userDeckProxy) {
		// An empty deck name falls back to a numbered label, e.g. a deck with id 3 shows 部隊3.
		if (string.IsNullOrEmpty(userDeckProxy.name)) {
			_partyNameLabel.text = string.Format("部隊{0}", userDeckProxy.id);
		}
		else {
			_partyNameLabel.text = userDeckProxy.name;
		}

		// Stores the index so the next OnLoad's Init opens the picker on this deck.
		Singleton<UserDataProxy>.instance.currentDeckIndex = userDeckProxy.index;
	}

	//
	// エリアスポット内クエストタップ
	//
	private void OnTapQuestCell(InteractionView btn, UserQuestProxy userQuestProxy) {
		// HelperSelect receives the shared map data, so the quest has to be stored before Goto.
		_targetMapData.quest = userQuestProxy;
		SingletonBehaviour<SceneTree.SceneProcessor>.instance.Goto("HelperSelect", _targetMapData);
	}

	//
	// エリアスポット内クエストのグループのタップ
	//
	private void OnTapGroupCell(InteractionView btn, UserQuestProxy userQuestProxy) {
		// A group tap records the group's quest and loads its groupQuestList into the difficulty
		// list before swapping.
		_targetMapData.quest = userQuestProxy;
		_difficultySelectView.ReloadQuestList(userQuestProxy.groupQuestList);
		StartCoroutine(ChangeSelectView());
	}

	//
	// セレクトビューの切り替え
	//
	private IEnumerator ChangeSelectView() {
		// Input stays off for the whole swap, so a tap can't start a second swap while the views
		// are moving.
		UICameraSet.EnableUI(false);

        var pe = new ParallelExecutableTask();
        // The hide task is built before the field flips, so it targets the outgoing view; the show
        // task built after the flip targets the incoming one.
        pe.AddTask(new CoroutineTask(_currentSelectView.HideTransition(null, false)));

		_currentSelectView = _currentSelectView == _questSelectView ? _difficultySelectView : _questSelectView;
		// The incoming view is hidden first so its show transition starts from the hidden state.
		_currentSelectView.Hide(false);

            pe.AddTask(new CoroutineTask(_currentSelectView.ShowTransition()));

		// The filter button is on only for the quest list, since the filter callback reloads only
		// that list.
		SetActiveFilterButton(_currentSelectView == _questSelectView);

        while(pe.status == TaskStatus.Execute) {
            pe.Execute();
            yield return null;
        }

		UICameraSet.EnableUI(true);
	}

	//
	// フィルターボタンの有効無効
	//
	private void SetActiveFilterButton(bool active) {

		// Does nothing when the map data has no filter container or the container has no
		// ButtonTweener.
		if (_targetMapData.filterContainer == null) {
			return;
		}

		ButtonTweener btnTweener = _targetMapData.filterContainer.GetComponentInChildren<ButtonTweener>();
		if (btnTweener == null) {
			return;
		}

		if (active) {
			btnTweener.Enable();
		}
		else {
			btnTweener.Disable();
		}
	}

	//
	// パーティ編集画面から帰還
	//
	public void FromPartyOrganize() {
		_partyNameLabel.text = _partySelectView.currentDeckProxy.name;
		// The header and the optional filter container fade together; ToPartyOrganize uses the
		// same 5f value for the reverse fade.
		_departureHeader.FadeInTransit(5f);
		if((_targetMapData != null) && (null != _targetMapData.filterContainer)) {
			_targetMapData.filterContainer.widget.FadeInTransit(5f);
		}
	}

	//
	// パーティ編集画面へ移行
	//
	public void ToPartyOrganize() {
		_departureHeader.FadeOutTransit(5f);
		if (_targetMapData != null && null != _targetMapData.filterContainer) {
			_targetMapData.filterContainer.widget.FadeOutTransit(5f);
		}
	}
}
}
