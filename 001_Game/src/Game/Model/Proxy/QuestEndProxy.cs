/*
 * Turns a quest-end server response into result data for display. This covers the clear reward,
 * drop rewards with gold summed apart, trial rewards, player and per-character experience,
 * equipment mastery changes and the helper's profile. The QuestEndProxy constructor does all the
 * parsing once, using the deck named by the response's deck_id. Experience results are matched to
 * the deck's characterList by index, while mastery results are matched to GetAvailableMemberList
 * by index. CharacterStatusData and EquipmentMasteryResultProxy each pair a before and an after
 * snapshot, from which level gain, bar fill or a changed slot are derived.
 */
using Engine.Common;
using Game.Utility;
using Master;
using Master.Entity;
using Network.Api;
using System.Collections.Generic;
using System.Linq;

namespace Game.Model.Proxy
{
    public class CharacterStatusData
    {
        public UserCharacterProxy before;
        public UserCharacterProxy after;

        /// <summary>
        /// Starts with after as a new UserCharacterProxy built from data. GetCharacterStatusList
        /// then replaces both before and after with snapshots built from the server result.
        /// </summary>
        public CharacterStatusData(UserCharacterProxy data)
        {
            before = data;
            after = new UserCharacterProxy(data);
        }
        public int levelUp
        {
            get
            {
                // Levels gained: before 12 and after 14 gives 2, and no level-up gives 0.
                return after.level - before.level;
            }
        }

        /// <summary>
        /// Fraction of the current level's bar that is filled: exp 150 with currentLevelRequireExp
        /// 600 gives 0.25. This is float division, so a zero requirement yields infinity or NaN
        /// rather than an exception.
        /// </summary>
        private float expRatio(UserCharacterProxy proxy)
        {
            var exp = proxy.exp;
            var maxExp = proxy.currentLevelRequireExp;

            return (float)exp / (float)maxExp;
        }

        public float beforeExpRatio
        {
            get
            {
                return expRatio(before);
            }
        }
        public float afterExpRatio
        {
            get
            {
                return expRatio(after);
            }
        }
    }

    /// <summary>
    /// An inventory entry from a drop, together with the rare flag the server sent at the same
    /// index.
    /// </summary>
    public class DropRewardProxy : InventoryProxy
    {
        public bool isRare;
        public DropRewardProxy(RewardItem reward, bool rare)
            : base(reward)
        {
            this.isRare = rare;
        }
    }

    public class QuestEndProxy
    {
        public bool[] trials;
        public InventoryProxy clearReward;
        public InventoryProxy trialReward;
        public List<DropRewardProxy> dropRewardList = new List<DropRewardProxy>();
        public List<InventoryProxy> trialRewardList = new List<InventoryProxy>();
        public List<CharacterStatusData> characterStatusList = new List<CharacterStatusData>(); // 経験値結果
        public int gold;
        public int questId;
        public UserQuestProxy userQuest;
        public ExpResult playerExpResult;
        public UserProfile helperProfile;
        public List<EquipmentMasteryResultProxy> equipmentMasteryResultProxyList = new List<EquipmentMasteryResultProxy>();  //スキル熟練度

