/*
 * Records the statistics of one quest, arena or dungeon battle, turns them into the end-of-battle
 * API requests, and saves and restores itself in Prefs as JSON so an interrupted battle can be
 * resumed. A Build overload attaches the battle source and sets which kind of battle this is. For
 * arena and dungeon it also creates three bonus rule descriptions. Init then sets up the alive
 * flags, and the On... handlers add to the counters while the battle runs. The bonus proxies and
 * the Create...Request methods read those counters back from this object. Fields marked
 * NonSerialized, such as the battle references, rule groups and drop tables, are not written by
 * JsonUtility, so after LoadFromJson they stay null until a Build overload runs again.
 */
using UnityEngine;
using System;
using Network.Api;
using Engine.Common;
using Engine.Sound;
using Engine.Platforms.Unity;
using Master.Entity;
using Game.Battle;
using Game.Battle.Battler;
using Game;

namespace Game.Quest
{
    /// <summary>
    /// クエスト一時保存用情報
    /// </summary>
    [System.Serializable]
    public class QuestHistoryDescriptor
    {
        private static string prefs_key_quest_type = "history_quest_type";
        private static string prefs_key_quest_arg = "histroy_quest_arg";
        private static string prefs_key_data_ver = "history_ver";
        /// <summary>
        /// HasValidLocalSaveData rejects any save whose stored version differs from this value, so
        /// raising it makes every older save unusable.
        /// </summary>
        private static int current_ver = 2;
        private static string prefs_key_data = "history_serialized";

        /// <summary>
        /// Only Failed counts as not cleared in the end requests; NotFightYet, Started and Cleared
        /// all produce clear = true.
        /// </summary>
        public enum QuestBattleStatus {
            NotFightYet,
            Started,
            Cleared,
            Failed
        }
        /// <summary>
        /// These values are stored as ints under the quest type key and compared on load, so
        /// renumbering them breaks saves already on the device; 0 means no save, as
        /// DeleteLocalSaveData writes it.
        /// </summary>
        public enum QuestType
        {
            Quest = 1,
            Arena = 2,
            Dungeon = 3,
        };

        /// <summary>
        /// ボーナス判定用のだるいデータを纏めたもの
        /// </summary>
        [System.Serializable]
        public class BonusRuleDescription
        {
            [System.NonSerialized]
            BonusGroupProxy _group;

            /// <summary>
            /// Holds the counter for the two rule kinds that the owner's fields do not track: the
            /// number of state successes for UNIT_STATE_NUM, or the largest simultaneous kill for
            /// MAX_SYNC_KILL_NUM.
            /// </summary>
            [SerializeField]
            int _val;

            /// <summary>
            /// ボーナスグループの情報を設定する
            /// </summary>
            /// <param name="g">ボーナスグループ</param>
            public BonusRuleDescription(ArenaBonusRuleGroup g)
            {
                _group = new BonusGroupProxy(g);
                _val = 0;
            }
            /// <summary>
            /// ボーナスグループの情報を設定する
            /// </summary>
            /// <param name="g">ボーナスグループ</param>
            public BonusRuleDescription(DungeonBonusRuleGroup g)
            {
                _group = new BonusGroupProxy(g);
                _val = 0;
            }

            /// <summary>
            /// 状態異常を解除した
            /// </summary>
            public void OnSucceedContinuousState(int stateId)
            {
                // The proxy decides on the rule type alone, so under a UNIT_STATE_NUM rule every
                // call adds one whatever stateId is.
                if (_group.CheckSucceedContinuousState(stateId)) {
                    ++_val;
                    Debug.Log("add continuous state count => " + _val);
                }
            }
            /// <summary>
            /// 複数敵を倒した
            /// </summary>
            public void OnKillEnemiesAtOnce(int count)
            {
                if (_group.CheckKillEnemiesAtOnce(count)) {
                    // Keeps the largest count seen rather than a sum: kills of 2, then 4, then 3
                    // leave _val at 4.
                    if (_val < count)
                        _val = count;
                    Debug.Log("multi kill => " + _val);
                }
            }

