namespace Master.Entity {
	/// <summary>
	/// アイテムの基本データ
	/// </summary>
	[System.Serializable]
	public class Item
	{
		/// <summary> id </summary>
		[MsgPack.Serialization.MessagePackMember(0)]
		public int id;

		/// <summary> アイテム名 </summary>
		[MsgPack.Serialization.MessagePackMember(1)]
		public string name;

		/// <summary> フレーバーテキスト </summary>
		[MsgPack.Serialization.MessagePackMember(2)]
		public string flavor;

		/// <summary> アイコンID </summary>
		[MsgPack.Serialization.MessagePackMember(3)]
		public int icon_id;

		/// <summary> アイテム種別 </summary>
		[MsgPack.Serialization.MessagePackMember(4)]
		public ItemType type;

		/// <summary> パラメータ1 </summary>
		[MsgPack.Serialization.MessagePackMember(5)]
		public int param_1;

		/// <summary> パラメータ2 </summary>
		[MsgPack.Serialization.MessagePackMember(6)]
		public int param_2;

		/// <summary> パラメータ3 </summary>
		[MsgPack.Serialization.MessagePackMember(7)]
		public int param_3;

		/// <summary> 売価 </summary>
		[MsgPack.Serialization.MessagePackMember(8)]
		public int sell_price;

		/// <summary> 最大所持数 </summary>
		[MsgPack.Serialization.MessagePackMember(9)]
		public int max_stack;

		/// <summary> ArenaRankingRewardの参照 [ 報酬アイテム種別1の報酬アイテムID ]による逆参照 </summary>
		[System.NonSerialized]
		public System.Collections.Generic.List<ArenaRankingReward> ArenaRankingRewards_by_item_1_id;

		/// <summary> ArenaRankingRewardの参照 [ 報酬アイテム種別2の報酬アイテムID ]による逆参照 </summary>
		[System.NonSerialized]
		public System.Collections.Generic.List<ArenaRankingReward> ArenaRankingRewards_by_item_2_id;

		/// <summary> ArenaRankingRewardの参照 [ 報酬アイテム種別3の報酬アイテムID ]による逆参照 </summary>
		[System.NonSerialized]
		public System.Collections.Generic.List<ArenaRankingReward> ArenaRankingRewards_by_item_3_id;

		/// <summary> ArenaRankingRewardの参照 [ 報酬アイテム種別4の報酬アイテムID ]による逆参照 </summary>
		[System.NonSerialized]
		public System.Collections.Generic.List<ArenaRankingReward> ArenaRankingRewards_by_item_4_id;

		/// <summary> ArenaTierRewardの参照 [ 報酬アイテム種別1の報酬アイテムID ]による逆参照 </summary>
		[System.NonSerialized]
		public System.Collections.Generic.List<ArenaTierReward> ArenaTierRewards_by_item_1_id;

		/// <summary> ArenaTierRewardの参照 [ 報酬アイテム種別2の報酬アイテムID ]による逆参照 </summary>
		[System.NonSerialized]
		public System.Collections.Generic.List<ArenaTierReward> ArenaTierRewards_by_item_2_id;

		/// <summary> ArenaTierRewardの参照 [ 報酬アイテム種別3の報酬アイテムID ]による逆参照 </summary>
		[System.NonSerialized]
		public System.Collections.Generic.List<ArenaTierReward> ArenaTierRewards_by_item_3_id;

		/// <summary> ArenaTierRewardの参照 [ 報酬アイテム種別4の報酬アイテムID ]による逆参照 </summary>
		[System.NonSerialized]
		public System.Collections.Generic.List<ArenaTierReward> ArenaTierRewards_by_item_4_id;

		/// <summary> EquipmentRecipeの参照 [ 素材アイテム1種別 ]による逆参照 </summary>
		[System.NonSerialized]
		public System.Collections.Generic.List<EquipmentRecipe> EquipmentRecipes_by_item_1_id;

		/// <summary> EquipmentRecipeの参照 [ 素材アイテム2種別 ]による逆参照 </summary>
		[System.NonSerialized]
		public System.Collections.Generic.List<EquipmentRecipe> EquipmentRecipes_by_item_2_id;

		/// <summary> EquipmentRecipeの参照 [ 素材アイテム3種別 ]による逆参照 </summary>
		[System.NonSerialized]
		public System.Collections.Generic.List<EquipmentRecipe> EquipmentRecipes_by_item_3_id;

		/// <summary> EquipmentRecipeの参照 [ 素材アイテム4種別 ]による逆参照 </summary>
		[System.NonSerialized]
		public System.Collections.Generic.List<EquipmentRecipe> EquipmentRecipes_by_item_4_id;

		/// <summary> GachaCourseの参照 [ 価格アイテム種別 ]による逆参照 </summary>
		[System.NonSerialized]
		public System.Collections.Generic.List<GachaCourse> GachaCourses_by_cost_item_id;

		/// <summary> InitialDatumの参照 [ アイテム種別 ]による逆参照 </summary>
		[System.NonSerialized]
		public System.Collections.Generic.List<InitialDatum> InitialData_by_item_id;

		/// <summary> AwakingBoardの参照 [ 開放リソースID(item) ]による逆参照 </summary>
		[System.NonSerialized]
		public System.Collections.Generic.List<AwakingBoard> AwakingBoards_by_open_resource_id;

		/// <summary> AwakingBoardの参照 [ 代替開放リソースID(item) ]による逆参照 </summary>
		[System.NonSerialized]
		public System.Collections.Generic.List<AwakingBoard> AwakingBoards_by_open_substitution_resource_id;

