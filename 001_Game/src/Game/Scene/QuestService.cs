/*
 * Static helpers that check whether a quest may be entered and that move through the scene tree to
 * the world map, area map, quest select, helper select or guild scenes. Most Goto helpers wrap
 * their target in a new TargetMapData and pass it as the scene argument. CheckCondition runs its
 * checks in order, and the first one that fails shows a dialog and reports false, or the
 * consume-item answer, through the callback when that dialog closes. GotoQuest stores a
 * QuestViewType in Prefs, and GotoLastQuest reads it once, resets it to None and uses it to choose
 * where to go.
 */
using Engine.Common;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI.Dialog;
using Game.Model;
using Game.Model.Proxy;
using Game.Scene;
using Game.Scene.HuntersGuild;
using Game.Scene.PartyOrganize;
using Game.Scene.Quest;
using Master;
using Master.Entity;
using SceneTree;
using System;
using UnityEngine;

using EntityQuest = Master.Entity.Quest;

namespace Game.Scene {
public static class QuestService {

	//
	// クエストへ行けるかどうかの条件をチェック
	//
	public static void CheckCondition(UserQuestProxy userQuestProxy, Action<bool> callback) {

		// 前提クエスト
		if (userQuestProxy.isPremiseQuestCleared == false) {
			// The message names the premise quest by its sub_name and name.
			EntityQuest premiseQuest = userQuestProxy.quest.PremiseQuest;
			QuestMessageDialog dialog = QuestMessageDialog.Create();
			dialog.Init(string.Empty, string.Format("このキャラクタークエストは\n\n{0}\n{1}\n\nクリア後に解放されます", premiseQuest.sub_name, premiseQuest.name));
			// The callback, which may be null, gets false from the dialog's result handler, and
			// then the dialog is popped.
			SingletonBehaviour<DialogStack>.instance.PushInstance(dialog, (dialogResult) => {
				if (callback != null) {
					callback(false);
				}
				SingletonBehaviour<DialogStack>.instance.Pop();
			});
			return;
		}

		// ハンターランク不足
		if (userQuestProxy.isHunterRankShort) {
			// A rank shortfall is checked only after the premise quest has passed.
			QuestMessageDialog dialog = QuestMessageDialog.CreateHunterRankShortDialog();
			dialog.Init();
			SingletonBehaviour<DialogStack>.instance.PushInstance(dialog, (dialogResult) => {
				if (callback != null) {
					callback(false);
				}
				SingletonBehaviour<DialogStack>.instance.Pop();
			});
			return;
		}

		// 非開放
		if (userQuestProxy.isOpen == false) {
			// For a quest that is not open, the consume-item dialog decides: the callback gets
			// that dialog result's isYes.
			QuestConsumeItemDialogView consumeItemDialog = QuestConsumeItemDialogView.Create(userQuestProxy);
			SingletonBehaviour<DialogStack>.instance.PushInstance(consumeItemDialog, (result) => {
				QuestConsumeItemResult consumeResult = result as QuestConsumeItemResult;
				if (callback != null) {
					callback(consumeResult.isYes);
				}
				SingletonBehaviour<DialogStack>.instance.Pop();
			});

			return;
		}

		// When every check passes, the callback gets true right away, with no dialog.
		if (callback != null) {
			callback(true);
		}
	}

	//
	// 指定したエリアマップへ飛ぶ
	//
	static public void GotoAreaMap(UserAreaProxy userAreaProxy) {
		TargetMapData targetMapData = new TargetMapData(userAreaProxy);

		// エリアスポット選択画面へ飛ぶ
		SingletonBehaviour<SceneProcessor>.instance.Goto("/WorldMap/AreaMap", targetMapData);
	}

	//
	// 指定したエリアスポットへ飛ぶ
	//
	static public void GotoAreaSpot(UserAreaSpotProxy userAreaSpotProxy) {
		TargetMapData targetMapData = new TargetMapData(userAreaSpotProxy);

		// クエスト選択画面へ飛ぶ
		SingletonBehaviour<SceneProcessor>.instance.Goto("/WorldMap/AreaMap/QuestSelect", targetMapData);
	}

	//
	// 指定したクエストへ飛ぶ
	//
	static public void GotoQuest(UserQuestProxy userQuestProxy, QuestViewType questViewType = QuestViewType.None) {
		// The view type is saved so a later GotoLastQuest can send the player back to the same
		// kind of screen.
		Prefs.Load();
		Prefs.Set("QuestViewType", (int)questViewType);
		Prefs.Save();

		TargetMapData targetMapData = new TargetMapData(userQuestProxy);
		targetMapData.questViewType = questViewType;
		// This path goes straight to helper selection, under AreaMap and QuestSelect.
		SingletonBehaviour<SceneProcessor>.instance.Goto("/WorldMap/AreaMap/QuestSelect/HelperSelect", targetMapData);
	}

