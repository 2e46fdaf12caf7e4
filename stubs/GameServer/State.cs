// Stands in for the game server's store and rules: accounts, sessions, each user's data, the master data, rewards, stamina and levels.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;
using Master.Entity;
using Master.Util;
using Network.Api;
using Network.Util;

namespace GameServer
{
    public class Account
    {
        public long Id;
        public string AuthCode, Session, TransferCode, TransferPassword, PushToken;
        public UserData Data;
        public long Day;
        public int BattleDeck;
        public readonly HashSet<int> DoneTasks = new HashSet<int>();
        public long Seq = 1;
        public readonly List<HcAddLog> HcAdds = new List<HcAddLog>();
        public readonly List<HcSpendLog> HcSpends = new List<HcSpendLog>();
        public readonly Dictionary<string, PurchaseTransactionStatus> Purchases = new Dictionary<string, PurchaseTransactionStatus>();
        public readonly Dictionary<string, int> PurchaseItems = new Dictionary<string, int>();

        public User User { get { return Data.user; } }

        public long NextId()
        {
            return Id * 1000000 + Seq++;
        }
    }

    // One API call: the caller, its meta, the response being filled and what the call granted.
    public class Call
    {
        public readonly State State;
        public Account Acc;
        public readonly RequestHeader Meta;
        public readonly object Resp;
        public readonly List<RewardItem> Overflow = new List<RewardItem>();
        public readonly List<UnitEvolutionResult> Evolutions = new List<UnitEvolutionResult>();
        public readonly List<UnitConversionResult> Conversions = new List<UnitConversionResult>();

        public Call(State state, Account acc, RequestHeader meta, object resp)
        {
            State = state;
            Acc = acc;
            Meta = meta;
            Resp = resp;
        }
    }

    public partial class State
    {
        public readonly JsonObject M;
        public readonly TransferData Tables;
        public readonly byte[] MasterBytes;
        public string MasterVersion, AssetVersion = "1";
        public MaintenanceSetting Maintenance;
        public long TimeOffset;
        public readonly Dictionary<long, Account> Users = new Dictionary<long, Account>();
        public readonly Dictionary<string, Account> Auth = new Dictionary<string, Account>();
        public readonly Dictionary<string, Account> Sessions = new Dictionary<string, Account>();
        public readonly Random Rng = new Random(1);
        long nextUserId = 100001;

        public State()
        {
            string text;
            using (var s = typeof(State).Assembly.GetManifestResourceStream("master.json"))
            using (var r = new StreamReader(s))
            {
                text = r.ReadToEnd();
            }
            M = JsonNode.Parse(text).AsObject();
            MasterVersion = (string)M["version"];
            var opts = new JsonSerializerOptions { IncludeFields = true, NumberHandling = JsonNumberHandling.AllowReadingFromString };
            opts.Converters.Add(new JsonStringEnumConverter());
            Tables = JsonSerializer.Deserialize<TransferData>(text, opts);
            foreach (var f in typeof(TransferData).GetFields().Where(f => f.FieldType.IsArray && f.GetValue(Tables) == null))
            {
                f.SetValue(Tables, Array.CreateInstance(f.FieldType.GetElementType(), 0));
            }
            MasterBytes = SerializationUtil.Pack(Tables, SerializeType.MsgPackCliArray);
        }

        public uint Now { get { return (uint)(DateTimeOffset.UtcNow.ToUnixTimeSeconds() + TimeOffset); } }

        // master rows as JSON objects, read by field name
        public IEnumerable<JsonObject> Rows(string table)
        {
            return M[table] is JsonArray a ? a.Select(n => n.AsObject()) : Enumerable.Empty<JsonObject>();
        }

        public JsonObject Row(string table, int id)
        {
            return Rows(table).FirstOrDefault(r => I(r, "id") == id);
        }

        public static int I(JsonObject r, string k)
        {
            var n = r == null ? null : r[k] as JsonValue;
            if (n == null) return 0;
            var kind = n.GetValueKind();
            if (kind == JsonValueKind.Number) return (int)double.Parse(n.ToJsonString(), CultureInfo.InvariantCulture);
            if (kind == JsonValueKind.True) return 1;
            return kind == JsonValueKind.String && int.TryParse((string)n, out var i) ? i : 0;
        }