		/// <summary> UnitEquipementSlotCostの参照 [ 種別1 ]による逆参照 </summary>
		[System.NonSerialized]
		public System.Collections.Generic.List<UnitEquipementSlotCost> UnitEquipementSlotCosts_by_item_1_id;

		/// <summary> UnitEvolutionCostの参照 [ 素材種別1 ]による逆参照 </summary>
		[System.NonSerialized]
		public System.Collections.Generic.List<UnitEvolutionCost> UnitEvolutionCosts_by_item_1_id;

		/// <summary> UnitEvolutionCostの参照 [ 素材種別2 ]による逆参照 </summary>
		[System.NonSerialized]
		public System.Collections.Generic.List<UnitEvolutionCost> UnitEvolutionCosts_by_item_2_id;

		/// <summary> UnitEvolutionCostの参照 [ 素材種別 ]による逆参照 </summary>
		[System.NonSerialized]
		public System.Collections.Generic.List<UnitEvolutionCost> UnitEvolutionCosts_by_item_3_id;

		/// <summary> UnitLotteryRewardSetの参照 [ 報酬アイテム種別1の報酬アイテムID ]による逆参照 </summary>
		[System.NonSerialized]
		public System.Collections.Generic.List<UnitLotteryRewardSet> UnitLotteryRewardSets_by_item_1_id;

		/// <summary> UnitLotteryRewardSetの参照 [ 報酬アイテム種別2の報酬アイテムID ]による逆参照 </summary>
		[System.NonSerialized]
		public System.Collections.Generic.List<UnitLotteryRewardSet> UnitLotteryRewardSets_by_item_2_id;

		/// <summary> UnitLotteryRewardSetの参照 [ 報酬アイテム種別3の報酬アイテムID ]による逆参照 </summary>
		[System.NonSerialized]
		public System.Collections.Generic.List<UnitLotteryRewardSet> UnitLotteryRewardSets_by_item_3_id;

		/// <summary> UnitLotteryRewardSetの参照 [ 報酬アイテム種別4の報酬アイテムID ]による逆参照 </summary>
		[System.NonSerialized]
		public System.Collections.Generic.List<UnitLotteryRewardSet> UnitLotteryRewardSets_by_item_4_id;

		/// <summary> UnitLotteryRewardSetの参照 [ 報酬アイテム種別5の報酬アイテムID ]による逆参照 </summary>
		[System.NonSerialized]
		public System.Collections.Generic.List<UnitLotteryRewardSet> UnitLotteryRewardSets_by_item_5_id;

		/// <summary> Unitの参照 [ スピリットアイテム種別(.ID) ]による逆参照 </summary>
		[System.NonSerialized]
		public System.Collections.Generic.List<Unit> Units_by_spirit_item_id;

		/// <summary> QuestRewardSetの参照 [ 報酬アイテム種別1 ]による逆参照 </summary>
		[System.NonSerialized]
		public System.Collections.Generic.List<QuestRewardSet> QuestRewardSets_by_item_1_id;

		/// <summary> QuestTrialRewardSetの参照 [ 報酬アイテム種別1 ]による逆参照 </summary>
		[System.NonSerialized]
		public System.Collections.Generic.List<QuestTrialRewardSet> QuestTrialRewardSets_by_item_1_id;

		/// <summary> Questの参照 [ 開放アイテム種別 ]による逆参照 </summary>
		[System.NonSerialized]
		public System.Collections.Generic.List<Quest> Quests_by_release_item_id;

		/// <summary> Questの参照 [ 消費アイテム1種別 ]による逆参照 </summary>
		[System.NonSerialized]
		public System.Collections.Generic.List<Quest> Quests_by_cost_item_id;
		/// <summary>
		/// Runs once per type, before the first instance is made or the first static member is
		/// used, so the serializer is prepared for Item before any record is read. The
		/// MessagePackMember indices above are the wire order, so renumbering or reusing one breaks
		/// reading existing data. The NonSerialized lists are never read from the data; they stay
		/// null until something outside this class fills them.
		/// </summary>
		static Item ()
		{
			Network.Util.MsgPackManager.PrepareType<Item>();
		}

		/// <summary>
		/// The bundle for every item icon. ShopItem.bundleName returns this for single ITEM
		/// rewards, so it has to stay paired with the names iconAssetName builds.
		/// </summary>
		public static string iconAssetBundleName {
			get {
				return "item_icon";
			}
		}
		/// <summary>
		/// The asset name inside iconAssetBundleName. For example, icon_id 12 gives "item_icon_12".
		/// </summary>
		public string iconAssetName {
			get {
				// CHARACTER_POINT always uses one fixed icon and ignores icon_id.
				switch (type) {
				case ItemType.CHARACTER_POINT:
					return "ico_advent_point";

				default:
					// An icon_id of zero or below means there is no icon, and the result is an
					// empty string rather than "item_icon_0".
					if (0 < icon_id) {
						return "item_icon_" + icon_id;
					}
					return string.Empty;
				}
			}
		}
		/// <summary>
		/// The counter suffix shown after a quantity. Point currencies read as "pt", and every
		/// other type, including ones added later, falls back to "個".
		/// </summary>
		public string GetLabel ()
		{
			switch (this.type) {
			case ItemType.DUNGEON_POINT:
			case ItemType.HUNTERS_GUILD_POINT:
			case ItemType.FRIEND_POINT:
			case ItemType.CHARACTER_POINT:
				return "pt";
			default:
				return "個";
			}
		}
	}
	/// <summary>
	/// ログインボーナス
	/// </summary>
	[System.Serializable]
	public class LoginBonus
	{
		/// <summary> ログインボーナスID </summary>
		[MsgPack.Serialization.MessagePackMember(0)]
		public int id;

