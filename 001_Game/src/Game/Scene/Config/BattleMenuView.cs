/*
 * Fills the battle menu panel from battle setup data and the quest history: reward counters, win
 * and defeat condition text, and trial cells. Dungeon quests show five treasure counters and hide
 * the drop counters; other quests show normal and rare drop counts instead.
 */
using UnityEngine;
using Engine.Platforms.Unity;
using Game.Model.Proxy;
using Game.Scene.Quest;

namespace Game.Scene.Config
{
	public class BattleMenuView : MonoBehaviour
	{
		[SerializeField]
		private UILabel _win;
		[SerializeField]
		private UILabel _lose;
		[SerializeField]
		private GameObject _dropRoot;
		[SerializeField]
		private UILabel _dropCount;
		[SerializeField]
		private UILabel _rareDropCount;
		[SerializeField]
		private GameObject _treasureRoot;
		[SerializeField]
		private UILabel _treasure1DropCount;
		[SerializeField]
		private UILabel _treasure2DropCount;
		[SerializeField]
		private UILabel _treasure3DropCount;
		[SerializeField]
		private UILabel _treasure4DropCount;
		[SerializeField]
		private UILabel _treasure5DropCount;
		[SerializeField]
		private Transform _trial;
		[SerializeField]
		private QuestTrialCell _trial1;
		[SerializeField]
		private QuestTrialCell _trial2;
		[SerializeField]
		private QuestTrialCell _trial3;

		private UserQuestProxy _userQuest;

		/// <summary>
		/// Both condition labels are cleared before they are written, so calling this again
		/// replaces their text rather than appending to it.
		/// </summary>
		public void Initialize(Game.Battle.BattleInitializeData battle_data, Game.Quest.QuestHistoryDescriptor quest_descriptor)
		{
			if (quest_descriptor.isDungeon)
			{
				int treasure1, treasure2, treasure3, treasure4, treasure5;
				_treasureRoot.SetActive(true);
				_dropRoot.SetActive(false);
				quest_descriptor.GetTreasureCount(out treasure1, out treasure2, out treasure3, out treasure4, out treasure5);
				_treasure1DropCount.text = "x" + treasure1;
				_treasure2DropCount.text = "x" + treasure2;
				_treasure3DropCount.text = "x" + treasure3;
				_treasure4DropCount.text = "x" + treasure4;
				_treasure5DropCount.text = "x" + treasure5;
			}
			else
			{
				var dropCount = 0;
				var rareDropCount = 0;
				quest_descriptor.GetDropItemCount(out dropCount, out rareDropCount);
				_treasureRoot.SetActive(false);
				_dropRoot.SetActive(true);
				_dropCount.text = "x" + dropCount;
				_rareDropCount.text = "x" + rareDropCount;
			}

			// Each non-empty flavor line becomes a bullet, and empty ones are skipped. For
			// example, flavor1 "X" and flavor3 "Z" produce "・X\n・Z".
			_win.text = string.Empty;
			if (!string.IsNullOrEmpty(battle_data.cond.clearCondFlavor1))
			{
				_win.text += "・" + battle_data.cond.clearCondFlavor1;
			}
			if (!string.IsNullOrEmpty(battle_data.cond.clearCondFlavor2))
			{
				_win.text += "\n・" + battle_data.cond.clearCondFlavor2;
			}
			if (!string.IsNullOrEmpty(battle_data.cond.clearCondFlavor3))
			{
				_win.text += "\n・" + battle_data.cond.clearCondFlavor3;
			}

			// Defeat conditions follow the same pattern as the win conditions.
			_lose.text = string.Empty;
			if (!string.IsNullOrEmpty(battle_data.cond.defeatCondFlavor1))
			{
				_lose.text += "・" + battle_data.cond.defeatCondFlavor1;
			}
			if (!string.IsNullOrEmpty(battle_data.cond.defeatCondFlavor2))
			{
				_lose.text += "\n・" + battle_data.cond.defeatCondFlavor2;
			}
			if (!string.IsNullOrEmpty(battle_data.cond.defeatCondFlavor3))
			{
				_lose.text += "\n・" + battle_data.cond.defeatCondFlavor3;
			}

			// With no battle info, or a quest without trials, the trial block is hidden and the
			// panel sprite is set to height 532. Otherwise the first three trial entries fill the
			// three cells, so a quest with trials needs at least three entries.
			UserQuestProxy userQuest = null;
			if (battle_data.battle != null)
			{
				userQuest = UserQuestsProxy.GetUserQuest(battle_data.battle.quest_id);
			}
			if (userQuest == null || !userQuest.hasTrial)
			{
				_trial.SetActive(false);
				transform.GetComponent<UISprite>().height = 532;
			}
			else
			{
				_trial.SetActive(true);
				_trial1.UpdateData(userQuest.userQuestTrials[0]);
				_trial2.UpdateData(userQuest.userQuestTrials[1]);
				_trial3.UpdateData(userQuest.userQuestTrials[2]);
			}
		}
	}
}