            /// <summary>
            /// Web送信用のボーナス達成状況を取得する
            /// </summary>
            public int GetBonusRuleParam(QuestHistoryDescriptor owner)
            {
                // _val only affects the result for MAX_SYNC_KILL_NUM and UNIT_STATE_NUM; the other
                // rule types read counters from owner.
                return _group.GetBonusRuleParam(owner, _val);
            }

            public string ToString(QuestHistoryDescriptor owner)
            {
                // Produces the rule type name, a colon and the current value, such as
                // "KILL_NUM:7"; with no group set it yields ":0".
                return _group.ToString() + ":" + GetBonusRuleParam(owner).ToString();
            }

            /// <summary>
            /// Holds exactly one of the two rule groups, set by whichever constructor was used,
            /// while the other stays null; every method tests the arena group first.
            /// </summary>
            [System.Serializable]
            class BonusGroupProxy
            {
                /// <summary>
                /// アリーナボーナスルール情報
                /// </summary>
                [System.NonSerialized]
                ArenaBonusRuleGroup _arenaRule;
                /// <summary>
                /// ダンジョンボーナスルール情報
                /// </summary>
                [System.NonSerialized]
                DungeonBonusRuleGroup _dungeonRule;

                public BonusGroupProxy(ArenaBonusRuleGroup g)
                {
                    _arenaRule = g;
                }
                public BonusGroupProxy(DungeonBonusRuleGroup g)
                {
                    _dungeonRule = g;
                }
                /// <summary>
                /// 連続解除しているかどうかの判定
                /// </summary>
                public bool CheckSucceedContinuousState(int stateId)
                {
                    // Returns true on the rule type alone; stateId does not take part in the
                    // decision.
                    if ((_arenaRule != null) && (_arenaRule.type == ArenaBonusRuleType.UNIT_STATE_NUM)) {
                        return true;
                    }
                    if ((_dungeonRule != null) && (_dungeonRule.type == DungeonBonusRuleType.UNIT_STATE_NUM)) {
                        return true;
                    }

                    return false;
                }
                /// <summary>
                /// 複数倒したかどうかの判定
                /// </summary>
                public bool CheckKillEnemiesAtOnce(int count)
                {
                    // Same pattern as above: true whenever the group's type is MAX_SYNC_KILL_NUM,
                    // whatever count is.
                    if ((_arenaRule != null) && (_arenaRule.type == ArenaBonusRuleType.MAX_SYNC_KILL_NUM)) {
                        return true;
                    }
                    if ((_dungeonRule != null) && (_dungeonRule.type == DungeonBonusRuleType.MAX_SYNC_KILL_NUM)) {
                        return true;
                    }

                    return false;
                }

                int _GetArenaBonusRuleParam(QuestHistoryDescriptor owner, int val)
                {
                    // A type value of 0 means the slot has no rule, and it reports 0.
                    if (_arenaRule == null || ((int)_arenaRule.type) == 0)
                        return 0;

                    int rv = 0;
                    // Each rule type picks one owner statistic; only the two rules tracked by
                    // BonusRuleDescription use val.
                    switch (_arenaRule.type) {
                        case ArenaBonusRuleType.KILL_NUM:
                            rv = owner.killedEnemyCount;
                            break;
                        case ArenaBonusRuleType.LIVING_UNIT_NUM:
                            rv = owner.livingUnitCount;
                            break;
                        case ArenaBonusRuleType.TOTAL_TAKEN_DAMAGES:
                            rv = owner.totalRecievedDamages;
                            break;
                        case ArenaBonusRuleType.ACTIVE_SKILL_KILL_NUM:
                            rv = owner.killEnemiesWithAciveSkills;
                            break;
                        case ArenaBonusRuleType.OVERKILL_NUM:
                            rv = owner.overkilledCount;
                            break;
                        case ArenaBonusRuleType.TURN_NUM:
                            rv = owner.turnCount;
                            break;
                        case ArenaBonusRuleType.MAX_SYNC_KILL_NUM:
                            rv = val;
                            break;
                        case ArenaBonusRuleType.UNIT_STATE_NUM:
                            rv = val;
                            break;
                        default:
                            Debug.LogError("unknown arena bonus rule : " + _arenaRule.type);
                            break;
                    }

                    return rv;
                }