		/// <summary> ログインボーナス名 </summary>
		[MsgPack.Serialization.MessagePackMember(1)]
		public string name;

		/// <summary> 開始日時 </summary>
		[MsgPack.Serialization.MessagePackMember(2)]
		public uint start_date;

		/// <summary> 終了日時 </summary>
		[MsgPack.Serialization.MessagePackMember(3)]
		public uint end_date;

		/// <summary> 繰り返しフラグ </summary>
		[MsgPack.Serialization.MessagePackMember(4)]
		public bool repeat;

		/// <summary> 報酬アイテム種別1 </summary>
		[MsgPack.Serialization.MessagePackMember(5)]
		public ShopItemType item_1_type;

		/// <summary> 報酬アイテムID1 </summary>
		[MsgPack.Serialization.MessagePackMember(6)]
		public int item_1_id;

		/// <summary> 報酬個数1 </summary>
		[MsgPack.Serialization.MessagePackMember(7)]
		public int item_1_value;

		/// <summary> 報酬アイテム種別2 </summary>
		[MsgPack.Serialization.MessagePackMember(8)]
		public ShopItemType item_2_type;

		/// <summary> 報酬アイテムID2 </summary>
		[MsgPack.Serialization.MessagePackMember(9)]
		public int item_2_id;

		/// <summary> 報酬個数2 </summary>
		[MsgPack.Serialization.MessagePackMember(10)]
		public int item_2_value;

		/// <summary> 報酬アイテム種別3 </summary>
		[MsgPack.Serialization.MessagePackMember(11)]
		public ShopItemType item_3_type;

		/// <summary> 報酬アイテムID3 </summary>
		[MsgPack.Serialization.MessagePackMember(12)]
		public int item_3_id;

		/// <summary> 報酬個数3 </summary>
		[MsgPack.Serialization.MessagePackMember(13)]
		public int item_3_value;

		/// <summary> 報酬アイテム種別4 </summary>
		[MsgPack.Serialization.MessagePackMember(14)]
		public ShopItemType item_4_type;

		/// <summary> 報酬アイテムID4 </summary>
		[MsgPack.Serialization.MessagePackMember(15)]
		public int item_4_id;

		/// <summary> 報酬個数4 </summary>
		[MsgPack.Serialization.MessagePackMember(16)]
		public int item_4_value;

		/// <summary> 報酬アイテム種別5 </summary>
		[MsgPack.Serialization.MessagePackMember(17)]
		public ShopItemType item_5_type;

		/// <summary> 報酬アイテムID5 </summary>
		[MsgPack.Serialization.MessagePackMember(18)]
		public int item_5_id;

		/// <summary> 報酬個数5 </summary>
		[MsgPack.Serialization.MessagePackMember(19)]
		public int item_5_value;

		/// <summary> 報酬アイテム種別6 </summary>
		[MsgPack.Serialization.MessagePackMember(20)]
		public ShopItemType item_6_type;

		/// <summary> 報酬アイテムID6 </summary>
		[MsgPack.Serialization.MessagePackMember(21)]
		public int item_6_id;

		/// <summary> 報酬個数6 </summary>
		[MsgPack.Serialization.MessagePackMember(22)]
		public int item_6_value;

		/// <summary> 報酬アイテム種別7 </summary>
		[MsgPack.Serialization.MessagePackMember(23)]
		public ShopItemType item_7_type;

		/// <summary> 報酬アイテムID7 </summary>
		[MsgPack.Serialization.MessagePackMember(24)]
		public int item_7_id;

		/// <summary> 報酬個数7 </summary>
		[MsgPack.Serialization.MessagePackMember(25)]
		public int item_7_value;

		/// <summary> 報酬アイテム種別8 </summary>
		[MsgPack.Serialization.MessagePackMember(26)]
		public ShopItemType item_8_type;

		/// <summary> 報酬アイテムID8 </summary>
		[MsgPack.Serialization.MessagePackMember(27)]
		public int item_8_id;

		/// <summary> 報酬個数8 </summary>
		[MsgPack.Serialization.MessagePackMember(28)]
		public int item_8_value;

		/// <summary> 報酬アイテム種別9 </summary>
		[MsgPack.Serialization.MessagePackMember(29)]
		public ShopItemType item_9_type;

		/// <summary> 報酬アイテムID9 </summary>
		[MsgPack.Serialization.MessagePackMember(30)]
		public int item_9_id;

		/// <summary> 報酬個数9 </summary>
		[MsgPack.Serialization.MessagePackMember(31)]
		public int item_9_value;

		/// <summary> 報酬アイテム種別10 </summary>
		[MsgPack.Serialization.MessagePackMember(32)]
		public ShopItemType item_10_type;

		/// <summary> 報酬アイテムID10 </summary>
		[MsgPack.Serialization.MessagePackMember(33)]
		public int item_10_id;

		/// <summary> 報酬個数10 </summary>
		[MsgPack.Serialization.MessagePackMember(34)]
		public int item_10_value;
		/// <summary>
		/// Prepares the serializer for LoginBonus on first use. The ten reward slots are members 5
		/// to 34, three per slot in type, id, value order, so adding a field means taking index 35
		/// or higher.
		/// </summary>
		static LoginBonus ()
		{
			Network.Util.MsgPackManager.PrepareType<LoginBonus>();
		}
	}
	/// <summary>
	/// 幸運の箱「報酬リスト」
	/// </summary>
	[System.Serializable]
	public class LuckyBoxReward
	{
		/// <summary> id </summary>
		[MsgPack.Serialization.MessagePackMember(0)]
		public int id;

		/// <summary> 購入リストマスタid </summary>
		[MsgPack.Serialization.MessagePackMember(1)]
		public int lucky_box_id;

