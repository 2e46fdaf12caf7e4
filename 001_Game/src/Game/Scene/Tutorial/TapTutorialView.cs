/*
 * Runs a guided tap tutorial overlay that steps through a queue of focus steps, showing each one
 * either as a notify dialog or as a highlight over a named scene object. For a highlight step,
 * Update polls GameObject.Find until the object exists, then copies its pivot, size and position
 * onto the _transfer widget every frame, places the cursor and info box, and forwards press and
 * release to the target's InteractionView. A tap on _transfer advances the queue. The static Setup
 * methods hook SceneProcessor events: the before handler hides the overlay on each scene change,
 * and the after handler picks a step by the current scene path's suffix and unsubscribes both
 * handlers once the closing scene is reached. LateUpdate shows the panel only while a target is
 * active and UI input is enabled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Network.Api;
using Engine.Common;
using Engine.Sound;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI;
using Engine.Platforms.Unity.NGUI.Dialog;
using Game.Model.Proxy;
using Game.Network;
using Game.Scene.Home;
using Game.Studio;
using Game.Utility;
using SceneTree;
using UnityEngine;

namespace Game.Scene.Tutorial
{
	public class TapTutorialView : SingletonBehaviour<TapTutorialView>
	{
		[SerializeField]
		UIWidget _info;
		[SerializeField]
		UILabel _title;
		[SerializeField]
		UILabel _text;
		[SerializeField]
		GameObject _cursor;
		[SerializeField]
		GameObject _next;
		[SerializeField]
		UIWidget _maskLeft;
		[SerializeField]
		UIWidget _maskRight;
		[SerializeField]
		UIWidget _maskTop;
		[SerializeField]
		UIWidget _maskBottom;
		[SerializeField]
		InteractionView _transfer;
		/// <summary>
		/// InteractionView of the current target; null while no target has been found or after
		/// Hide, which makes Update and the press handlers do nothing.
		/// </summary>
		InteractionView _targetInteraction;
		[SerializeField]
		UIPanel _panel;
		[SerializeField]
		UIPanel _lock;
		/// <summary>
		/// Added to the cursor position, which Update first computes at the top-left corner of the
		/// transfer widget.
		/// </summary>
		Vector3 _focusOfs;
		/// <summary>
		/// Read every frame by LateUpdate; set true once a target is found, false while a dialog
		/// step shows or after Hide.
		/// </summary>
		bool _panelEnable;
		Action _transferTapped;
		/// <summary>
		/// Step whose object has not been found yet; Update retries the search each frame until it
		/// succeeds, then clears this.
		/// </summary>
		FocusDescription _findTarget;
		/// <summary>
		/// Only the object name and offset are taken from these entries; SetupBattleTutorial
		/// supplies title, text and upper. A key missing from this map throws KeyNotFoundException.
		/// </summary>
		static Dictionary<string, FocusDescription> battleFocusMap = new Dictionary<string, FocusDescription>
		{
			{ "DoAction" , new FocusDescription(null, null, true, "ButtonAction", new Vector3(210.0f, -30.0f, 0f))},
			{ "EndAction" , new FocusDescription(null, null, true, "btn_member_next", new Vector3(70.0f, -30.0f, 0f))},
			{ "ActiveSkill1" , new FocusDescription(null, null, true, "ActiveSkillButton1", new Vector3(70.0f, -30.0f, 0f))},
			{ "ActiveSkill2" , new FocusDescription(null, null, true, "ActiveSkillButton2", new Vector3(70.0f, -30.0f, 0f))},
			{ "Invisible" , new FocusDescription(null, null, true, "InvisibleButton", new Vector3(70.0f, -60.0f, 0f))}
		};
		/// <summary>
		/// Rebuilt on every after-process call, so names built from master and user data use their
		/// values at that moment.
		/// </summary>
		static Dictionary<string, FocusDescription> tutorialText;
		/// <summary>
		/// The first element is the active step; NextFocus removes steps from the front.
		/// </summary>
		List<FocusDescription> _focusSequenceStack = new List<FocusDescription>();

		public bool isFinished
		{
			get { return _focusSequenceStack.Count <= 0; }
		}

		protected override void OnAwake()
		{
			_transfer.pressedAction += OnPressTransfer;
			_transfer.releasedAction += OnReleaseTransfer;
			_transfer.tappedAction += OnTapTransfer;
		}

		/// <summary>
		/// The list must be non-empty, since element 0 is read at once. It is stored by reference,
		/// so advancing removes items from the caller's list.
		/// </summary>
		void SetFocus(List<FocusDescription> desc)
		{
			_focusSequenceStack = desc;
			_SetFocus(_focusSequenceStack[0]);
		}
		
		void SetFocus(FocusDescription desc)
		{
			_focusSequenceStack = new List<FocusDescription>{desc};
			_SetFocus(_focusSequenceStack[0]);
		}
		
		void NextFocus()
		{
			// When the last step is removed nothing else changes here, so the panel keeps its
			// current state until the next Hide or SetFocus.
			_focusSequenceStack.RemoveAt(0);
			if (_focusSequenceStack.Count == 0)
			{
				return;
			}
			_SetFocus(_focusSequenceStack[0]);
		}

		void _SetFocus(FocusDescription desc)
		{
			// Steps without an object name become a dialog whose close pops it and advances, e.g.
			// organize5 appears as a dialog between tapping the slot and the home button.
			if (string.IsNullOrEmpty(desc.gameObjectName))
			{
				_panelEnable = false;
				DialogStack.instance.PushGenericNotify(desc.title, desc.body, delegate(DialogResult obj)
				{
					DialogStack.instance.Pop();
					NextFocus();
				});
			}
			else
			{
				// _lock stays active until _OnFindTarget finds the object.
				_lock.gameObject.SetActive(true);
				_findTarget = desc;
			}
		}

		void _OnFindTarget(FocusDescription desc)
		{
			// GameObject.Find returns only active objects, so a target that is not yet created or
			// is inactive is retried on the next frame.
			var obj = GameObject.Find(desc.gameObjectName);
			if (null == obj)
			{
				return;
			}
			_lock.gameObject.SetActive(false);
			// Cleared before calling Update below, so that call does not search again.
			_findTarget = null;

			_targetInteraction = obj.GetComponent(typeof(InteractionView)) as InteractionView;
			_focusOfs = desc.offset;
			// Runs at once so _transfer already has the target's size and pivot, which the info
			// placement below reads.
			Update();

			// Aligns the info box to the target's y, then moves it past the target's edge plus
			// 100. Example: pivotOffset.y 0.5 and height 80 give 40 + 100 up when upper, or 40 +
			// info height + 100 down otherwise.
			if (desc.upper)
			{
				_info.transform.position = new Vector3(_info.transform.position.x, _targetInteraction.transform.position.y, 0f);
				_info.transform.localPosition += Vector3.up * ((1f - _transfer.widget.pivotOffset.y) * _transfer.height);
				_info.transform.localPosition += Vector3.up * 100f;
			}
			else
			{
				_info.transform.position = new Vector3(_info.transform.position.x, _targetInteraction.transform.position.y, 0f);
				_info.transform.localPosition += Vector3.down * (_transfer.widget.pivotOffset.y * _transfer.height);
				_info.transform.localPosition += Vector3.down * _info.height;
				_info.transform.localPosition += Vector3.down * 100f;
			}
			// The info box shows only when title or body has text; gacha3 has both empty, so only
			// the cursor and masks appear.
			if (!string.IsNullOrEmpty(desc.title) || !string.IsNullOrEmpty(desc.body))
			{
				_info.SetActive(true);
				_title.text = desc.title;
				_text.text = desc.body;
			}
			else
			{
				_info.SetActive(false);
			}

			_panelEnable = true;
		}

		void Update()
		{
			if (_findTarget != null)
			{
				// Reset so that a failed search leaves no earlier step's target in use.
				_targetInteraction = null;
				_OnFindTarget(_findTarget);
			}
			if (null == _targetInteraction)
			{
				return;
			}

			// Copied every frame so the overlay follows a target that moves or resizes.
			_transfer.widget.pivot = _targetInteraction.widget.pivot;
			_transfer.width = _targetInteraction.width;
			_transfer.height = _targetInteraction.height;
			_transfer.transform.position = _targetInteraction.transform.position;
			_transfer.widget.ResizeCollider();
			// Top-left corner relative to the pivot. Example: pivot offset (0.5, 0.5) and size
			// 200x80 give (-100, 40); adding offset (70, -30) gives (-30, 10).
			_cursor.transform.localPosition = new Vector3(-_transfer.widget.pivotOffset.x * _transfer.width, (1f - _transfer.widget.pivotOffset.y) * _transfer.height, 0f);
			_cursor.transform.localPosition += _focusOfs;

			// Run after _transfer has moved so the masks' anchors and the top and bottom colliders
			// use this frame's values.
			_maskLeft.UpdateAnchors();
			_maskRight.UpdateAnchors();
			_maskTop.UpdateAnchors();
			_maskBottom.UpdateAnchors();
			_maskBottom.ResizeCollider();
			_maskTop.ResizeCollider();
		}

		void LateUpdate()
		{
			_panel.SetActive(_panelEnable && UICameraSet.isEnable);
		}

		/// <summary>
		/// The queue and any pending _findTarget are kept, so a pending search can still find its
		/// object and turn the panel back on.
		/// </summary>
		public void Hide()
		{
			_targetInteraction = null;
			_panelEnable = false;
		}
		
		void OnPressTransfer(InteractionView obj)
		{
			if (null == _targetInteraction)
			{
				return;
			}
			_targetInteraction.Press(true);
		}

		void OnReleaseTransfer(InteractionView obj)
		{
			if (null == _targetInteraction)
			{
				return;
			}
			_targetInteraction.Press(false);
		}

		/// <summary>
		/// Advances whether or not a target is set.
		/// </summary>
		void OnTapTransfer(InteractionView obj)
		{
			NextFocus();
		}

		/// <summary>
		/// Subscribed by each Setup method so the overlay is cleared before every scene change; the
		/// after handler then shows the next scene's step.
		/// </summary>
		static void Instance_OnBeforerProcess()
		{
			TapTutorialView.instance.Hide();
		}

		/// <summary>
		/// Handlers stay subscribed across scene changes until the closing scene unsubscribes them;
		/// a second call adds them again.
		/// </summary>
		public static void SetupHomeTutorial()
		{
			SceneProcessor.instance.onBeforeProcess += Instance_OnBeforerProcess;
			SceneProcessor.instance.onAfterProcess += HomeTutorialProcess;
		}

		static void HomeTutorialProcess()
		{
			tutorialText = new Dictionary<string, FocusDescription>()
			{
				{ "home1" , new FocusDescription("ホーム画面について", "ここが｢アークザラッド R｣のホーム画面です。ここから様々なコンテンツに行くことが可能です。\n今回は｢クエスト｣アイコンをタップしクエストを進めてみましょう。", true, "bt_menu_battle", new Vector3(62.0f, 0.0f, 0f))},
				{ "home2" , new FocusDescription("ワールドマップについて", "｢アークザラッド R｣は飛空艇で世界を廻ります。まずは｢ミルマーナ｣をタップしましょう。", true, string.Format("FlagIcon_{0}", Master.Quests.GetById(TutorialScene.quest4Id).AreaSpot.Area.id), new Vector3(68.0f, 0.0f, 0f))},
				{ "home3" , new FocusDescription("エリアマップについて", "次のクエストが発生している｢空港｣をタップしてください。", true, string.Format("AreaSpotIcon_{0}", Master.Quests.GetById(TutorialScene.quest4Id).AreaSpot.id), new Vector3(64.0f, 0.0f, 0f))},
				{ "home4" , new FocusDescription("クエストに出撃する", "クエストをタップしてください。", true, string.Format("QuestListView_QuestListCell_{0}", TutorialScene.quest4Id), new Vector3(56.0f, -32.0f, 0f))},
				{ "home5" , new FocusDescription("クエストに出撃する", "「出撃」をタップしてください。", true, "BattleButton", new Vector3(208.0f, -20.0f, 0f))}
			};

			// Scenes matching none of these suffixes leave the overlay hidden.
			if (SceneProcessor.instance.currentScenePath.EndsWith("Home/"))
			{
				TapTutorialView.instance.SetFocus(tutorialText["home1"]);
			}
			else if (SceneProcessor.instance.currentScenePath.EndsWith("WorldMap/"))
			{
				TapTutorialView.instance.SetFocus(tutorialText["home2"]);
			}
			else if (SceneProcessor.instance.currentScenePath.EndsWith("AreaMap/"))
			{
				TapTutorialView.instance.SetFocus(tutorialText["home3"]);
			}
			else if (SceneProcessor.instance.currentScenePath.EndsWith("QuestSelect/"))
			{
				TapTutorialView.instance.SetFocus(tutorialText["home4"]);
			}
			else if (SceneProcessor.instance.currentScenePath.EndsWith("HelperSelect/"))
			{
				TapTutorialView.instance.SetFocus(tutorialText["home5"]);
			}
			else if (SceneProcessor.instance.currentScenePath.EndsWith("StageLoad/"))
			{
				// StageLoad ends this tutorial.
				SceneProcessor.instance.onBeforeProcess -= Instance_OnBeforerProcess;
				SceneProcessor.instance.onAfterProcess -= HomeTutorialProcess;
			}
		}

		public static void SetupNaviTutorial()
		{
			SceneProcessor.instance.onBeforeProcess += Instance_OnBeforerProcess;
			SceneProcessor.instance.onAfterProcess += NaviTutorialProcess;
		}

		static void NaviTutorialProcess()
		{
			tutorialText = new Dictionary<string, FocusDescription>()
			{
				{ "navigator1" , new FocusDescription("チュートリアルナビについて", "ホーム画面左上に｢チュートリアルナビゲーター｣という進行を補助してくれる機能があります。タップしてみましょう。", false, "bt_t_navi", new Vector3(70.0f, -30.0f, 0f))},
				{ "navigator2" , new FocusDescription("チュートリアルナビについて", "ナビゲート内容をクリアすると報酬がもらえます。タップしてクエストに進みましょう。", false, string.Format("tutorial_navigator_{0}", TutorialScene.navigatorId), new Vector3(70.0f, -30.0f, 0f))}
			};

			if (SceneProcessor.instance.currentScenePath.EndsWith("Home/"))
			{
				TapTutorialView.instance.SetFocus(tutorialText["navigator1"]);
			}
			else if (SceneProcessor.instance.currentScenePath.EndsWith("TutorialNavigator/"))
			{
				TapTutorialView.instance.SetFocus(tutorialText["navigator2"]);
			}
			else if (SceneProcessor.instance.currentScenePath.EndsWith("WorldMap/"))
			{
				// Reaching WorldMap ends this tutorial.
				SceneProcessor.instance.onBeforeProcess -= Instance_OnBeforerProcess;
				SceneProcessor.instance.onAfterProcess -= NaviTutorialProcess;
			}
		}

		public static void SetupGachaTutorial()
		{
			SceneProcessor.instance.onBeforeProcess += Instance_OnBeforerProcess;
			SceneProcessor.instance.onAfterProcess += GachaTutorialProcess;
		}

		static void GachaTutorialProcess()
		{
			tutorialText = new Dictionary<string, FocusDescription>()
			{
				{ "gacha1" , new FocusDescription("ガチャについて", "戦いに備えて仲間を集めましょう。｢ガチャ｣アイコンをタップしてください。", true, "bt_menu_gacha", new Vector3(70.0f, -30.0f, 0f))},
				{ "gacha2" , new FocusDescription("ガチャについて", "今回は特別に精霊石0個でガチャができます。1回ボタンをタップしてください。", true, string.Format("gacha_cource_{0}", TutorialScene.gachaCourseId), new Vector3(70.0f, -30.0f, 0f))},
				{ "gacha3" , new FocusDescription(string.Empty, string.Empty, true, "btn_02", new Vector3(130.0f, -30.0f, 0f))}
            };

			if (SceneProcessor.instance.currentScenePath.EndsWith("Home/"))
			{
				TapTutorialView.instance.SetFocus(tutorialText["gacha1"]);
			}
			else if (SceneProcessor.instance.currentScenePath.EndsWith("Gacha/"))
			{
				// Two steps in order: tap the course, then gacha3 with no text, only the cursor.
				TapTutorialView.instance.SetFocus(new List<FocusDescription>
				{
					tutorialText["gacha2"],
					tutorialText["gacha3"]
				});
			}
			else if (SceneProcessor.instance.currentScenePath.EndsWith("Gacha/GachaResult/"))
			{
				SceneProcessor.instance.onBeforeProcess -= Instance_OnBeforerProcess;
				SceneProcessor.instance.onAfterProcess -= GachaTutorialProcess;
			}
		}

		public static void SetupOrganizeTutorial()
		{
			SceneProcessor.instance.onBeforeProcess += Instance_OnBeforerProcess;
			SceneProcessor.instance.onAfterProcess += OrganizeTutorialProcess;
		}

		static void OrganizeTutorialProcess()
		{
			// organize3 reads userUnits[2] on every call while subscribed, so the user must hold
			// at least three units or indexing throws.
			tutorialText = new Dictionary<string, FocusDescription>()
			{
				{ "organize1" , new FocusDescription("編成について", "キャラクターを獲得したので、編成しましょう。｢キャラ｣アイコンをタップしてください。", true, "bt_menu_chara", new Vector3(70.0f, -30.0f, 0f))},
				{ "organize2" , new FocusDescription("編成について", "｢編成｣ボタンをタップしてください。", false, "ButtonOrganization", new Vector3(132.0f, -30.0f, 0f))},
				{ "organize3" , new FocusDescription("編成について", "新たに獲得したキャラクターのアイコンをタップしてください。", false, string.Format("party_organize_cell_{0}", UserDataProxy.instance.userUnits[2].user_unit_id), new Vector3(70.0f, -30.0f, 0f))},
				{ "organize4" , new FocusDescription("編成について", "編成したい枠をタップしてください。", false, string.Format("party_character_view_{0}", 2), new Vector3(70.0f, -30.0f, 0f))},
				{ "organize5" , new FocusDescription("編成について", "編成が完了しました。新しいキャラクターを獲得した時や、苦戦したときは編成を変えてみましょう。")},
				{ "organize6" , new FocusDescription("編成について", "ホーム画面に戻りましょう。", true, "bt_menu_home", new Vector3(70.0f, -30.0f, 0f))},
			};

			// Starts only when the current deck has fewer than three available members.
			if (SceneProcessor.instance.currentScenePath.EndsWith("Gacha/") && UserDataProxy.instance.currentDeck.GetAvailableMemberList().Count < 3)
			{
				TapTutorialView.instance.SetFocus(tutorialText["organize1"]);
			}
			else if (SceneProcessor.instance.currentScenePath.EndsWith("CharacterMenu/"))
			{
				TapTutorialView.instance.SetFocus(tutorialText["organize2"]);
			}
			else if (SceneProcessor.instance.currentScenePath.EndsWith("CharacterMenu/PartyOrganize/"))
			{
				TapTutorialView.instance.SetFocus(new List<FocusDescription>
				{
					tutorialText["organize3"],
					tutorialText["organize4"],
					tutorialText["organize5"],
					tutorialText["organize6"]
				});
			}
			else if (SceneProcessor.instance.currentScenePath.EndsWith("Home/"))
			{
				// The unlock request is started with an empty callback and is not awaited before
				// the dialog opens.
				instance.StartCoroutine(RequestProcessor.instance.Request(new GameUnlockRequest((Master.GameStatusType.MenuPartyTutorial)), delegate { }, false));

				// Closing the end dialog either announces the download and restarts from initial
				// load when Constants.isDummyAssets is set, or goes to LoginBonus when the user
				// has one.
				DialogStack.instance.PushPrefab(Resources.Load<CommonNotifyDialogView>("Scene/Tutorial/TutorialEndDialog"), delegate
				{
					DialogStack.instance.Pop();
					if (Constants.isDummyAssets)
					{
						DialogStack.instance.PushGenericNotify(string.Empty, string.Format("ゲームデータの\nダウンロードを開始します。"), delegate (DialogResult res) {
							DialogStack.instance.Pop();
							instance.StartCoroutine (instance.BackToInitialLoad ());
						});
					}
					else
					{
						if (UserDataProxy.instance.hasLoginBonus)
						{
							SceneProcessor.instance.Goto("LoginBonus");
						}
					}
				});
				AdjustWrapper.instance.OnEndTutorial();
				// Unsubscribed at once; the dialog callbacks above do not depend on these
				// handlers.
				SceneProcessor.instance.onBeforeProcess -= Instance_OnBeforerProcess;
				SceneProcessor.instance.onAfterProcess -= OrganizeTutorialProcess;

				// Marker file under the temporary cache path, created only when absent; the
				// returned stream is disposed at once, leaving an empty file.
				var tutorialClear = System.IO.Path.Combine(UnityEngine.Application.temporaryCachePath, "tutorial_clear");
				if (!System.IO.File.Exists(tutorialClear))
				{

					System.IO.File.Create(tutorialClear).Dispose();

				}
			}
		}

		/// <summary>
		/// Not tied to scene events; shows one step immediately.
		/// </summary>
		public static void SetupBattleTutorial(string key, string title, string text, bool upper)
		{
			var focus = new FocusDescription(title, text, upper, battleFocusMap[key].gameObjectName, battleFocusMap[key].offset);
			TapTutorialView.instance.SetFocus(focus);
		}

		/// <summary>
		/// Turns UI off, releases content, assets and home state, then re-enables UI and goes to
		/// /InitialLoad.
		/// </summary>
		IEnumerator BackToInitialLoad()
		{
			UICameraSet.EnableUI(false);
			BgView.instance.Show("bgBlack");
			HomeBackground.instance.ReleaseActor();
			HomeBackground.instance.TransitInstant(HomeBackground.TransitType.TitleLoop);
			ContentsManager.instance.EndProtect(-1);
			ContentsManager.instance.ReleaseAll();
			ContentsManager.instance.Dispose();
			Engine.Platforms.Unity.Asset.AssetPool.instance.UnloadAll();
			HomeService.Reset();

			HeaderView.instance.SetActive(false);
			FooterView.instance.SetActive(false);

			// Waits for sound initialization before starting the title BGM.
			yield return Singleton<SoundPlayer>.instance.Initialize();
			Singleton<SoundPlayer>.instance.PlayBgm(SoundPlayer.BgmType.bgm_title, 1.0f, 0.0f);

			UICameraSet.EnableUI(true);
			SceneProcessor.instance.Goto("/InitialLoad");
		}

		/// <summary>
		/// A null or empty gameObjectName makes a dialog step; the two-argument constructor leaves
		/// upper false, the name null and offset zero.
		/// </summary>
		public class FocusDescription
		{
			public string title;
			public string body;
			public bool upper;
			public string gameObjectName;
			public Vector3 offset;

			public FocusDescription(string title, string body)
			{
				this.title = title;
				this.body = body;
			}

			public FocusDescription(string title, string body, bool upper, string gameObjectName)
			{
				this.title = title;
				this.body = body;
				this.gameObjectName = gameObjectName;
				this.upper = upper;
				this.offset = Vector3.zero;
			}

			public FocusDescription(string title, string body, bool upper, string gameObjectName, Vector3 offset)
			{
				this.title = title;
				this.body = body;
				this.gameObjectName = gameObjectName;
				this.offset = offset;
				this.upper = upper;
			}
		}
	}
}