                int _GetDungeonBonusRuleParam(QuestHistoryDescriptor owner, int val)
                {
                    // Same mapping as the arena version, plus three dungeon-only rule types
                    // handled below.
                    if (_dungeonRule == null || ((int)_dungeonRule.type) == 0)
                        return 0;

                    int rv = 0;
                    switch (_dungeonRule.type) {
                        case DungeonBonusRuleType.KILL_NUM:
                            rv = owner.killedEnemyCount;
                            break;
                        case DungeonBonusRuleType.LIVING_UNIT_NUM:
                            rv = owner.livingUnitCount;
                            break;
                        case DungeonBonusRuleType.TOTAL_TAKEN_DAMAGES:
                            rv = owner.totalRecievedDamages;
                            break;
                        case DungeonBonusRuleType.ACTIVE_SKILL_KILL_NUM:
                            rv = owner.killEnemiesWithAciveSkills;
                            break;
                        case DungeonBonusRuleType.OVERKILL_NUM:
                            rv = owner.overkilledCount;
                            break;
                        case DungeonBonusRuleType.TURN_NUM:
                            rv = owner.turnCount;
                            break;
                        case DungeonBonusRuleType.MAX_SYNC_KILL_NUM:
                            rv = val;
                            break;
                        case DungeonBonusRuleType.UNIT_STATE_NUM:
                            rv = val;
                            break;
                        // Sums every slot of treasureCount, so {1,0,2,0,0} gives 3.
                        case DungeonBonusRuleType.TREASURE_BOX_COUNTS:
                            rv = 0;
                            foreach (var i in owner.treasureCount)
                                rv += i;
                            break;
                        case DungeonBonusRuleType.MAX_DAMAGE:
                            rv = owner.maxDamage;
                            break;
                        case DungeonBonusRuleType.TOTAL_DAMAGES:
                            rv = owner.totalDamage;
                            break;
                        default:
                            Debug.LogError("unknown arena bonus rule : " + _dungeonRule.type);
                            break;
                    }

                    return rv;
                }

                /// <summary>
                /// Web送信用のボーナス達成状況を取得する
                /// </summary>
                public int GetBonusRuleParam(QuestHistoryDescriptor owner, int val)
                {
                    // The arena group wins if it is set; a proxy with neither group set reports 0.
                    if (_arenaRule != null)
                        return _GetArenaBonusRuleParam(owner, val);

                    if (_dungeonRule != null)
                        return _GetDungeonBonusRuleParam(owner, val);

                    return 0;
                }