		/// <summary> ログイン日数 </summary>
		[MsgPack.Serialization.MessagePackMember(2)]
		public int login_days;

		/// <summary> 報酬アイテム種別 </summary>
		[MsgPack.Serialization.MessagePackMember(3)]
		public ShopItemType item_type;

		/// <summary> 報酬アイテムID </summary>
		[MsgPack.Serialization.MessagePackMember(4)]
		public int item_id;

		/// <summary> 報酬アイテム数 </summary>
		[MsgPack.Serialization.MessagePackMember(5)]
		public int item_value;

		/// <summary> LuckyBoxの参照 [ 購入リストマスタid ]による逆参照 </summary>
		[System.NonSerialized]
		public LuckyBox LuckyBox;
		/// <summary>
		/// Prepares the serializer for LuckyBoxReward on first use. LuckyBox is not part of the
		/// data; it stays null until linked by lucky_box_id.
		/// </summary>
		static LuckyBoxReward ()
		{
			Network.Util.MsgPackManager.PrepareType<LuckyBoxReward>();
		}
	}
	/// <summary>
	/// 幸運の箱「箱」
	/// </summary>
	[System.Serializable]
	public class LuckyBox
	{
		/// <summary> id </summary>
		[MsgPack.Serialization.MessagePackMember(0)]
		public int id;

		/// <summary> 名称 </summary>
		[MsgPack.Serialization.MessagePackMember(1)]
		public string name;

		/// <summary> 日数 </summary>
		[MsgPack.Serialization.MessagePackMember(2)]
		public int total_days;

		/// <summary> HcShopItemの参照 [ 幸運の箱のid ]による逆参照 </summary>
		[System.NonSerialized]
		public System.Collections.Generic.List<HcShopItem> HcShopItems_by_lucky_box_id;

		/// <summary> LuckyBoxRewardの参照 [ 箱のid ]による逆参照 </summary>
		[System.NonSerialized]
		public System.Collections.Generic.List<LuckyBoxReward> LuckyBoxRewards_by_lucky_box_id;
		/// <summary>
		/// Prepares the serializer for LuckyBox on first use. The two reverse lists stay null until
		/// linked.
		/// </summary>
		static LuckyBox ()
		{
			Network.Util.MsgPackManager.PrepareType<LuckyBox>();
		}
	}
	/// <summary>
	/// プレゼントアイテム
	/// </summary>
	[System.Serializable]
	public class PresentItem
	{
		/// <summary> id </summary>
		[MsgPack.Serialization.MessagePackMember(0)]
		public int id;

		/// <summary> プレゼントのフレーバーテキスト </summary>
		[MsgPack.Serialization.MessagePackMember(1)]
		public string flavor;

		/// <summary> 開始時刻(UTC) </summary>
		[MsgPack.Serialization.MessagePackMember(2)]
		public uint start_date;

		/// <summary> 終了時刻(UTC) </summary>
		[MsgPack.Serialization.MessagePackMember(3)]
		public uint end_date;

		/// <summary> プレゼントの有効日数 </summary>
		[MsgPack.Serialization.MessagePackMember(4)]
		public int life;

		/// <summary> プレゼントに含まれる報酬アイテムの種別(1~3) </summary>
		[MsgPack.Serialization.MessagePackMember(5)]
		public ShopItemType item_1_type;

		/// <summary> プレゼントに含まれる報酬アイテムのID(1~3) </summary>
		[MsgPack.Serialization.MessagePackMember(6)]
		public int item_1_id;

		/// <summary> プレゼントに含まれる報酬アイテム個数(1~3) </summary>
		[MsgPack.Serialization.MessagePackMember(7)]
		public int item_1_value;

		/// <summary> プレゼントに含まれる報酬アイテムの種別(1~3) </summary>
		[MsgPack.Serialization.MessagePackMember(8)]
		public ShopItemType item_2_type;

		/// <summary> プレゼントに含まれる報酬アイテムのID(1~3) </summary>
		[MsgPack.Serialization.MessagePackMember(9)]
		public int item_2_id;

		/// <summary> プレゼントに含まれる報酬アイテム個数(1~3) </summary>
		[MsgPack.Serialization.MessagePackMember(10)]
		public int item_2_value;

		/// <summary> プレゼントに含まれる報酬アイテムの種別(1~3) </summary>
		[MsgPack.Serialization.MessagePackMember(11)]
		public ShopItemType item_3_type;

		/// <summary> プレゼントに含まれる報酬アイテムのID(1~3) </summary>
		[MsgPack.Serialization.MessagePackMember(12)]
		public int item_3_id;

		/// <summary> プレゼントに含まれる報酬アイテム個数(1~3) </summary>
		[MsgPack.Serialization.MessagePackMember(13)]
		public int item_3_value;
		/// <summary>
		/// Prepares the serializer for PresentItem on first use. start_date and end_date are
		/// unsigned, so they cannot hold a value below zero.
		/// </summary>
		static PresentItem ()
		{
			Network.Util.MsgPackManager.PrepareType<PresentItem>();
		}
	}
	/// <summary>
	/// ショップアイテム特別価格情報
	/// </summary>
	[System.Serializable]
	public class ShopItemDiscount
	{
		/// <summary> ID </summary>
		[MsgPack.Serialization.MessagePackMember(0)]
		public int id;

		/// <summary> ショップアイテムのID </summary>
		[MsgPack.Serialization.MessagePackMember(1)]
		public int shop_item_id;

		/// <summary> 開始時刻(UTC) </summary>
		[MsgPack.Serialization.MessagePackMember(2)]
		public uint start_date;

		/// <summary> 終了時刻(UTC) </summary>
		[MsgPack.Serialization.MessagePackMember(3)]
		public uint end_date;