        public static string S(JsonObject r, string k)
        {
            var n = r == null ? null : r[k] as JsonValue;
            return n == null ? string.Empty : n.TryGetValue<string>(out var s) ? s : n.ToString();
        }

        public static T E<T>(JsonObject r, string k) where T : struct, Enum
        {
            var s = S(r, k);
            return Enum.TryParse<T>(s, out var v) ? v : default(T);
        }

        public int Const(string name)
        {
            return I(Rows("consts").FirstOrDefault(r => S(r, "name") == name), "value_int");
        }

        public static T[] Add<T>(T[] a, T x)
        {
            return (a ?? new T[0]).Append(x).ToArray();
        }

        public Account Signup()
        {
            var a = new Account { Id = nextUserId++, AuthCode = Guid.NewGuid().ToString("N"), Day = Now / 86400 };
            var lv = Rows("player_exp_tables").First();
            var u = new User
            {
                user_id = a.Id, display_id = a.Id.ToString("000000000"), user_name = string.Empty, level = 1, stamina_max = I(lv, "stamina_max"),
                arena_stamina = Const("ARENA_STAMINA_MAX"), dungeon_stamina = Const("DUNGEON_STAMINA_MAX"), hunter_rank = 1, follow_max = I(lv, "follow_max"),
                friend_code = (100000000 + a.Id * 7919 % 900000000).ToString(), equipment_max = 100, gamestarted_at = Now, information_updated_at = Now,
            };
            var d = new UserData { user = u, user_lock = new UserLock { flags = new int[0] }, user_arena_deck = new UserArenaDeck { user_unit_ids = new long[0] }, user_score = new UserScore { max_arena_rank_name = string.Empty } };
            foreach (var f in typeof(UserData).GetFields().Where(f => f.FieldType.IsArray))
            {
                f.SetValue(d, Array.CreateInstance(f.FieldType.GetElementType(), 0));
            }
            a.Data = d;
            var call = new Call(this, a, null, null);
            foreach (var r in Rows("initial_data"))
            {
                if (I(r, "quest_id") != 0) OpenQuest(a, I(r, "quest_id"));
                if (I(r, "unit_id") != 0) Give(call, ShopItemType.UNIT, I(r, "unit_id"), 1);
                if (I(r, "item_id") != 0) Give(call, ShopItemType.ITEM, I(r, "item_id"), I(r, "item_value"));
                if (I(r, "equipment_id") != 0) Give(call, ShopItemType.EQUIPMENT, I(r, "equipment_id"), Math.Max(1, I(r, "equipment_value")));
                u.gold += I(r, "sc_value");
            }
            d.user_decks = Enumerable.Range(1, 3).Select(i => new UserDeck { deck_id = i, name = "Party " + i, user_unit_ids = d.user_units.Select(x => x.user_unit_id).Concat(new long[5]).Take(5).ToArray() }).ToArray();
            d.user_arena_deck.user_unit_ids = d.user_decks[0].user_unit_ids.ToArray(); // five slots, as the party views read them
            d.user_battle = NoBattle();
            d.user_arena_battle = NoArenaBattle();
            d.user_login_bonuses = Rows("login_bonuses").Select(r => new UserLoginBonus { login_bonus_id = I(r, "id"), login_days = 1 }).ToArray();
            d.user_missions = Rows("missions").Where(r => I(r, "initial_open") != 0).Select(r => new UserMission { mission_id = I(r, "id"), condition_value = I(r, "rule_value"), status = UserMissionStatusType.ENABLE }).ToArray();
            d.user_hunter_tasks = Rows("hunter_tasks").Where(r => I(r, "premise_hunter_rank") <= 1 && I(r, "premise_quest_id") == 0)
                .Select(r => new UserHunterTask { hunter_task_id = I(r, "id"), area_id = I(r, "area_id"), quest_count = Enumerable.Range(1, 8).Count(i => I(r, "quest_" + i + "_id") != 0), status = UserHunterTaskStatusType.ENABLE }).ToArray();
            Progress(a, MissionRuleType.LOGIN_DAYS, 1);
            d.user_gachas = Rows("gacha_courses").Select(r => new UserGacha { gacha_course_id = I(r, "id"), gacha_spec_id = I(r, "gacha_spec_id") }).ToArray();
            d.user_shop_items = Rows("shop_items").Select(r => new UserShopItem { shop_item_id = I(r, "id") }).ToArray();
            d.user_hc_shop_items = Rows("hc_shop_items").Select(r => new UserHcShopItem { hc_shop_item_id = I(r, "id"), price_apple = 120, price_google = 120, pricing_code_apple = "JPY", pricing_code_google = "JPY", product_id_apple = S(r, "item_code_apple"), product_id_google = S(r, "item_code_google"), enable = true }).ToArray();
            d.user_banners = Rows("gacha_specs").Select(r => new UserBanner { id = I(r, "id"), sort = I(r, "sort"), asset_id = S(r, "banner_id"), end_date = (uint)I(r, "end_date"), param_1 = "SCENE_PATH", param_2 = "/Gacha", param_4 = "1" }).ToArray();
            d.user_arena = new UserArena { arena_spec_id = I(Rows("arena_specs").FirstOrDefault(), "id"), rank = 1, tier = 1, status = ArenaStatusType.OPENED };
            SendPresent(a, 1);
            Users[a.Id] = a;
            Auth[a.AuthCode] = a;
            return a;
        }