                public override string ToString()
                {
                    if (_arenaRule != null)
                        return _arenaRule.type.ToString();
                    if (_dungeonRule != null)
                        return _dungeonRule.type.ToString();
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// Starts at 1; OnUpdateTurnCount later stores the given turn plus one.
        /// </summary>
        public int turnCount = 1;
        /// <summary>
        /// キャラクターが撤退条件に達成して撤退済みかどうか(index)
        /// </summary>
        public bool[] unitRetires = new bool[5];
        /// <summary>
        /// キャラクターが生存しているかどうか(index)
        /// </summary>
        public bool[] unitAlives;
        /// <summary>
        /// スキルを使用したキャラの数
        /// </summary>
        public int[] useActiveSkillCount = new int[6];
        /// <summary>
        /// 撤退条件を満たした敵リスト true=撤退済み(index)
        /// </summary>
        public bool[] enemyRetires = new bool[32];
        /// <summary>
        /// 受けた合計ダメージ
        /// </summary>
        public int totalRecievedDamages;
        /// <summary>
        /// 同時撃破を達成した回数
        /// </summary>
        public int overkilledCount;
        /// <summary>
        /// スキルで倒された敵の数
        /// </summary>
        public int killEnemiesWithAciveSkills;

        /// <summary>
        /// 最大ダメージ
        /// </summary>
        public int maxDamage;
        /// <summary>
        /// 総ダメージ
        /// </summary>
        public int totalDamage;

        /// <summary>
        /// 獲得した宝箱1~5の数
        /// </summary>
        public int[] treasureCount = new int[5];
        
        /// <summary>
        /// ボーナスルール
        /// </summary>
        [System.NonSerialized]
        BonusRuleDescription[] _ruleGroups;

        /// <summary>
        /// ボーナスルールを取得
        /// </summary>
        public BonusRuleDescription[] ruleGroups { get { return _ruleGroups; } }

        /// <summary>
        /// 遭遇クエスト
        /// </summary>
        [System.NonSerialized]
        UserBattle _battle;
        /// <summary>
        /// アリーナ
        /// </summary>
        [System.NonSerialized]
        UserArenaBattle _arena;
        /// <summary>
        /// ダンジョンバトル
        /// </summary>
        [System.NonSerialized]
        DungeonBattle _dungeon;
        /// <summary>
        /// ダンジョンデータ
        /// </summary>
        [System.NonSerialized]
        UserDungeon _userDungeon;

        /// <summary>
        /// 出現したクエストか？
        /// </summary>
        public bool isQuest { get { return (_battle != null); } }

        /// <summary>
        /// クエストバトルID
        /// </summary>
        public long battleId { get { return _battle.battle_id; } }
        /// <summary>
        /// クエストID
        /// </summary>
        public int questId { get { return _battle.quest_id; } }

        /// <summary>
        /// アリーナか？
        /// </summary>
        public bool isArena { get { return (_arena != null); } }

        /// <summary>
        /// ダンジョンか？
        /// </summary>
        public bool isDungeon { get { return (_userDungeon != null); } }

        /// <summary>
        /// ドロップした品物のうちのレアリティ
        /// </summary>
        [System.NonSerialized]
        bool[] _dropRareFlags;
        /// <summary>
        /// ドロップ情報
        /// </summary>
        [System.NonSerialized]
        RewardItem[] _dropTables;

        /// <summary>
        /// 戦闘状態
        /// </summary>
        public QuestBattleStatus battleStatus;

        /// <summary>
        /// コンティニュー回数
        /// </summary>
        public int continueCount;

        /// <summary>
        /// 再生中のBGM情報
        /// </summary>
        public SoundPlayer.BgmDesc bgm;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public QuestHistoryDescriptor()
        {
            battleStatus = QuestBattleStatus.NotFightYet;
            // Sized to the party maximum here so isUnitAlive and livingUnitCount have an array
            // even before Init runs.
            unitAlives = new bool[Constants.partyMemberMax];
        }

        /// <summary>
        /// 味方の生存状態を初期化する
        /// </summary>
        /// <param name="setup"></param>
        public void Init(BattleSetupData setup)
        {
            battleStatus = QuestBattleStatus.NotFightYet;

            // A fresh array leaves every slot false; only real player units become alive.
            unitAlives = new bool[Constants.partyMemberMax];
            // Reads unitRetires, so a dungeon Build that copies carried-over retires must run
            // before Init for those units to start dead.
            for (int n = 0; n < setup.placementData.placements.Count; ++n) {
                var placement = setup.placementData.placements[n];
                switch (placement.type)
                {
                    // Only player placements are handled; enemy placements fall through and change
                    // nothing.
                    case (int)BattlerType.PLAYER_BATTLER:
                        // A unit counts only if its index is inside setup.units, its entry is
                        // non-null and its unit_id is nonzero.
                        if ((placement.index < setup.units.Length)
                            && (setup.units[placement.index] != null) 
                            && (setup.units[placement.index].unit_id != 0)) {
                                // This second bound keeps the index inside unitAlives, which can
                                // be shorter than setup.units.
                                if (placement.index < Constants.partyMemberMax) {
                                    // A unit that has already retreated stays false, so a resumed
                                    // battle does not bring it back.
                                    unitAlives[placement.index] = !unitRetires[placement.index];
                                }
                            }
                        break;
                }
            }
        }

        /// <summary>
        /// 遭遇クエスト情報を設定する
        /// </summary>
        public void Build(UserBattle battle)
        {
            // A quest battle keeps the server's drop flags and table for GetDropItemCount and
            // IsDropItemRare. It creates no rule groups, so the bonus event handlers return at
            // once for quests.
            _battle = battle;
            _dropRareFlags = battle.drop_rare_flags;
            _dropTables = battle.drop_table;
        }
        /// <summary>
        /// アリーナバトル情報を設定する
        /// </summary>
        public void Build(UserArenaBattle arena)
        {
            _arena = arena;

            // The arena spec supplies three bonus rule groups, and each is wrapped in its own
            // description. CreateArenaBattleEndRequest reads all three in this order.
            ArenaSpec spec = Master.ArenaSpecs.GetById(_arena.arena_spec_id);
            _ruleGroups = new BonusRuleDescription[3];
            _ruleGroups[0] = new BonusRuleDescription(spec.BonusRuleGroup1);
            _ruleGroups[1] = new BonusRuleDescription(spec.BonusRuleGroup2);
            _ruleGroups[2] = new BonusRuleDescription(spec.BonusRuleGroup3);
            // With no rare flags, IsDropItemRare returns false for every enemy in an arena battle.
            _dropRareFlags = null;
        }
        /// <summary>
        /// ダンジョンバトル情報を設定する
        /// </summary>
        public void Build(UserDungeon userDungeon, DungeonBattle dungeon)
        {
            _userDungeon = userDungeon;
            _dungeon = dungeon;

            // The floor is looked up through a dictionary indexer, so a floor_id missing from the
            // master data throws instead of returning null.
            DungeonFloor spec = Master.DungeonFloors.Dictionary[_dungeon.floor_id];
            _ruleGroups = new BonusRuleDescription[3];
            _ruleGroups[0] = new BonusRuleDescription(spec.BonusRuleGroup1);
            _ruleGroups[1] = new BonusRuleDescription(spec.BonusRuleGroup2);
            _ruleGroups[2] = new BonusRuleDescription(spec.BonusRuleGroup3);
            _dropRareFlags = null;

            //　ダンジョン再開で退却情報は引き継ぐ。
            for (var i = 0; i < _userDungeon.retires.Length; ++i) {
                if (i >= _userDungeon.retires.Length)
                    continue;
                // Carries retreat state from the stored dungeon progress into unitRetires; Init
                // then keeps those units dead.
                unitRetires[i] = _userDungeon.retires[i];
            }
        }

        /// <summary>
        /// キャラクターが生存しているかどうかを取得する
        /// </summary>
        public bool isUnitAlive(int index)
        {
            // An index past the end of the array is reported as not alive instead of throwing.
            if (index >= unitAlives.Length)
                return false;
            return unitAlives[index];
        }

        /// <summary>
        /// 倒した敵の数を取得する
        /// </summary>
        public int killedEnemyCount
        {
            get {
                // Counts the true entries of enemyRetires; retires at indexes 0 and 3 give 2.
                int rv = 0;
                foreach (var f in enemyRetires)
                    if (f)
                        ++rv;
                return rv;
            }
        }

        /// <summary>
        /// 生きているユニットの数を取得する
        /// </summary>
        public int livingUnitCount
        {
            get {
                // Counts the true entries of unitAlives; a revived unit counts again.
                int rv = 0;
                foreach (var f in unitAlives)
                    if (f)
                        ++rv;
                return rv;
            }
        }

        /// <summary>
        /// バトル終了API用の情報を出力する
        /// </summary>
        public QuestEndRequest CreateQuestEndRequest()
        {
            QuestEndRequest rv = new QuestEndRequest();
            // Any status other than Failed is sent as cleared.
            rv.clear = (battleStatus != QuestBattleStatus.Failed);
            rv.continue_num = continueCount;
            rv.turn_num = turnCount;
            rv.retires = unitRetires;
            rv.active_skill_counts = useActiveSkillCount;
            rv.enemy_retires = enemyRetires;

            // The logging loops print only the indexes whose flag is true.
            Debug.Log("unit retires");
            for (var i = 0; i < rv.retires.Length; ++i) {
                if (rv.retires[i]) {
                    Debug.Log(i + ":" + rv.retires[i]);
                }
            }
            Debug.Log("enemy retires");
            for (var i = 0; i < rv.enemy_retires.Length; ++i) {
                if (rv.enemy_retires[i]) {
                    Debug.Log(i + ":" + rv.enemy_retires[i]);
                }
            }

            return rv;
        }

        /// <summary>
        /// ドロップした品物の数を取得する(レア/ノーマル)
        /// </summary>
        public void GetDropItemCount(out int normalCt, out int rareCt)
        {
            normalCt = 0;
            rareCt = 0;

            // Counts drops only for defeated enemies whose drop entry exists and has a nonzero id,
            // using the same index for the drop table, the rare flags and enemyRetires. For
            // example, ids {5,0,7} with enemies 0 and 2 retired and a rare flag at 2 give normal 1
            // and rare 1.
            if (_dropRareFlags != null || _dropTables != null) {
                for (int n = 0; n < _dropTables.Length; ++n) {
                    if (_dropTables == null || _dropTables[n] == null || _dropTables[n].id == 0)
                        continue;
                    if(enemyRetires[n]) {
                        if (_dropRareFlags != null && _dropRareFlags[n])
                            ++rareCt;
                        else
                            ++normalCt;
                    }
                }
            }
        }

        /// <summary>
        /// 獲得した宝箱の数
        /// </summary>
        public void GetTreasureCount(out int wood, out int iron, out int copper, out int silver, out int gold)
        {
            // Reads the totals stored in the dungeon data, not the treasureCount array filled
            // during this battle; outside a dungeon all five are 0.
            wood = iron = copper = silver = gold = 0;
            if (this._userDungeon != null) {
                var info = _userDungeon.treasure_total;
                if (info != null) {
                    wood = info.wood;
                    iron = info.iron;
                    copper = info.copper;
                    silver = info.silver;
                    gold = info.gold;
                }
            }
        }

        /// <summary>
        /// ユニットアイコン表示用：ドロップ対象フラグ
        /// </summary>
        public bool IsDropItemRare(int enemyIndex)
        {
            // Gives false for a negative index and when no rare flags are held, which is the case
            // after the arena and dungeon Build overloads.
            if(enemyIndex < 0 || _dropRareFlags == null) {
                return false;
            }
            return _dropRareFlags[enemyIndex];
        }

        /// <summary>
        /// 条件クリア
        /// </summary>
        public void OnSucceedContinuousState(int stateId)
        {
            // Histories built for a quest have no rule groups, so this does nothing for them.
            // Otherwise each description decides from its rule type whether to count the event.
            if (_ruleGroups == null)
                return;
            foreach (var d in _ruleGroups)
                d.OnSucceedContinuousState(stateId);
        }
        /// <summary>
        /// 複数条件クリア
        /// </summary>
        public void OnKillEnemiesAtOnce(int count)
        {
            // Same as above, for the multi-kill event.
            if (_ruleGroups == null)
                return;
            foreach (var d in _ruleGroups)
                d.OnKillEnemiesAtOnce(count);
        }
        /// <summary>
        /// ターン数を更新する
        /// </summary>
        public void OnUpdateTurnCount(int turn)
        {
            // Stores the given turn plus one, so a turn of 0 is recorded as 1.
            this.turnCount = turn + 1;
        }
        /// <summary>
        /// バトラーがダメージを受けたとき
        /// </summary>
        public void OnRecieveDamage(int damage)
        {
            totalRecievedDamages += damage;
        }
        /// <summary>
        /// バトラーが攻撃したとき
        /// </summary>
        public void OnAttack(int damage)
        {
            // totalDamage adds every hit while maxDamage only grows: hits of 120, 80 and 300 give
            // 500 and 300.
            totalDamage += damage;
            if (damage > maxDamage)
                maxDamage = damage;
        }
        /// <summary>
        /// バトラーが同時撃破を達成したとき
        /// </summary>
        public void OnOverkilled()
        {
            ++overkilledCount;
        }
        /// <summary>
        /// スキル砲で敵を倒したとき
        /// </summary>
        public void OnKillEnemiesWithActiveSkills(int count)
        {
            killEnemiesWithAciveSkills += count;
        }
        /// <summary>
        /// コンティニューした
        /// </summary>
        public void OnContinueBattle()
        {
            ++continueCount;
        }
        /// <summary>
        /// バトラーが撤退した
        /// </summary>
        public void OnUnitRetire(IBattler battler, bool isMyTeam)
        {
            // Copied battlers are skipped, so copies never count as retreated allies or defeated
            // enemies.
            if (battler.property.isCopied)
                return;
            if (isMyTeam) {
                // An ally gets both flags. Revival later restores only the alive flag, so the
                // retreat is still reported.
                unitRetires[battler.pointer.battlerIndex] = true;
                unitAlives[battler.pointer.battlerIndex] = false;
            } else {
                // Enemy indexes at or beyond the array length are ignored.
                if (battler.pointer.battlerIndex < enemyRetires.Length)
                    enemyRetires[battler.pointer.battlerIndex] = true;
            }
        }
        /// <summary>
        /// バトラーが復活した
        /// </summary>
        public void OnUnitRevive(BattlerPointer pointer, bool isMyTeam)
        {
            // Only allies are tracked, and unitRetires is left set.
            if (isMyTeam) {
                unitAlives[pointer.battlerIndex] = true;
            }
        }

        /// <summary>
        /// スキルを使用した
        /// </summary>
        public void OnUseActiveSkill(BattlerPointer pointer, bool isMyTeam)
        {
            // Per-ally count indexed by battler index; enemy skill use is not recorded.
            if (isMyTeam)
                ++useActiveSkillCount[pointer.battlerIndex];
        }

        /// <summary>
        /// 宝箱を手に入れた
        /// </summary>
        public void OnGetTreasure(Game.Battle.Battler.BattlerDropItemType type)
        {
            // TREASURE_1 to TREASURE_5 map to slots 0 to 4; any other drop type changes nothing.
            switch (type) {
            case Game.Battle.Battler.BattlerDropItemType.TREASURE_1: ++treasureCount[0]; break;
            case Game.Battle.Battler.BattlerDropItemType.TREASURE_2: ++treasureCount[1]; break;
            case Game.Battle.Battler.BattlerDropItemType.TREASURE_3: ++treasureCount[2]; break;
            case Game.Battle.Battler.BattlerDropItemType.TREASURE_4: ++treasureCount[3]; break;
            case Game.Battle.Battler.BattlerDropItemType.TREASURE_5: ++treasureCount[4]; break;
            }
        }

        /// <summary>
        /// アリーナバトル終了API用の情報を出力する
        /// </summary>
        public ArenaBattleEndRequest CreateArenaBattleEndRequest()
        {
            // Needs _ruleGroups from the arena Build; the three bonus values are sent in group
            // order 1, 2, 3.
            var arena = new ArenaBattleEndRequest(battleStatus != QuestBattleStatus.Failed, _ruleGroups[0].GetBonusRuleParam(this), _ruleGroups[1].GetBonusRuleParam(this), _ruleGroups[2].GetBonusRuleParam(this));
            return arena;
        }
        /// <summary>
        /// ダンジョンバトル終了API用の情報を出力する
        /// </summary>
        public DungeonBattleEndRequest CreateDungeonBattleEndRequest()
        {
            // Like the arena request, and also sends the ally and enemy retire arrays.
            var dungeon = new DungeonBattleEndRequest(battleStatus != QuestBattleStatus.Failed, _ruleGroups[0].GetBonusRuleParam(this), _ruleGroups[1].GetBonusRuleParam(this), _ruleGroups[2].GetBonusRuleParam(this),unitRetires,enemyRetires);
            return dungeon;
        }

        /// <summary>
        /// セーブデータがあり、且つ、バージョンが一致している
        /// </summary>
        private static bool HasValidLocalSaveData()
        {
            // A save is valid only when the data string is non-empty and the stored version equals
            // current_ver; DeleteLocalSaveData resets both.
            string serialized = Prefs.Get(prefs_key_data, string.Empty);
            if (string.IsNullOrEmpty(serialized))
                return false;
            int ver = Prefs.Get(prefs_key_data_ver, 0);
            if (ver != current_ver) {
                Debug.Log("中断クエストデータのバージョンが違う");
                return false;
            }
            return true;
        }
        public static bool HasValidLocalSaveData(UserBattle userBattle)
        {
            if (!HasValidLocalSaveData())
                return false;

            // クエストでない時
            if (Prefs.Get(prefs_key_quest_type, 0) != (int)QuestType.Quest) {
                Debug.LogError("中断データがクエストではなく" + Prefs.Get(prefs_key_quest_type, 0) + "になっている");
                return false;
            }

            if (userBattle.quest_id != Prefs.Get(prefs_key_quest_arg, 0)) {
                Debug.LogError(
                    "中断データのクエストIDが違う [" 
                    + userBattle.quest_id + " : " 
                    + Prefs.Get(prefs_key_quest_arg, 0) + "]");
                return false;
            }

            return true;
        }
        public static bool HasValidLocalSaveData(UserArenaBattle userArena)
        {
            // Arena battles can never be resumed: this overload returns false, even though
            // SaveAsJson still writes arena saves.
            return false;
        }
        public static bool HasValidLocalSaveData(UserDungeon userDungeon)
        {
            if (!HasValidLocalSaveData())
                return false;

            // ダンジョンでない時
            if (Prefs.Get(prefs_key_quest_type, 0) != (int)QuestType.Dungeon) {
                Debug.LogError("中断データがダンジョンではなく" + Prefs.Get(prefs_key_quest_type, 0) + "になっている");
                return false;
            }

            if (userDungeon.dungeon_id != Prefs.Get(prefs_key_quest_arg, 0)) {
                Debug.LogError(
                    "中断データのダンジョンIDが違う [" 
                    + userDungeon.dungeon_id + " : " 
                    + Prefs.Get(prefs_key_quest_arg, 0) + "]");
                return false;
            }

            return true;
        }

        public void SaveAsJson()
        {
            // The type is chosen arena first, then dungeon, then quest. The argument key gets 0
            // for arena, the dungeon id for dungeon, or the quest id, and the
            // HasValidLocalSaveData overloads compare against it.
            QuestType qt = QuestType.Quest;
            if (_arena != null)
            {
                qt = QuestType.Arena;
                Prefs.Set(prefs_key_quest_arg, 0);
            }
            else if (_dungeon != null)
            {
                qt = QuestType.Dungeon;
                Prefs.Set(prefs_key_quest_arg, _userDungeon.dungeon_id);
            }
            else
                Prefs.Set(prefs_key_quest_arg, _battle.quest_id);

            Prefs.Set(prefs_key_quest_type, (int)qt);
            Prefs.Set(prefs_key_data_ver, QuestHistoryDescriptor.current_ver);

            // Records the BGM playing now so LoadFromJson can restart it at the same point.
            this.bgm = SoundPlayer.instance.currentBgmDesc;

            // JsonUtility writes only public and SerializeField fields, so the battle references,
            // rule groups and drop data are not saved.
            string seriazed = JsonUtility.ToJson(this);
            Prefs.Set(prefs_key_data, seriazed);
        }

        public static QuestHistoryDescriptor LoadFromJson()
        {
            // Does no version or type check of its own; HasValidLocalSaveData performs those.
            string serialized = Prefs.Get(prefs_key_data, string.Empty);
            if (!string.IsNullOrEmpty(serialized))
            {
                // デシリアライズ
                QuestHistoryDescriptor q = JsonUtility.FromJson<QuestHistoryDescriptor>(serialized);
                // Loading also restarts the saved BGM at its saved seek position when a cue name
                // was stored.
                if (q.bgm != null && ! string.IsNullOrEmpty(q.bgm.cueName)) {
                    SoundPlayer.instance.PlayBgm(q.bgm.cuesheetName, q.bgm.cueName, q.bgm.volume01, q.bgm.seek);
                }
                return q;
            }

            // Returns null when nothing is stored.
            return null;
        }

        /// <summary>
        /// ローカルに中断データが残っていたら、削除する
        /// </summary>
        public static void DeleteLocalSaveData()
        {
            // Writes an empty data string and a version of 0, both of which HasValidLocalSaveData
            // treats as no save.
            Prefs.Set(prefs_key_quest_type, 0);
            Prefs.Set(prefs_key_quest_arg, 0);
            Prefs.Set(prefs_key_data_ver, 0);
            Prefs.Set(prefs_key_data, string.Empty);
        }
    }
}