		/// <summary> 特別価格 </summary>
		[MsgPack.Serialization.MessagePackMember(4)]
		public int price_value;

		/// <summary> シールアイコン </summary>
		[MsgPack.Serialization.MessagePackMember(5)]
		public int seal;
		/// <summary>
		/// Prepares the serializer for ShopItemDiscount on first use. Here seal is an int, while
		/// ShopItem.seal is a string.
		/// </summary>
		static ShopItemDiscount ()
		{
			Network.Util.MsgPackManager.PrepareType<ShopItemDiscount>();
		}
	}
	/// <summary>
	/// 商品
	/// </summary>
	[System.Serializable]
	public class ShopItem
	{
		/// <summary> ID </summary>
		[MsgPack.Serialization.MessagePackMember(0)]
		public int id;

		/// <summary> ShopSpecのID </summary>
		[MsgPack.Serialization.MessagePackMember(1)]
		public int shop_id;

		/// <summary> 商品名 </summary>
		[MsgPack.Serialization.MessagePackMember(2)]
		public string name;

		/// <summary> 商品アイコンのリソース名 </summary>
		[MsgPack.Serialization.MessagePackMember(3)]
		public string icon_id;

		/// <summary> 開始時刻(UTC) </summary>
		[MsgPack.Serialization.MessagePackMember(4)]
		public uint start_date;

		/// <summary> 終了時刻(UTC) </summary>
		[MsgPack.Serialization.MessagePackMember(5)]
		public uint end_date;

		/// <summary> 販売開始後の商品スタートまでの日数 </summary>
		[MsgPack.Serialization.MessagePackMember(6)]
		public int start_period_days;

		/// <summary> 販売数 </summary>
		[MsgPack.Serialization.MessagePackMember(7)]
		public int saleble_num;

		/// <summary> 商品ソート順 </summary>
		[MsgPack.Serialization.MessagePackMember(8)]
		public int sort;

		/// <summary> 価格アイテム種別 </summary>
		[MsgPack.Serialization.MessagePackMember(9)]
		public ShopItemType price_item_type;

		/// <summary> 価格アイテムID </summary>
		[MsgPack.Serialization.MessagePackMember(10)]
		public int price_item_id;

		/// <summary> 価格アイテム数 </summary>
		[MsgPack.Serialization.MessagePackMember(11)]
		public int price_value;

		/// <summary> セールアイコン </summary>
		[MsgPack.Serialization.MessagePackMember(12)]
		public string seal;

		/// <summary> ダイヤルガチャ購入オプションの商品グループ </summary>
		[MsgPack.Serialization.MessagePackMember(13)]
		public int dairy_lottery_group;

		/// <summary> ダイヤルガチャ購入オプションで表示される確率 </summary>
		[MsgPack.Serialization.MessagePackMember(14)]
		public int dairy_lottery_weight;

		/// <summary> 購入報酬アイテムの種別(1~6) </summary>
		[MsgPack.Serialization.MessagePackMember(15)]
		public ShopItemType item_1_type;

		/// <summary> 購入報酬アイテムのID(1~6) </summary>
		[MsgPack.Serialization.MessagePackMember(16)]
		public int item_1_id;

		/// <summary> 購入報酬アイテム個数(1~6) </summary>
		[MsgPack.Serialization.MessagePackMember(17)]
		public int item_1_value;

		/// <summary> 購入報酬アイテムの種別(1~6) </summary>
		[MsgPack.Serialization.MessagePackMember(18)]
		public ShopItemType item_2_type;

		/// <summary> 購入報酬アイテムのID(1~6) </summary>
		[MsgPack.Serialization.MessagePackMember(19)]
		public int item_2_id;

		/// <summary> 購入報酬アイテム個数(1~6) </summary>
		[MsgPack.Serialization.MessagePackMember(20)]
		public int item_2_value;

		/// <summary> 購入報酬アイテムの種別(1~6) </summary>
		[MsgPack.Serialization.MessagePackMember(21)]
		public ShopItemType item_3_type;

		/// <summary> 購入報酬アイテムのID(1~6) </summary>
		[MsgPack.Serialization.MessagePackMember(22)]
		public int item_3_id;

		/// <summary> 購入報酬アイテム個数(1~6) </summary>
		[MsgPack.Serialization.MessagePackMember(23)]
		public int item_3_value;

		/// <summary> 購入報酬アイテムの種別(1~6) </summary>
		[MsgPack.Serialization.MessagePackMember(24)]
		public ShopItemType item_4_type;

		/// <summary> 購入報酬アイテムのID(1~6) </summary>
		[MsgPack.Serialization.MessagePackMember(25)]
		public int item_4_id;

		/// <summary> 購入報酬アイテム個数(1~6) </summary>
		[MsgPack.Serialization.MessagePackMember(26)]
		public int item_4_value;

		/// <summary> 購入報酬アイテムの種別(1~6) </summary>
		[MsgPack.Serialization.MessagePackMember(27)]
		public ShopItemType item_5_type;

		/// <summary> 購入報酬アイテムのID(1~6) </summary>
		[MsgPack.Serialization.MessagePackMember(28)]
		public int item_5_id;

		/// <summary> 購入報酬アイテム個数(1~6) </summary>
		[MsgPack.Serialization.MessagePackMember(29)]
		public int item_5_value;

		/// <summary> 購入報酬アイテムの種別(1~6) </summary>
		[MsgPack.Serialization.MessagePackMember(30)]
		public ShopItemType item_6_type;

		/// <summary> 購入報酬アイテムのID(1~6) </summary>
		[MsgPack.Serialization.MessagePackMember(31)]
		public int item_6_id;