        public static UserBattle NoBattle()
        {
            return new UserBattle { drop_table = new RewardItem[0], drop_rare_flags = new bool[0], units = new BattleUnit[0], enemies = new BattleUnit[0] };
        }

        public static UserArenaBattle NoArenaBattle()
        {
            return new UserArenaBattle { stage_id = string.Empty, opponents_name = string.Empty, units = new BattleUnit[0], enemies = new BattleUnit[0], opponents_arena_info = new UserArena() };
        }

        public void SendPresent(Account a, int presentItemId)
        {
            var p = Row("present_items", presentItemId);
            for (int i = 1; i <= 3; i++)
            {
                if (E<ShopItemType>(p, "item_" + i + "_type") != ShopItemType.NONE)
                {
                    AddPresent(a, presentItemId, S(p, "flavor"), new RewardItem((int)E<ShopItemType>(p, "item_" + i + "_type"), I(p, "item_" + i + "_id"), I(p, "item_" + i + "_value")), (uint)(I(p, "life") * 86400));
                }
            }
        }

        public void AddPresent(Account a, int presentItemId, string flavor, RewardItem item, uint life = 30 * 86400)
        {
            a.Data.user_presents = Add(a.Data.user_presents, new UserPresent { user_present_id = a.NextId(), present_item_id = presentItemId, flavor = flavor, item = item, created_at = Now, expired_at = Now + life });
        }

        public void OpenQuest(Account a, int questId)
        {
            var q = Row("quests", questId);
            if (q == null || a.Data.user_quests.Any(x => x.quest_id == questId)) return;
            a.Data.user_quests = Add(a.Data.user_quests, new UserQuest { quest_id = questId, display = true, clear_trials = new bool[3] });
            OpenSpot(a, Row("area_spots", I(q, "area_spot_id")));
        }

        // A unit's character quests open when the user holds it at the quest's level.
        public void OpenCharacterQuests(Account a, UserUnit uu)
        {
            var unit = Row("units", uu.unit_id);
            for (int i = 1; i <= 3; i++) if (I(unit, "character_quest_" + i + "_id") != 0 && uu.level >= I(unit, "character_quest_" + i + "_level")) OpenQuest(a, I(unit, "character_quest_" + i + "_id"));
        }

        void OpenSpot(Account a, JsonObject spot)
        {
            if (spot == null) return;
            if (!a.Data.user_area_spots.Any(x => x.area_spot_id == I(spot, "id"))) a.Data.user_area_spots = Add(a.Data.user_area_spots, new UserAreaSpot { area_spot_id = I(spot, "id") });
            if (!a.Data.user_areas.Any(x => x.area_id == I(spot, "area_id"))) a.Data.user_areas = Add(a.Data.user_areas, new UserArea { area_id = I(spot, "area_id") });
            if (!a.Data.user_worlds.Any(x => x.world_id == I(spot, "world_id"))) a.Data.user_worlds = Add(a.Data.user_worlds, new UserWorld { world_id = I(spot, "world_id") });
        }