        public QuestEndProxy(QuestEndResponse response)
        {
            questId = response.quest_id;

            // Taken from the cached user quests by id. IsFriendRequestAvailable later reads
            // canHelperSelect from it.
            userQuest = UserQuestsProxy.GetUserQuest(response.quest_id);

            trials = response.trials;

            // クリア報酬
            if (response.clear_rewards != null)
                clearReward = new InventoryProxy(response.clear_rewards.FirstOrDefault());

            // ドロップ報酬
            gold = 0;
            var rareFlags = response.drop_rare_flags;
            for (var i = 0; i < response.drop_rewards.Length; i++)
            {
                var reward = response.drop_rewards[i];
                // Skips null entries and placeholders whose id and num are both 0.
                if (reward == null || (reward.id == 0 && reward.num == 0))
                    continue;

                var rareFlag = false;
                // Rare flags line up with drop_rewards by index. A missing or shorter flag array
                // leaves the remaining drops non-rare.
                if (!rareFlags.IsNullOrEmpty() && rareFlags.Length > i)
                    rareFlag = rareFlags[i];

                var info = new DropRewardProxy(reward, rareFlag);
                // Gold drops are summed rather than listed: drops of 100 and 250 gold give gold
                // 350 and add no list entries.
                if (info.type == InventoryProxy.InventoryType.GOLD)
                    gold += info.quantity;
                else
                    dropRewardList.Add(info);
            }

            // 勇者の泉報酬
            foreach (var rewards in response.trial_rewards)
            {
                if (rewards == null)
                    continue;

                // Each trial reward group adds only its first item.
                trialRewardList.Add(new InventoryProxy(rewards.FirstOrDefault()));
            }
            // With exactly four entries, the fourth becomes trialReward and the list keeps the
            // first three. Any other count leaves trialReward null and keeps every entry in the
            // list.
            if(trialRewardList.Count == 4)
            {
                trialReward = trialRewardList[3];
                trialRewardList.Remove(trialReward);
            }

            // プレイヤー経験値
            playerExpResult = response.player_exp_result;
            if (playerExpResult == null)
                playerExpResult = new ExpResult(); // UIで特別処理をせずに使えるように、とりあえず空を入れます

            var userDeck = UserDataProxy.instance.GetUserDeckProxy(response.deck_id);
            // キャラクターの経験値
            var unitExpResults = response.unit_exp_results;
            // Fills in an array of partyMemberMax null entries. GetCharacterStatusList skips the
            // nulls, so the status list comes out empty rather than null.
            if (unitExpResults.IsNullOrEmpty())
                unitExpResults = new ExpResult[Constants.partyMemberMax]; // 同上
            characterStatusList = GetCharacterStatusList(userDeck, unitExpResults);
            equipmentMasteryResultProxyList = GetEquipmentMasteryResultProxyList(userDeck, response.equipment_mastery_results);

            // 救助依頼用のプロフィール
            helperProfile = response.helper_profile;
            
        }

        private List<CharacterStatusData> GetCharacterStatusList(UserDeckProxy userDeck, ExpResult[] unitExpResults)
        {
            var tmpList = new List<CharacterStatusData>();

            if (unitExpResults.IsNullOrEmpty())
                return tmpList;

            var characterList = userDeck.characterList;
            // Result index i is the deck slot. The loop stops once i passes the character count,
            // and null results or empty slots are skipped without shifting the later indexes.
            for (var i = 0; i < unitExpResults.Length; ++i)
            {
                var expResult = unitExpResults[i];
                if (expResult == null)
                    continue;
                if (i >= characterList.Count)
                    break;
                var character = characterList[i];
                if (character == null)
                    continue;

                var data = new CharacterStatusData(character);
                // Rebuilds both snapshots from the server's level and exp, so levelUp and the
                // ratios reflect the result rather than the cached character.
                data.before = new UserCharacterProxy(character, expResult.before_lv, expResult.before_exp);
                data.after = new UserCharacterProxy(character, expResult.after_lv, expResult.after_exp);

                tmpList.Add(data);
            }

            return tmpList;
        }

        private List<EquipmentMasteryResultProxy> GetEquipmentMasteryResultProxyList(UserDeckProxy userDeck, EquipmentMasteryResult[] equipmentMasteryResults)
        {
            var tmpList = new List<EquipmentMasteryResultProxy>();

            if (equipmentMasteryResults.IsNullOrEmpty())
                return tmpList;

            // Result index i pairs with the i-th entry of GetAvailableMemberList, not of
            // characterList as the experience results do.
            var characterList = userDeck.GetAvailableMemberList();
            for (var i = 0; i < equipmentMasteryResults.Length; ++i)
            {
                var equipmentMasteryResult = equipmentMasteryResults[i];
                if (equipmentMasteryResult == null)
                    continue;
                if (i >= characterList.Count)
                    break;
                var character = characterList[i];
                if (character == null)
                    continue;

                var data = new EquipmentMasteryResultProxy(character, equipmentMasteryResult);

                tmpList.Add(data);
            }

            return tmpList;
        }

