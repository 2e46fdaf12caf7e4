namespace Master.Entity
{
    using System.Collections.Generic;
    using MsgPack.Serialization;

    /// <summary>
    /// Master record for one quest, filled from packed data by MessagePackMember index, so each
    /// index must stay matched to the packing side and must not be reused or renumbered.
    /// </summary>
    [System.Serializable]
    public class Quest
    {
        /// <summary>
        /// The static constructor registers the type with the MsgPack manager before the first use,
        /// so deserializing a Quest never hits an unprepared serializer.
        /// </summary>
        static Quest()
        {
            // 起動時に確実に静的メソッドを実行させるために必要
            Network.Util.MsgPackManager.PrepareType<Quest>();
        }

        #region Java Packer
        /// <summary>
        /// クエストID
        /// </summary>
        [MessagePackMember(0)]
        public int id;

        /// <summary>
        /// 内部管理名
        /// </summary>
        [MessagePackMember(1)]
        public string ref_name;

        /// <summary>
        /// クエスト名称(バトル開始時の画面に表示される)
        /// </summary>
        [MessagePackMember(2)]
        public string name;

        /// <summary>
        /// サブクエスト名称(クエスト情報画面に表示される)
        /// </summary>
        [MessagePackMember(3)]
        public string sub_name;

        /// <summary>
        /// エリアスポットID
        /// </summary>
        [MessagePackMember(4)]
        public int area_spot_id;

        /// <summary>
        /// 推奨ランク
        /// </summary>
        [MessagePackMember(5)]
        public int difficulty;

        /// <summary>
        /// クエストタイプ
        /// </summary>
        [MessagePackMember(6)]
        public QuestType type;

        /// <summary>
        /// アートリソースファイルID
        /// </summary>
        [MessagePackMember(7)]
        public string banner_id;

        /// <summary>
        /// プレビューで表示するエリアマップ
        /// </summary>
        [MessagePackMember(8)]
        public int quest_preview_areamap;

        /// <summary>
        /// 章番号
        /// </summary>
        [MessagePackMember(9)]
        public int chapter;

        /// <summary>
        /// サブクエスト名称グルーピング用ID（非クラフトシリーズのみ運用）
        /// </summary>
        [MessagePackMember(10)]
        public int group_id;

        /// <summary>
        /// クエストの並び順
        /// </summary>
        [MessagePackMember(11)]
        public int sort;

        /// <summary>
        /// アーカイブの並び順
        /// </summary>
        [MessagePackMember(12)]
        public int archive_sort;

        /// <summary>
        /// 解放に必要なハンターランク
        /// </summary>
        [MessagePackMember(13)]
        public int level;

        /// <summary>
        /// 開催祭
        /// </summary>
        [MessagePackMember(14)]
        public int quest_entry_condition_calendar_id;

        /// <summary>
        /// 開催期間
        /// </summary>
        [MessagePackMember(15)]
        public int quest_entry_condition_term_id;

        /// <summary>
        /// 解放条件のアイテムID
        /// </summary>
        [MessagePackMember(16)]
        public int release_item_id;

        /// <summary>
        /// 解放に必要なアイテム数
        /// </summary>
        [MessagePackMember(17)]
        public int release_item_value;

        /// <summary>
        /// クエスト参加に必要なスタミナ
        /// </summary>
        [MessagePackMember(18)]
        public int cost_stamina;

        /// <summary>
        /// 参加に必要なアイテムID
        /// </summary>
        [MessagePackMember(19)]
        public int cost_item_id;

        /// <summary>
        /// 参加に必要なアイテム数
        /// </summary>
        [MessagePackMember(20)]
        public int cost_item_value;

        /// <summary>
        /// 前提クエストID
        /// </summary>
        [MessagePackMember(21)]
        public int premise_quest_id;

        /// <summary>
        /// クエスト参加に必要なハンターランク
        /// </summary>
        [MessagePackMember(22)]
        public int necessary_hunter_rank;

        /// <summary>
        /// 腕前順位
        /// </summary>
        [MessagePackMember(23)]
        public int equipment_mastery;

        /// <summary>
        /// オートコンティニュー可能回数
        /// </summary>
        [MessagePackMember(24)]
        public int continue_num;

        /// <summary>
        /// レンタル可能か
        /// </summary>
        [MessagePackMember(25)]
        public bool can_rental;

        /// <summary>
        /// クリア条件1（表示用）
        /// </summary>
        [MessagePackMember(26)]
        public QuestClearCondition quest_clear_condition_1_type;

        /// <summary>
        /// クリア条件1値
        /// </summary>
        [MessagePackMember(27)]
        public int quest_clear_condition_1_param;

        /// <summary>
        /// クリア条件1表示文言
        /// </summary>
        [MessagePackMember(28)]
        public string quest_clear_condition_1_flavor;

        /// <summary>
        /// クリア条件2（表示用）
        /// </summary>
        [MessagePackMember(29)]
        public QuestClearCondition quest_clear_condition_2_type;

        /// <summary>
        /// クリア条件2値
        /// </summary>
        [MessagePackMember(30)]
        public int quest_clear_condition_2_param;

        /// <summary>
        /// クリア条件2表示文言
        /// </summary>
        [MessagePackMember(31)]
        public string quest_clear_condition_2_flavor;

        /// <summary>
        /// クリア条件3（表示用）
        /// </summary>
        [MessagePackMember(32)]
        public QuestClearCondition quest_clear_condition_3_type;

        /// <summary>
        /// クリア条件3値
        /// </summary>
        [MessagePackMember(33)]
        public int quest_clear_condition_3_param;

        /// <summary>
        /// クリア条件3表示文言
        /// </summary>
        [MessagePackMember(34)]
        public string quest_clear_condition_3_flavor;

        /// <summary>
        /// 失敗条件1（表示用）
        /// </summary>
        [MessagePackMember(35)]
        public QuestClearCondition quest_defeat_condition_1_type;

        /// <summary>
        /// 失敗条件1値
        /// </summary>
        [MessagePackMember(36)]
        public int quest_defeat_condition_1_param;

        /// <summary>
        /// 失敗条件1表示文言
        /// </summary>
        [MessagePackMember(37)]
        public string quest_defeat_condition_1_flavor;

        /// <summary>
        /// 失敗条件2（表示用）
        /// </summary>
        [MessagePackMember(38)]
        public QuestClearCondition quest_defeat_condition_2_type;

        /// <summary>
        /// 失敗条件2値
        /// </summary>
        [MessagePackMember(39)]
        public int quest_defeat_condition_2_param;

        /// <summary>
        /// 失敗条件2表示文言
        /// </summary>
        [MessagePackMember(40)]
        public string quest_defeat_condition_2_flavor;

        /// <summary>
        /// 失敗条件3（表示用）
        /// </summary>
        [MessagePackMember(41)]
        public QuestClearCondition quest_defeat_condition_3_type;

        /// <summary>
        /// 失敗条件3値
        /// </summary>
        [MessagePackMember(42)]
        public int quest_defeat_condition_3_param;

        /// <summary>
        /// 失敗条件3表示文言
        /// </summary>
        [MessagePackMember(43)]
        public string quest_defeat_condition_3_flavor;

        /// <summary>
        /// 生成するステージID(カンマ区切りで複数入力可能、|ステージパターン|を含む場合はパターン側に全てのエネミー設定が必要)
        /// </summary>
        [MessagePackMember(44)]
        public string stage_id;

        /// <summary>
        /// 開放するクエスト1ID
        /// </summary>
        [MessagePackMember(45)]
        public int open_quest_1_id;

        /// <summary>
        /// 開放するクエスト2ID
        /// </summary>
        [MessagePackMember(46)]
        public int open_quest_2_id;

        /// <summary>
        /// 開放するクエスト3ID
        /// </summary>
        [MessagePackMember(47)]
        public int open_quest_3_id;

        /// <summary>
        /// 開放するクエスト4ID
        /// </summary>
        [MessagePackMember(48)]
        public int open_quest_4_id;

        /// <summary>
        /// 初回報酬が運命抽選に該当するか
        /// </summary>
        [MessagePackMember(49)]
        public bool lottery_reward_once;

        /// <summary>
        /// 初回報酬
        /// </summary>
        [MessagePackMember(50)]
        public int first_time_reward_set_id;

        /// <summary>
        /// 毎回報酬
        /// </summary>
        [MessagePackMember(51)]
        public int every_time_reward_set_id;

        /// <summary>
        /// 討伐対象の魔物を自身でも討伐するか
        /// </summary>
        [MessagePackMember(52)]
        public bool kill_myself;

        /// <summary>
        /// 討伐による経験値の参照
        /// </summary>
        [MessagePackMember(53)]
        public int exp_unit;

        /// <summary>
        /// ハンター経験値（クエストクリアに付与する経験値・クリア時のハンター経験値の算出で使用するexp_unitとは別パラメータを持つ）
        /// </summary>
        [MessagePackMember(54)]
        public int exp_player;

        /// <summary>
        /// 挑戦状1タイプ
        /// </summary>
        [MessagePackMember(55)]
        public QuestTrialType trial_1_type;

        /// <summary>
        /// 挑戦状1値
        /// </summary>
        [MessagePackMember(56)]
        public int trial_1_param;

        /// <summary>
        /// 挑戦状1表示文言
        /// </summary>
        [MessagePackMember(57)]
        public string trial_1_flavor;

        /// <summary>
        /// 挑戦状1報酬
        /// </summary>
        [MessagePackMember(58)]
        public int trial_1_reward_set_id;

        /// <summary>
        /// 挑戦状2タイプ
        /// </summary>
        [MessagePackMember(59)]
        public QuestTrialType trial_2_type;

        /// <summary>
        /// 挑戦状2値
        /// </summary>
        [MessagePackMember(60)]
        public int trial_2_param;

        /// <summary>
        /// 挑戦状2表示文言
        /// </summary>
        [MessagePackMember(61)]
        public string trial_2_flavor;

        /// <summary>
        /// 挑戦状2報酬
        /// </summary>
        [MessagePackMember(62)]
        public int trial_2_reward_set_id;

        /// <summary>
        /// 挑戦状3タイプ
        /// </summary>
        [MessagePackMember(63)]
        public QuestTrialType trial_3_type;

        /// <summary>
        /// 挑戦状3値
        /// </summary>
        [MessagePackMember(64)]
        public int trial_3_param;

        /// <summary>
        /// 挑戦状3表示文言
        /// </summary>
        [MessagePackMember(65)]
        public string trial_3_flavor;

        /// <summary>
        /// 挑戦状3報酬
        /// </summary>
        [MessagePackMember(66)]
        public int trial_3_reward_set_id;

        /// <summary>
        /// 全挑戦状報酬
        /// </summary>
        [MessagePackMember(67)]
        public int trial_all_reward_set_id;

        /// <summary>
        /// クエスト情報詳細画面下部テキスト
        /// </summary>
        [MessagePackMember(68)]
        public string flavor;

        /// <summary>
        /// BGM
        /// </summary>
        [MessagePackMember(69)]
        public Bgm bgm_id;

        #endregion
        
        #region Relations
        /// <summary>
        /// エリアスポット
        /// </summary>
		[System.NonSerialized]
        public AreaSpot AreaSpot;
        
        /// <summary>
        /// 開放条件：祭
        /// </summary>
		[System.NonSerialized]
        public QuestEntryConditionCalendar QuestEntryConditionCalendar;
        
        /// <summary>
        /// 開放条件：開催期間
        /// </summary>
		[System.NonSerialized]
        public QuestEntryConditionTerm QuestEntryConditionTerm;
        
        /// <summary>
        /// 開放条件：アイテム
        /// </summary>
		[System.NonSerialized]
        public Item ReleaseItem;
        
        /// <summary>
        /// 開放条件：アイテム
        /// </summary>
		[System.NonSerialized]
        public Item CostItem;
        
        /// <summary>
        /// 開放するクエスト
        /// </summary>
		[System.NonSerialized]
        public Quest OpenQuest1;
        
        /// <summary>
        /// 開放するクエスト
        /// </summary>
		[System.NonSerialized]
        public Quest OpenQuest2;
        
        /// <summary>
        /// 開放するクエスト
        /// </summary>
		[System.NonSerialized]
        public Quest OpenQuest3;
        
        /// <summary>
        /// 開放するクエスト
        /// </summary>
		[System.NonSerialized]
        public Quest OpenQuest4;
        
        /// <summary>
        /// 初回報酬
        /// </summary>
		[System.NonSerialized]
        public QuestRewardSet FirstTimeRewardSet;
        
        /// <summary>
        /// 毎回報酬
        /// </summary>
		[System.NonSerialized]
        public QuestRewardSet EveryTimeRewardSet;
        
        /// <summary>
        /// 挑戦状1報酬
        /// </summary>
		[System.NonSerialized]
        public QuestTrialRewardSet Trial1RewardSet;
        
        /// <summary>
        /// 挑戦状2報酬
        /// </summary>
		[System.NonSerialized]
        public QuestTrialRewardSet Trial2RewardSet;
        
        /// <summary>
        /// 挑戦状3報酬
        /// </summary>
		[System.NonSerialized]
        public QuestTrialRewardSet Trial3RewardSet;
        
        /// <summary>
        /// 全挑戦状報酬
        /// </summary>
		[System.NonSerialized]
        public QuestTrialRewardSet TrialAllRewardSet;
        
        /// <summary>
        /// 前提クエスト
        /// </summary>
		[System.NonSerialized]
        public Quest PremiseQuest;
        
        /// <summary>
        /// 受注条件クエスト
        /// </summary>
		[System.NonSerialized]
        public List<HunterTask> HunterTasks_by_quest_1_id;
        
        /// <summary>
        /// 受注条件クエスト
        /// </summary>
		[System.NonSerialized]
        public List<HunterTask> HunterTasks_by_quest_2_id;
        
        /// <summary>
        /// 受注条件クエスト
        /// </summary>
		[System.NonSerialized]
        public List<HunterTask> HunterTasks_by_quest_3_id;
        
        /// <summary>
        /// 受注条件クエスト
        /// </summary>
		[System.NonSerialized]
        public List<HunterTask> HunterTasks_by_quest_4_id;
        
        /// <summary>
        /// 受注条件クエスト
        /// </summary>
		[System.NonSerialized]
        public List<HunterTask> HunterTasks_by_quest_5_id;
        
        /// <summary>
        /// 受注条件クエスト
        /// </summary>
		[System.NonSerialized]
        public List<HunterTask> HunterTasks_by_quest_6_id;
        
        /// <summary>
        /// 受注条件クエスト
        /// </summary>
		[System.NonSerialized]
        public List<HunterTask> HunterTasks_by_quest_7_id;
        
        /// <summary>
        /// 受注条件クエスト
        /// </summary>
		[System.NonSerialized]
        public List<HunterTask> HunterTasks_by_quest_8_id;
        
        /// <summary>
        /// 受注条件クエスト
        /// </summary>
		[System.NonSerialized]
        public List<HunterTask> HunterTasks_by_premise_quest_id;
        
        /// <summary>
        /// "クエスト出撃時の初期データ"
        /// </summary>
		[System.NonSerialized]
        public List<InitialDatum> InitialData_by_quest_id;
        
        /// <summary>
        /// キャラクタークエスト
        /// </summary>
		[System.NonSerialized]
        public List<Unit> Units_by_character_quest_1_id;
        
        /// <summary>
        /// キャラクタークエスト
        /// </summary>
		[System.NonSerialized]
        public List<Unit> Units_by_character_quest_2_id;
        
        /// <summary>
        /// キャラクタークエスト
        /// </summary>
		[System.NonSerialized]
        public List<Unit> Units_by_character_quest_3_id;
        
        /// <summary>
        /// "開放条件    開放するクエスト"
        /// </summary>
		[System.NonSerialized]
        public List<Quest> Quests_by_open_quest_1_id;
        
        /// <summary>
        /// "開放条件    開放するクエスト"
        /// </summary>
		[System.NonSerialized]
        public List<Quest> Quests_by_open_quest_2_id;
        
        /// <summary>
        /// "開放条件    開放するクエスト"
        /// </summary>
		[System.NonSerialized]
        public List<Quest> Quests_by_open_quest_3_id;
        
        /// <summary>
        /// "開放条件    開放するクエスト"
        /// </summary>
		[System.NonSerialized]
        public List<Quest> Quests_by_open_quest_4_id;
        
        /// <summary>
        /// "前提クエスト    前提クエスト"
        /// </summary>
		[System.NonSerialized]
        public List<Quest> Quests_by_premise_quest_id;
        #endregion

        /// <summary>
        /// True for both main-quest kinds, whether story or battle, so callers need no separate
        /// checks for either type.
        /// </summary>
        public bool isMainQuest
        {
            // Only MAIN_STORY and MAIN_BATTLE count; a new main-quest type has to be added here or
            // it will be treated as non-main.
            get { return this.type == QuestType.MAIN_STORY || this.type == QuestType.MAIN_BATTLE; }
        }

        /// <summary>
        /// Story quests cut across categories: a main story, a character story or a hunter-task
        /// story all count, but battle types never do.
        /// </summary>
        public bool isStoryQuest
        {
            // MAIN_STORY passes both this check and isMainQuest, so the two flags can be true at
            // once.
            get { return this.type == QuestType.MAIN_STORY || this.type == QuestType.CHARA_STORY || this.type == QuestType.HUNTER_TASK_STORY; }
        }

        /// <summary>
        /// Covers both hunter-task kinds; HUNTER_TASK_STORY is also a story quest, so the checks
        /// overlap.
        /// </summary>
        public bool isHunterTaskQuest
        {
            // Any new hunter-task QuestType has to be added here as well as in the story or battle
            // checks.
            get { return this.type == QuestType.HUNTER_TASK_BATTLE || this.type == QuestType.HUNTER_TASK_STORY; }
        }
    }
}