        // The first clear of a mode's unlock quest opens the mode (its lock flag) and its spots on the map.
        public void UnlockModes(Account a, int questId)
        {
            foreach (var (name, flag, type) in new[] { ("ARENA", LockType.Arena, AreaSpotType.ARENA), ("DUNGEON", LockType.Dungeon, AreaSpotType.DUNGEON), ("GUILD", LockType.HunterGuild, AreaSpotType.GUILD) })
            {
                if (Const(name + "_UNLOCK_QUEST_ID") != questId || a.Data.user_lock.flags.Contains((int)flag)) continue;
                a.Data.user_lock.flags = Add(a.Data.user_lock.flags, (int)flag);
                foreach (var spot in Rows("area_spots").Where(r => E<AreaSpotType>(r, "type") == type)) OpenSpot(a, spot);
            }
        }

        // The day roll: login days for login bonuses and lucky boxes, daily missions reset.
        public void Tick(Account a)
        {
            long day = Now / 86400;
            if (a.Day == day) return;
            a.Day = day;
            foreach (var b in a.Data.user_login_bonuses) b.login_days++;
            foreach (var b in a.Data.user_lucky_boxes.Where(b => b.login_days < I(Row("lucky_boxes", b.lucky_box_id), "total_days"))) b.login_days++;
            foreach (var m in a.Data.user_missions.Where(m => E<MissionType>(Row("missions", m.mission_id), "type") == MissionType.DAIRY))
            {
                m.value = 0;
                m.status = UserMissionStatusType.ENABLE;
            }
            Progress(a, MissionRuleType.LOGIN_DAYS, 1);
        }

        public void Progress(Account a, MissionRuleType rule, long v, bool max = false)
        {
            foreach (var m in a.Data.user_missions.Where(m => m.status == UserMissionStatusType.ENABLE && E<MissionRuleType>(Row("missions", m.mission_id), "rule_type") == rule))
            {
                m.value = max ? Math.Max(m.value, v) : m.value + v;
                if (m.value >= m.condition_value) m.status = UserMissionStatusType.CLEAR;
            }
        }

        // The one routine that grants anything; what doesn't fit (stack, equipment box) goes to the present box.
        public RewardItem Give(Call c, ShopItemType type, int id, int num)
        {
            var a = c.Acc;
            var d = a.Data;
            switch (type)
            {
                case ShopItemType.SC:
                    d.user.gold += num;
                    Progress(a, MissionRuleType.SC_GAIN_TOTAL, num);
                    break;
                case ShopItemType.HC:
                    d.user.free_gem += num;
                    a.HcAdds.Add(new HcAddLog { added_at = Now, hc_type = HcType.FREE, add_type = HcAddType.APPEND, amount = num });
                    break;
                case ShopItemType.ITEM:
                    var ui = d.user_items.FirstOrDefault(x => x.item_id == id);
                    if (ui == null) d.user_items = Add(d.user_items, ui = new UserItem { item_id = id });
                    int max = I(Row("items", id), "max_stack");
                    int room = max > 0 ? Math.Max(0, max - ui.num) : num;
                    ui.num += Math.Min(room, num);
                    if (room < num) Overflow(c, new RewardItem((int)type, id, num - room));
                    break;
                case ShopItemType.EQUIPMENT:
                    for (int i = 0; i < num; i++)
                    {
                        if (d.user_equipments.Length >= d.user.equipment_max)
                        {
                            Overflow(c, new RewardItem((int)type, id, num - i));
                            break;
                        }
                        d.user_equipments = Add(d.user_equipments, new UserEquipment { user_equipment_id = a.NextId(), equipment_id = id, level = 1 });
                    }
                    break;
                case ShopItemType.UNIT:
                    var unit = Row("units", id);
                    if (d.user_units.Any(x => x.unit_id == id) && I(unit, "spirit_item_id") != 0)
                    {
                        c.Conversions.Add(new UnitConversionResult { before_unit_id = id, after_item_id = I(unit, "spirit_item_id"), num = I(unit, "spirit_item_value") * num });
                        Give(c, ShopItemType.ITEM, I(unit, "spirit_item_id"), I(unit, "spirit_item_value") * num);
                        return new RewardItem((int)type, id, num); // the client pairs the unit reward with its conversion
                    }
                    for (int i = 0; i < num; i++)
                    {
                        var uu = new UserUnit { user_unit_id = a.NextId(), unit_id = id, level = 1 };
                        d.user_units = Add(d.user_units, uu);
                        d.user_unit_equipments = Add(d.user_unit_equipments, new UserUnitEquipment { user_unit_id = uu.user_unit_id });
                        OpenCharacterQuests(a, uu);
                    }
                    var col = d.user_unit_collections.FirstOrDefault(x => x.index == I(unit, "library"));
                    if (col == null) d.user_unit_collections = Add(d.user_unit_collections, col = new UserUnitCollection { index = I(unit, "library") });
                    col.status = CollectionStatusType.Owned;
                    Progress(a, MissionRuleType.UNIT_RARITY_NUM, 1);
                    break;
            }
            return new RewardItem((int)type, id, num);
        }