		/// <summary> 購入報酬アイテム個数(1~6) </summary>
		[MsgPack.Serialization.MessagePackMember(32)]
		public int item_6_value;

		/// <summary> ShopSpecの参照 [ ShopSpecのID ]による逆参照 </summary>
		[System.NonSerialized]
		public ShopSpec Shop;
		/// <summary>
		/// Prepares the serializer for ShopItem on first use. Shop stays null until linked by
		/// shop_id.
		/// </summary>
		static ShopItem ()
		{
			Network.Util.MsgPackManager.PrepareType<ShopItem>();
		}

		/// <summary>
		/// Chooses which asset bundle iconId is looked up in. The two properties have to branch the
		/// same way, or the name ends up searched in the wrong bundle.
		/// </summary>
		public string bundleName {
			get {
				// Any positive second reward id makes the product a bundle product. Its image then
				// comes from "shop_image" whatever item_1_type is, and zero or below counts as no
				// second reward.
				if (0 < item_2_id)
					return "shop_image";

				switch (item_1_type) {
				case ShopItemType.EQUIPMENT:
					return Equipment.iconAssetBundleName;

				// HC and SC share the common bundle. iconId gives them fixed names ("ico_gem",
				// "ico_gold") and never uses item_1_id.
				case ShopItemType.HC:
					return "common_icon";

				case ShopItemType.ITEM:
					return Item.iconAssetBundleName;

				case ShopItemType.SC:
					return "common_icon";

				case ShopItemType.UNIT:
					return "chara_icon";

				// Any other reward type gets an empty bundle name. iconId returns empty in the
				// same cases.
				default:
					return string.Empty;
				}
			}
		}

		/// <summary>
		/// The asset name inside bundleName. For a bundle product it is the icon_id string as
		/// stored. Otherwise it is derived from the first reward.
		/// </summary>
		public string iconId {
			get {
				//2つ以上の場合
				if (0 < item_2_id)
					return icon_id;

				// EQUIPMENT, ITEM and UNIT look up item_1_id in their master tables and read the
				// result directly. The id therefore has to exist in that table.
				switch (item_1_type) {
				case ShopItemType.EQUIPMENT:
					var equipment = Equipments.GetById (item_1_id);
					return equipment.iconAssetName;

				case ShopItemType.HC:
					return "ico_gem";

				case ShopItemType.ITEM:
					var item = Items.GetById (item_1_id);
					return item.iconAssetName;

				case ShopItemType.SC:
					return "ico_gold";

				// Unit icons are named after the model. For example, a model_name of "abc" gives
				// "ico_s_abc".
				case ShopItemType.UNIT:
					var unit = Units.GetById (item_1_id);
					return "ico_s_" + unit.model_name;

				default:
					return string.Empty;
				}
			}
		}

		/// <summary>
		/// The output includes bundleName and iconId. So calling this runs the same master lookups
		/// as those properties, and is subject to the same need for item_1_id to resolve.
		/// </summary>
		public override string ToString ()
		{
			return string.Format ("[ShopItem: id={0}, shop_id={1}, start_date={2}, end_date={3}, saleble_num={4}, sort={5}, price_item_type={6}, price_item_id={7}, price_value={8}, seal={9}, dairy_lottery_group={10}, dairy_lottery_weight={11}, item_1_type={12}, item_1_id={13}, item_1_value={14}, item_2_type={15}, item_2_id={16}, item_2_value={17}, item_3_type={18}, item_3_id={19}, item_3_value={20}, item_4_type={21}, item_4_id={22}, item_4_value={23}, item_5_type={24}, item_5_id={25}, item_5_value={26}, item_6_type={27}, item_6_id={28}, item_6_value={29}, name={30}, icon_id={31}, bundleName={32}, iconId={33}]", id, shop_id, start_date, end_date, saleble_num, sort, price_item_type, price_item_id, price_value, seal, dairy_lottery_group, dairy_lottery_weight, item_1_type, item_1_id, item_1_value, item_2_type, item_2_id, item_2_value, item_3_type, item_3_id, item_3_value, item_4_type, item_4_id, item_4_value, item_5_type, item_5_id, item_5_value, item_6_type, item_6_id, item_6_value, name, icon_id, bundleName, iconId);
		}
	}
	/// <summary>
	/// ショップ
	/// </summary>
	[System.Serializable]
	public class ShopSpec
	{
		/// <summary> ID </summary>
		[MsgPack.Serialization.MessagePackMember(0)]
		public int id;

		/// <summary> ショップ名 </summary>
		[MsgPack.Serialization.MessagePackMember(1)]
		public string name;

		/// <summary> ショップ順番 </summary>
		[MsgPack.Serialization.MessagePackMember(2)]
		public int sort;

		/// <summary> ショップ種別 </summary>
		[MsgPack.Serialization.MessagePackMember(3)]
		public ShopType type;

		/// <summary> アイコン </summary>
		[MsgPack.Serialization.MessagePackMember(4)]
		public int icon;

		/// <summary> HcShopItemの参照 [ ショップのID ]による逆参照 </summary>
		[System.NonSerialized]
		public System.Collections.Generic.List<HcShopItem> HcShopItems_by_shop_id;

		/// <summary> ShopItemの参照 [ ショップのID ]による逆参照 </summary>
		[System.NonSerialized]
		public System.Collections.Generic.List<ShopItem> ShopItems_by_shop_id;
		/// <summary>
		/// Prepares the serializer for ShopSpec on first use. Both item lists stay null until
		/// linked.
		/// </summary>
		static ShopSpec ()
		{
			Network.Util.MsgPackManager.PrepareType<ShopSpec>();
		}
	}
	/// <summary>
	/// ユニットスキル_アクティブ
	/// </summary>
	[System.Serializable]
	public class UnitActiveSkill
	{
		/// <summary> ID </summary>
		[MsgPack.Serialization.MessagePackMember(0)]
		public int id;