	//
	// ハンターズギルドへ飛ぶ
	//
	static public void GotoHuntersGuild(UserAreaProxy userAreaProxy, HunterRankView hunterRankView) {
		// A null area does nothing.
		if (userAreaProxy == null) {
			return;
		}

		TargetMapData targetMapData = new TargetMapData(userAreaProxy);
		targetMapData.hunterRankView = hunterRankView;

		// ハンターズギルド入口へ飛ぶ
		SingletonBehaviour<SceneProcessor>.instance.Goto("./HuntersGuildEntrance", targetMapData);
	}

	//
	// 次のメインストーリークエストへ飛ぶ
	//
	static public void GotoNextMainQuest() {
		// Tries the next area spot first and then the current one, and throws only when neither
		// gives an area spot.
		TargetMapData targetMapData = new TargetMapData(UserWorldsProxy.nextAreaSpot);
		if (targetMapData.areaSpot == null) {
			targetMapData = new TargetMapData(UserWorldsProxy.currentAreaSpot);
		}
		if (targetMapData.areaSpot == null) {
			throw new Exception("最新のクエストが見つかりません");
		}

		// クエスト選択画面へ飛ぶ
		SingletonBehaviour<SceneProcessor>.instance.Goto("/WorldMap/AreaMap/QuestSelect", targetMapData);
	}

	//
	// 次のエリアへ
	//
	static public void GotoNextArea() {
		// GotoNextArea and GotoNextQuest look up the quest after last_quest_id, while GotoLastArea
		// and GotoLastQuest use that quest itself; each goes to the world map root when no quest
		// is found.
		int questId = Singleton<UserDataProxy>.instance.user.last_quest_id;
		var nextUserQuest = UserQuestsProxy.GetNextUserQuest(questId);
		TargetMapData targetMapData = new TargetMapData(nextUserQuest);
		if (targetMapData.quest == null) {
			SingletonBehaviour<SceneProcessor>.instance.Goto("/WorldMap/");
			return;
		}
		// エリアマップへ飛ぶ
		SingletonBehaviour<SceneProcessor>.instance.Goto("/WorldMap/AreaMap/", targetMapData);
	}

	//
	// 最終エリアへ
	//
	static public void GotoLastArea() {
		int questId = Singleton<UserDataProxy>.instance.user.last_quest_id;
		var nextUserQuest = UserQuestsProxy.GetUserQuest(questId);
		TargetMapData targetMapData = new TargetMapData(nextUserQuest);
		if (targetMapData.quest == null) {
			SingletonBehaviour<SceneProcessor>.instance.Goto("/WorldMap/");
			return;
		}
		// エリアマップへ飛ぶ
		SingletonBehaviour<SceneProcessor>.instance.Goto("/WorldMap/AreaMap/", targetMapData);
	}

	//
	// 最新のクエストへ飛ぶ
	//
	static public void GotoNextQuest() {
		int questId = Singleton<UserDataProxy>.instance.user.last_quest_id;
		var nextUserQuest = UserQuestsProxy.GetNextUserQuest(questId);
		TargetMapData targetMapData = new TargetMapData(nextUserQuest);
		if (targetMapData.quest == null) {
			SingletonBehaviour<SceneProcessor>.instance.Goto("/WorldMap/");
			return;
		}
		// クエスト選択画面へ飛ぶ
		SingletonBehaviour<SceneProcessor>.instance.Goto("/WorldMap/AreaMap/QuestSelect", targetMapData);
	}

	//
	// 最終クエストへ飛ぶ
	//
	static public void GotoLastQuest() {
		int questId = Singleton<UserDataProxy>.instance.user.last_quest_id;
		var nextUserQuest = UserQuestsProxy.GetUserQuest(questId);
		TargetMapData targetMapData = new TargetMapData(nextUserQuest);
		if (targetMapData.quest == null) {
			SingletonBehaviour<SceneProcessor>.instance.Goto("/WorldMap/");
			return;
		}

		Prefs.Load();
		// The stored type defaults to None and is reset right after reading, so it steers only one
		// return.
		targetMapData.questViewType = (QuestViewType)Prefs.Get("QuestViewType", (int)QuestViewType.None);
		Prefs.Set("QuestViewType", (int)QuestViewType.None);
		Prefs.Save();

		// Archive returns to the world map root with the map data, treasure passes only the
		// quest's type, event passes nothing, and every other type opens quest select.
		switch (targetMapData.questViewType) {
		case QuestViewType.Archive:
			SingletonBehaviour<SceneProcessor>.instance.Goto("/WorldMap/", targetMapData);
			break;

		case QuestViewType.HuntersGuildTresure:
			SingletonBehaviour<SceneProcessor>.instance.Goto("/HuntersGuild/HuntersGuildTreasureHunt/HuntersGuildTreasureQuest", targetMapData.quest.type);
			break;

		case QuestViewType.HuntersGuildEvent:
			SingletonBehaviour<SceneProcessor>.instance.Goto("/HuntersGuild/HuntersGuildEvent");
			break;

		default:
			SingletonBehaviour<SceneProcessor>.instance.Goto("/WorldMap/AreaMap/QuestSelect", targetMapData);
			break;
		}
	}
}
}