        void Overflow(Call c, RewardItem r)
        {
            c.Overflow.Add(r);
            AddPresent(c.Acc, 0, "Overflow", r);
        }

        // A master row's item_N_type / item_N_id / item_N_value slots, granted in turn.
        public List<RewardItem> GiveSlots(Call c, JsonObject row, int count, string prefix = "item_")
        {
            var list = new List<RewardItem>();
            for (int i = 1; i <= count; i++)
            {
                var t = E<ShopItemType>(row, prefix + i + "_type");
                if (t != ShopItemType.NONE) list.Add(Give(c, t, I(row, prefix + i + "_id"), I(row, prefix + i + "_value")));
            }
            return list;
        }

        // gem/gold/item/unit/equipment reward sets (quest, trial and arena rewards)
        public List<RewardItem> GiveSet(Call c, JsonObject set)
        {
            var list = new List<RewardItem>();
            if (set == null) return list;
            if (I(set, "gem") > 0) list.Add(Give(c, ShopItemType.HC, 0, I(set, "gem")));
            if (I(set, "gold") > 0) list.Add(Give(c, ShopItemType.SC, 0, I(set, "gold")));
            foreach (var (k, t) in new[] { ("item", ShopItemType.ITEM), ("unit", ShopItemType.UNIT), ("equipment", ShopItemType.EQUIPMENT) })
            {
                for (int i = 1; i <= 4; i++)
                {
                    if (I(set, k + "_" + i + "_id") != 0) list.Add(Give(c, t, I(set, k + "_" + i + "_id"), Math.Max(1, I(set, k + "_" + i + "_value"))));
                }
            }
            return list;
        }

        public void Pay(Call c, ShopItemType type, int id, int value, HcSpentType why)
        {
            var a = c.Acc;
            var u = a.User;
            switch (type)
            {
                case ShopItemType.SC:
                    if (u.gold < value) throw new ApiException(APIErrorType.REQUEST_VALIDATION_ERROR, "not enough gold");
                    u.gold -= value;
                    break;
                case ShopItemType.HC:
                    if (u.gem + u.free_gem < value) throw new ApiException(APIErrorType.REQUEST_VALIDATION_ERROR, "not enough gems");
                    int free = Math.Min(u.free_gem, value);
                    u.free_gem -= free;
                    u.gem -= value - free;
                    if (free > 0) a.HcSpends.Add(new HcSpendLog { spend_at = Now, hc_type = HcType.FREE, spent_type = why, amount = free });
                    if (value > free) a.HcSpends.Add(new HcSpendLog { spend_at = Now, hc_type = HcType.PAID, spent_type = why, amount = value - free });
                    break;
                case ShopItemType.ITEM:
                    var ui = a.Data.user_items.FirstOrDefault(x => x.item_id == id);
                    if (ui == null || ui.num < value) throw new ApiException(APIErrorType.REQUEST_VALIDATION_ERROR, "not enough items");
                    ui.num -= value;
                    break;
            }
        }