        public bool IsPlayerLevelUp()
        {
            if (playerExpResult == null)
                return false;
            return playerExpResult.after_lv > playerExpResult.before_lv;
        }

        public bool IsFriendRequestAvailable()
        {
            // Requires a helper with a nonzero user id whom the player does not already follow. If
            // that holds, the answer comes from whether the quest allows helper selection.
            if (helperProfile == null || helperProfile.user_id == 0 || helperProfile.is_follow)
                return false;
            return userQuest.canHelperSelect;
        }

        public bool HasDropResult()
        {
            // True when any gold dropped or any non-gold drop was listed.
            return gold != 0 || !dropRewardList.IsNullOrEmpty();
        }

        public bool HasEquipmentMasteryResult()
        {
            // True as soon as one member has a changed slot. An empty list gives false.
            foreach(var result in equipmentMasteryResultProxyList)
            {
                if (!result.IsNoDiff())
                    return true;
            }

            return false;
        }
    }

    public class EquipmentMasteryResultProxy
    {
        public UserCharacterProxy character;
        public EquipmentMastery before;
        public EquipmentMastery after;
        public EquipmentMasteryResultProxy(UserCharacterProxy characterProxy, EquipmentMasteryResult result)
        {
            character = characterProxy;
            before = result.before;
            after = result.after;
        }
        
        public bool SlotEquippable(EquipmentSlotType slot)
        {
            if (character == null)
                return false;
            return character.userUnitEquipment.SlotEquippable(slot);
        }
        public Dictionary<EquipmentSlotType, EquipmentProxy> GetEquipment()
        {
            if (character == null)
                return null;
            return character.equipDict;
        }
        /// <summary>
        /// Maps the six equipment slots to their mastery values. A null snapshot gives an empty
        /// dictionary, so callers reading a slot key must allow for it being absent.
        /// </summary>
        private Dictionary<EquipmentSlotType, int> GetEquipmentMasteryList(EquipmentMastery mastery)
        {
            var dict = new Dictionary<EquipmentSlotType, int>();
            if (mastery == null)
                return dict;
            dict.Add(EquipmentSlotType.Weapon1, mastery.weapon1);
            dict.Add(EquipmentSlotType.Weapon2, mastery.weapon2);
            dict.Add(EquipmentSlotType.Protector1, mastery.protector1);
            dict.Add(EquipmentSlotType.Protector2, mastery.protector2);
            dict.Add(EquipmentSlotType.Accessory1, mastery.accessory1);
            dict.Add(EquipmentSlotType.Accessory2, mastery.accessory2);

            return dict;
        }
        public Dictionary<EquipmentSlotType, int> GetBeforeEquipmentMastery()
        {
            return GetEquipmentMasteryList(before);
        }
        public Dictionary<EquipmentSlotType, int> GetAfterEquipmentMastery()
        {
            return GetEquipmentMasteryList(after);
        }
        /// <summary>
        /// Compares the six slot values in turn and returns false at the first difference.
        /// </summary>
        public bool IsNoDiff()
        {
            if (before.weapon1 != after.weapon1)
                return false;
            if (before.weapon2 != after.weapon2)
                return false;
            if (before.protector1 != after.protector1)
                return false;
            if (before.protector2 != after.protector2)
                return false;
            if (before.accessory1 != after.accessory1)
                return false;
            if (before.accessory2 != after.accessory2)
                return false;

            return true;
        }
    }
}