		/// <summary> スキル名 </summary>
		[MsgPack.Serialization.MessagePackMember(1)]
		public string name;

		/// <summary> スキル種別 </summary>
		[MsgPack.Serialization.MessagePackMember(2)]
		public int skill_type;

		/// <summary> 条件スクリプトNo.1 </summary>
		[MsgPack.Serialization.MessagePackMember(3)]
		public int cond_script_1;

		/// <summary> 条件引数No.1 </summary>
		[MsgPack.Serialization.MessagePackMember(4)]
		public int cond_arg_1;

		/// <summary> スクリプトNo.1 </summary>
		[MsgPack.Serialization.MessagePackMember(5)]
		public int script_1;

		/// <summary> 引数No.1 </summary>
		[MsgPack.Serialization.MessagePackMember(6)]
		public int args_1;

		/// <summary> 条件スクリプトNo.2 </summary>
		[MsgPack.Serialization.MessagePackMember(7)]
		public int cond_script_2;

		/// <summary> 条件引数No.2 </summary>
		[MsgPack.Serialization.MessagePackMember(8)]
		public int cond_arg_2;

		/// <summary> スクリプトNo.2 </summary>
		[MsgPack.Serialization.MessagePackMember(9)]
		public int script_2;

		/// <summary> 引数No.2 </summary>
		[MsgPack.Serialization.MessagePackMember(10)]
		public int args_2;

		/// <summary> 条件スクリプトNo.3 </summary>
		[MsgPack.Serialization.MessagePackMember(11)]
		public int cond_script_3;

		/// <summary> 条件引数No.3 </summary>
		[MsgPack.Serialization.MessagePackMember(12)]
		public int cond_arg_3;

		/// <summary> スクリプトNo.3 </summary>
		[MsgPack.Serialization.MessagePackMember(13)]
		public int script_3;

		/// <summary> 引数No.3 </summary>
		[MsgPack.Serialization.MessagePackMember(14)]
		public int args_3;

		/// <summary> 条件スクリプトNo.4 </summary>
		[MsgPack.Serialization.MessagePackMember(15)]
		public int cond_script_4;

		/// <summary> 条件引数No.4 </summary>
		[MsgPack.Serialization.MessagePackMember(16)]
		public int cond_arg_4;

		/// <summary> スクリプトNo.4 </summary>
		[MsgPack.Serialization.MessagePackMember(17)]
		public int script_4;

		/// <summary> 引数No.4 </summary>
		[MsgPack.Serialization.MessagePackMember(18)]
		public int args_4;

		/// <summary> シネマスクリプトリソース名 </summary>
		[MsgPack.Serialization.MessagePackMember(19)]
		public string cinema_script;

		/// <summary> スキル演出番号 </summary>
		[MsgPack.Serialization.MessagePackMember(20)]
		public int vfx;

		/// <summary> 被攻撃者側演出 </summary>
		[MsgPack.Serialization.MessagePackMember(21)]
		public int reciever_vfx;

		/// <summary> アニメーションタイプ </summary>
		[MsgPack.Serialization.MessagePackMember(22)]
		public int anim_type;

		/// <summary> モーション番号 </summary>
		[MsgPack.Serialization.MessagePackMember(23)]
		public int motion_id;

		/// <summary> スキル範囲 </summary>
		[MsgPack.Serialization.MessagePackMember(24)]
		public int area;

		/// <summary> 範囲内の対象数 </summary>
		[MsgPack.Serialization.MessagePackMember(25)]
		public int area_volume;

		/// <summary> 端の対象者のみ </summary>
		[MsgPack.Serialization.MessagePackMember(26)]
		public bool area_edgeonly;

		/// <summary> 効果対象 </summary>
		[MsgPack.Serialization.MessagePackMember(27)]
		public int target;

		/// <summary> 反撃可 </summary>
		[MsgPack.Serialization.MessagePackMember(28)]
		public bool can_counter;

		/// <summary> 回避可 </summary>
		[MsgPack.Serialization.MessagePackMember(29)]
		public bool can_avoid;

		/// <summary> 防御可 </summary>
		[MsgPack.Serialization.MessagePackMember(30)]
		public bool can_block;

		/// <summary> 会心発動率補正 </summary>
		[MsgPack.Serialization.MessagePackMember(31)]
		public int critical_rate;

		/// <summary> 会心会心可 </summary>
		[MsgPack.Serialization.MessagePackMember(32)]
		public bool can_critical;

		/// <summary> クールタイム </summary>
		[MsgPack.Serialization.MessagePackMember(33)]
		public int cooling_time;

		/// <summary> スキルコスト </summary>
		[MsgPack.Serialization.MessagePackMember(34)]
		public int mp_cost;

		/// <summary> 待機ターン数 </summary>
		[MsgPack.Serialization.MessagePackMember(35)]
		public int num_wait_turn;

		/// <summary> 追加判定条件 </summary>
		[MsgPack.Serialization.MessagePackMember(36)]
		public UnitSkillAreaCondition area_condition;

		/// <summary> 説明文 </summary>
		[MsgPack.Serialization.MessagePackMember(37)]
		public string description;

		/// <summary> UnitSkillTypeの参照 [ スキル種別 ]による逆参照 </summary>
		[System.NonSerialized]
		public UnitSkillType SkillType;

		/// <summary> UnitSkillScriptの参照 [ スクリプトNo.1 ]による逆参照 </summary>
		[System.NonSerialized]
		public UnitSkillScript Script1;