        public int Stamina(User u)
        {
            int sec = Math.Max(1, Const("STAMINA_RECOVER_SECOND") * Game.Constants.stamina_recover_amount_per_interval);
            int missing = Now < u.stamina_recover_time ? (int)Math.Ceiling((u.stamina_recover_time - Now) / (double)sec) : 0;
            return u.stamina_max - missing + u.stamina_over;
        }

        public void SetStamina(User u, int value)
        {
            int sec = Math.Max(1, Const("STAMINA_RECOVER_SECOND") * Game.Constants.stamina_recover_amount_per_interval);
            u.stamina_over = Math.Max(0, value - u.stamina_max);
            u.stamina_recover_time = Now + (uint)(Math.Max(0, u.stamina_max - value) * sec);
        }

        public ExpResult PlayerExp(Account a, int amount)
        {
            var u = a.User;
            var r = new ExpResult { before_lv = u.level, before_exp = u.exp, amount_exp = amount };
            var table = Rows("player_exp_tables").ToList();
            var (level, exp) = Grow(table, 0, u.level, u.exp, amount);
            foreach (var row in table.Where(x => I(x, "level") > u.level && I(x, "level") <= level).OrderBy(x => I(x, "level")))
            {
                // a level up fills stamina and raises its cap
                int st = Stamina(u);
                u.level = I(row, "level");
                u.stamina_max = I(row, "stamina_max");
                u.follow_max = I(row, "follow_max");
                SetStamina(u, Math.Max(st, u.stamina_max));
            }
            u.exp = exp;
            Progress(a, MissionRuleType.PLAYER_LEVEL, u.level, true);
            r.after_lv = u.level;
            r.after_exp = u.exp;
            return r;
        }

        public int PlayerTotalExp(User u) => LevelExp(Rows("player_exp_tables"), u.level) + u.exp;

        static int LevelExp(IEnumerable<JsonObject> table, int level) => table.Where(x => I(x, "level") == level).Select(x => I(x, "exp")).FirstOrDefault();

        // An exp table holds totals; a player's, unit's or equipment piece's exp is what it holds toward its next level
        // (UserProxy.currentLevelEarnedExp, UserCharacterProxy.Upgrade, EquipmentProxy.Upgrade). Adds amount, up to the
        // table's top at the level cap (0: none), and gives the level and exp it comes to.
        public static (int level, int exp) Grow(List<JsonObject> table, int cap, int level, int exp, int amount)
        {
            var open = table.Where(x => cap == 0 || I(x, "level") <= cap).ToList();
            int total = Math.Min(LevelExp(table, level) + exp + amount, open.Select(x => I(x, "exp")).DefaultIfEmpty(int.MaxValue).Max());
            level = Math.Max(level, open.Where(x => I(x, "exp") <= total).Select(x => I(x, "level")).DefaultIfEmpty(1).Max());
            return (level, total - LevelExp(table, level));
        }

        public ExpResult UnitExp(Account a, UserUnit uu, int amount)
        {
            var unit = Row("units", uu.unit_id);
            int cap = I(Row("unit_rarities", I(unit, "rarity")), "level_max");
            var table = Rows("unit_exp_tables").Where(x => I(x, "grow_type_id") == I(unit, "grow_type_id")).ToList();
            var r = new ExpResult { before_lv = uu.level, before_exp = uu.exp, amount_exp = amount };
            (uu.level, uu.exp) = Grow(table, cap, uu.level, uu.exp, amount);
            Progress(a, MissionRuleType.UNIT_LEVEL, uu.level, true);
            OpenCharacterQuests(a, uu);
            r.after_lv = uu.level;
            r.after_exp = uu.exp;
            return r;
        }

        static int Lerp(JsonObject u, string p, int level)
        {
            int a = I(u, p + "_level_1"), b = I(u, p + "_level_max");
            return b == 0 ? a : a + (b - a) * Math.Min(level - 1, 98) / 98;
        }

        public BattleUnit Battler(int unitId, int level, long userUnitId = 0, JsonObject enemy = null)
        {
            var u = Row("units", unitId);
            return new BattleUnit
            {
                user_unit_id = userUnitId, unit_id = unitId, enemy_id = I(enemy, "id"), enemy_category_type = I(enemy, "enemy_category_type_id"), name = enemy != null ? S(enemy, "name") : S(u, "name"), level = level,
                param_hp = Lerp(u, "param_hp", level) + I(enemy, "offset_param_hp"), param_mp_max = I(u, "param_mp_max"), param_mp_initialize = I(u, "param_mp_initialize"),
                param_str = Lerp(u, "param_str", level) + I(enemy, "offset_param_str"), param_def = Lerp(u, "param_def", level) + I(enemy, "offset_param_def"), param_mdef = Lerp(u, "param_mdef", level) + I(enemy, "offset_param_mdef"),
                param_agi = I(u, "param_agi"), param_mov = I(u, "param_mov"), param_block_rate = I(u, "param_block_rate"), param_evasion_rate = I(u, "param_evasion_rate"),
                unit_auto_skill_1_ids = new int[0], unit_auto_skill_2_ids = new int[0], unit_auto_skill_3_ids = new int[0], unit_auto_skill_4_ids = new int[0],
                other_auto_skill_1_ids = new int[0], other_auto_skill_2_ids = new int[0], other_auto_skill_3_ids = new int[0], other_auto_skill_4_ids = new int[0],
                ai_script = enemy != null ? S(enemy, "ai_script") : S(u, "ai_script"), behaviour_script = enemy != null ? S(enemy, "behaviour_script") : S(u, "behaviour_script"),
            };
        }

        public BattleUnit[] DeckBattlers(Account a, long[] ids)
        {
            return (ids ?? new long[0]).Select(id => a.Data.user_units.FirstOrDefault(x => x.user_unit_id == id)).Where(x => x != null).Select(x => Battler(x.unit_id, x.level, x.user_unit_id)).ToArray();
        }

        public BattleUnit[] Enemies(string stage) => Enemies(EnemyRows(stage));

        public BattleUnit[] Enemies(JsonObject[] rows) => rows.Select(e => e == null ? null : Battler(I(e, "unit_id"), Math.Max(1, I(e, "level")), 0, e)).ToArray();

        // A stage's enemies at the places its layout names them by (the rows' index): one row a place, picked by rate; empty places stay null.
        public JsonObject[] EnemyRows(string stage)
        {
            var rows = Rows("enemies").Where(e => S(e, "stage_id") == stage).ToList();
            var slots = new JsonObject[rows.Count == 0 ? 0 : rows.Max(e => I(e, "index")) + 1];
            foreach (var g in rows.GroupBy(e => I(e, "index")))
            {
                int roll = Rng.Next(Math.Max(1, g.Sum(e => Math.Max(0, I(e, "rate")))));
                slots[g.Key] = g.FirstOrDefault(e => (roll -= Math.Max(0, I(e, "rate"))) < 0) ?? g.First();
            }
            return slots;
        }

        public UserProfile Profile(Account of, Account viewer)
        {
            var lead = of.Data.user_units.FirstOrDefault(x => of.Data.user_decks.Length > 0 && of.Data.user_decks[0].user_unit_ids.Contains(x.user_unit_id)) ?? of.Data.user_units.FirstOrDefault();
            return new UserProfile
            {
                user_id = of.Id, player_name = of.User.user_name, player_level = of.User.level, arena_rank = of.Data.user_arena.rank, arena_tier = of.Data.user_arena.tier,
                max_arena_rank_name = of.Data.user_score.max_arena_rank_name, max_arena_point = of.Data.user_score.max_arena_point, last_login_time = (uint)(of.Day * 86400),
                arena_deck = DeckBattlers(of, of.Data.user_arena_deck.user_unit_ids), unit = lead == null ? null : Battler(lead.unit_id, lead.level, lead.user_unit_id),
                is_follow = viewer != null && viewer.Data.user_follows.Any(f => f.user_id == of.Id),
            };
        }

        // other players offered as quest helpers
        public void RefreshHelpers(Account a)
        {
            a.Data.user_helpers = Users.Values.Where(x => x != a && x.Data.user_units.Length > 0).Take(10).Select(x => Profile(x, a)).ToArray();
        }
    }
}