		/// <summary> UnitSkillScriptの参照 [ スクリプトNo.2 ]による逆参照 </summary>
		[System.NonSerialized]
		public UnitSkillScript Script2;

		/// <summary> UnitSkillScriptの参照 [ スクリプトNo.3 ]による逆参照 </summary>
		[System.NonSerialized]
		public UnitSkillScript Script3;

		/// <summary> UnitSkillScriptの参照 [ スクリプトNo.4 ]による逆参照 </summary>
		[System.NonSerialized]
		public UnitSkillScript Script4;

		/// <summary> UnitSkillAreaの参照 [ スキル範囲 ]による逆参照 </summary>
		[System.NonSerialized]
		public UnitSkillArea Area;

		/// <summary> UnitSkillTargetの参照 [ 効果対象 ]による逆参照 </summary>
		[System.NonSerialized]
		public UnitSkillTarget Target;

		/// <summary> UnitSkillConditionの参照 [ 条件スクリプトNo.1 ]による逆参照 </summary>
		[System.NonSerialized]
		public UnitSkillCondition CondScript1;

		/// <summary> UnitSkillConditionの参照 [ 条件スクリプトNo.2 ]による逆参照 </summary>
		[System.NonSerialized]
		public UnitSkillCondition CondScript2;

		/// <summary> UnitSkillConditionの参照 [ 条件スクリプトNo.3 ]による逆参照 </summary>
		[System.NonSerialized]
		public UnitSkillCondition CondScript3;

		/// <summary> UnitSkillConditionの参照 [ 条件スクリプトNo.4 ]による逆参照 </summary>
		[System.NonSerialized]
		public UnitSkillCondition CondScript4;

		/// <summary> UnitSkillVfxの参照 [ スキル演出番号 ]による逆参照 </summary>
		[System.NonSerialized]
		public UnitSkillVfx Vfx;

		/// <summary> UnitSkillAnimationの参照 [ アニメーションタイプ ]による逆参照 </summary>
		[System.NonSerialized]
		public UnitSkillAnimation AnimType;

		/// <summary> UnitSkillVfxの参照 [ 被攻撃者側演出 ]による逆参照 </summary>
		[System.NonSerialized]
		public UnitSkillVfx RecieverVfx;

		/// <summary> UnitMotionの参照 [ モーション番号 ]による逆参照 </summary>
		[System.NonSerialized]
		public UnitMotion Motion;

		/// <summary> Unitの参照 [ 通常アタックスキル(.ID) ]による逆参照 </summary>
		[System.NonSerialized]
		public System.Collections.Generic.List<Unit> Units_by_normal_skill_id;

		/// <summary> Unitの参照 [ アクティブスキル１番目(.ID) ]による逆参照 </summary>
		[System.NonSerialized]
		public System.Collections.Generic.List<Unit> Units_by_active_skill_1_id;

		/// <summary> Unitの参照 [ アクティブスキル２番目(.ID) ]による逆参照 </summary>
		[System.NonSerialized]
		public System.Collections.Generic.List<Unit> Units_by_active_skill_2_id;
		/// <summary>
		/// Prepares the serializer for UnitActiveSkill on first use. Each script_N, cond_script_N
		/// and the other ids above only hold numbers; the NonSerialized references stay null until
		/// linked.
		/// </summary>
		static UnitActiveSkill ()
		{
			Network.Util.MsgPackManager.PrepareType<UnitActiveSkill>();
		}

		/// <summary>
		/// The skill name and its description on two lines, joined by the platform newline. A null
		/// name or description just adds nothing to that line.
		/// </summary>
		public string footerDescriptionText {
			get {
				return name + System.Environment.NewLine + description;
			}
		}
	}
	/// <summary>
	/// ユニットオートスキルの配置アイコン
	/// </summary>
	[System.Serializable]
	public class UnitAutoSkillIcon
	{
		/// <summary> id </summary>
		[MsgPack.Serialization.MessagePackMember(0)]
		public int id;

		/// <summary> 使用するアイコンアセット名 </summary>
		[MsgPack.Serialization.MessagePackMember(1)]
		public string icon_name;

		/// <summary> ゾーン番号 </summary>
		[MsgPack.Serialization.MessagePackMember(2)]
		public int zone_id;

		/// <summary> UnitAutoSkillの参照 [ アイコンid ]による逆参照 </summary>
		[System.NonSerialized]
		public System.Collections.Generic.List<UnitAutoSkill> UnitAutoSkills_by_icon_id;
		/// <summary>
		/// Prepares the serializer for UnitAutoSkillIcon on first use.
		/// </summary>
		static UnitAutoSkillIcon ()
		{
			Network.Util.MsgPackManager.PrepareType<UnitAutoSkillIcon>();
		}
	}
	/// <summary>
	/// ユニットオートスキルの発動タイミング
	/// </summary>
	[System.Serializable]
	public class UnitAutoSkillTiming
	{
		/// <summary> メソッドID </summary>
		[MsgPack.Serialization.MessagePackMember(0)]
		public int method_id;

		/// <summary> 名前 </summary>
		[MsgPack.Serialization.MessagePackMember(1)]
		public string name;

		/// <summary> UnitAutoSkillの参照 [ 発動タイミング ]による逆参照 </summary>
		[System.NonSerialized]
		public System.Collections.Generic.List<UnitAutoSkill> UnitAutoSkills_by_timing;
		/// <summary>
		/// Prepares the serializer for UnitAutoSkillTiming on first use. Its key member is
		/// method_id, not id.
		/// </summary>
		static UnitAutoSkillTiming ()
		{
			Network.Util.MsgPackManager.PrepareType<UnitAutoSkillTiming>();
		}
	}
}
