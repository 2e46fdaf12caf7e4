// Stands in for the game server's API handlers: each computes its answer from the request, the user's state and the master data.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using Master.Entity;
using Network.Api;
using static GameServer.State;

namespace GameServer
{
    public partial class Server
    {
        static readonly Dictionary<string, Action<Call, object>> Handlers = new Dictionary<string, Action<Call, object>>();

        static void H<TQ, TR>(string name, Action<Call, TQ, TR> f)
        {
            Handlers[name] = (c, q) => f(c, (TQ)q, (TR)c.Resp);
        }

        static void Check(bool ok, string why, APIErrorType type = APIErrorType.REQUEST_VALIDATION_ERROR)
        {
            if (!ok) throw new ApiException(type, why);
        }

        static T Find<T>(T[] a, Func<T, bool> f, string what)
        {
            var x = a.FirstOrDefault(f);
            Check(x != null, what + " not found");
            return x;
        }

        static bool Active(JsonObject r, uint now)
        {
            return r != null && (I(r, "start_date") == 0 || (uint)I(r, "start_date") <= now) && (I(r, "end_date") == 0 || now < (uint)I(r, "end_date"));
        }

        static bool Equipped(UserData d, long id)
        {
            return d.user_unit_equipments.Any(e => new[] { e.weapon1, e.weapon2, e.protector1, e.protector2, e.accessory1, e.accessory2 }.Contains(id));
        }

        static UserEquipment[] TakeEquipments(Call c, long[] ids)
        {
            var d = c.Acc.Data;
            var list = (ids ?? new long[0]).Select(id => Find(d.user_equipments, e => e.user_equipment_id == id, "equipment")).ToArray();
            Check(list.All(e => !e.locked && !Equipped(d, e.user_equipment_id)), "equipment locked or equipped");
            d.user_equipments = d.user_equipments.Where(e => !list.Contains(e)).ToArray();
            return list;
        }

        static ExpResult EquipmentExp(State s, UserEquipment e, int amount)
        {
            var m = s.Row("equipments", e.equipment_id);
            int cap = I(s.Row("equipment_rarities", I(m, "rarity")), "level_max");
            var table = s.Rows("equipment_exp_tables").Where(x => I(x, "grow_type_id") == I(m, "grow_type_id") && (cap == 0 || I(x, "level") <= cap)).ToList();
            var r = new ExpResult { before_lv = e.level, before_exp = e.exp, amount_exp = amount };
            (e.level, e.exp) = State.Grow(table, 0, e.level, e.exp, amount);
            r.after_lv = e.level;
            r.after_exp = e.exp;
            return r;
        }

        static string SlotField(EquipmentSlotType t)
        {
            return t.ToString().ToLowerInvariant();
        }

        static long Slot(UserUnitEquipment e, EquipmentSlotType t)
        {
            return (long)typeof(UserUnitEquipment).GetField(SlotField(t)).GetValue(e);
        }

        static void SetSlot(UserUnitEquipment e, EquipmentSlotType t, long v)
        {
            typeof(UserUnitEquipment).GetField(SlotField(t)).SetValue(e, v);
        }

        static UserUnitEquipment UnitEquipment(UserData d, long userUnitId)
        {
            Find(d.user_units, u => u.user_unit_id == userUnitId, "unit");
            var e = d.user_unit_equipments.FirstOrDefault(x => x.user_unit_id == userUnitId);
            if (e == null) d.user_unit_equipments = State.Add(d.user_unit_equipments, e = new UserUnitEquipment { user_unit_id = userUnitId });
            return e;
        }

        static void OpenHunterTasks(State s, Account a)
        {
            var d = a.Data;
            foreach (var t in s.Rows("hunter_tasks"))
            {
                int id = I(t, "id");
                bool opened = s.Rows("hunter_tasks").Any(p => a.DoneTasks.Contains(I(p, "id")) && Enumerable.Range(1, 4).Any(i => I(p, "open_hunter_task_" + i + "_id") == id));
                bool first = I(t, "premise_quest_id") == 0 || d.user_quests.Any(q => q.quest_id == I(t, "premise_quest_id") && q.clear_count > 0);
                if (!a.DoneTasks.Contains(id) && !d.user_hunter_tasks.Any(x => x.hunter_task_id == id) && I(t, "premise_hunter_rank") <= d.user.hunter_rank && (opened || first && !s.Rows("hunter_tasks").Any(p => Enumerable.Range(1, 4).Any(i => I(p, "open_hunter_task_" + i + "_id") == id))))
                {
                    d.user_hunter_tasks = State.Add(d.user_hunter_tasks, new UserHunterTask { hunter_task_id = id, area_id = I(t, "area_id"), quest_count = Enumerable.Range(1, 8).Count(i => I(t, "quest_" + i + "_id") != 0), status = UserHunterTaskStatusType.ENABLE });
                }
            }
        }

        static bool Trial(QuestTrialType t, int param, QuestEndRequest q, int party)
        {
            switch (t)
            {
                case QuestTrialType.NO_CONTINUE: return q.continue_num == 0;
                case QuestTrialType.NO_RETIRE: return q.retires == null || !q.retires.Any(x => x);
                case QuestTrialType.RETIRE_NUM: return q.retires == null || q.retires.Count(x => x) <= param;
                case QuestTrialType.NO_ACTIVE_SKILL: return q.active_skill_counts == null || q.active_skill_counts.Sum() == 0;
                case QuestTrialType.ACTIVE_SKILL_NUM: return q.active_skill_counts == null || q.active_skill_counts.Sum() <= param;
                case QuestTrialType.PARTY_NUM: return party <= param;
                case QuestTrialType.TURN: return q.turn_num <= param;
                default: return true;
            }
        }

        static Server()
        {
            // login path
            H<SignupRequest, SignupResponse>("signup", (c, q, r) => r.auth_code = c.State.Signup().AuthCode);
            H<SigninRequest, SigninResponse>("signin", (c, q, r) =>
            {
                Check(q.auth_code != null && c.State.Auth.TryGetValue(q.auth_code, out c.Acc), "unknown auth code", APIErrorType.AUTH_CODE_DISABLED);
                foreach (var k in c.State.Sessions.Where(p => p.Value == c.Acc).Select(p => p.Key).ToList()) c.State.Sessions.Remove(k);
                c.Acc.Session = r.session_id = Guid.NewGuid().ToString("N");
                c.State.Sessions[r.session_id] = c.Acc;
                c.State.Tick(c.Acc);
                c.State.RefreshHelpers(c.Acc);
            });
            H<UserDataGetRequest, UserDataGetResponse>("user_data_get", (c, q, r) => c.State.RefreshHelpers(c.Acc));
            H<MasterGetRequest, MasterGetResponse>("master_get", (c, q, r) => { r.data = c.State.MasterBytes; r.version = c.State.MasterVersion; });
            H<PublicMasterGetRequest, PublicMasterGetResponse>("public_master_get", (c, q, r) => { r.data = c.State.MasterBytes; r.version = c.State.MasterVersion; });
            H<AssetsUrlGetRequest, AssetsUrlGetResponse>("assets_url_get", (c, q, r) => { r.version = c.State.AssetVersion; r.manifest_url = "assets/"; });

            // quests
            H<DeckSaveRequest, DeckSaveResponse>("deck_save", (c, q, r) =>
            {
                var d = c.Acc.Data;
                foreach (var deck in q.decks ?? new UserDeck[0])
                {
                    Check((deck.user_unit_ids ?? new long[0]).All(id => id == 0 || d.user_units.Any(u => u.user_unit_id == id)), "unit not owned");
                    d.user_decks = d.user_decks.Where(x => x.deck_id != deck.deck_id).Append(deck).OrderBy(x => x.deck_id).ToArray();
                }
            });
            H<QuestStartRequest, QuestStartResponse>("quest_start", (c, q, r) =>
            {
                var s = c.State;
                var d = c.Acc.Data;
                var quest = s.Row("quests", q.quest_id);
                var uq = Find(d.user_quests, x => x.quest_id == q.quest_id, "quest");
                var deck = Find(d.user_decks, x => x.deck_id == q.deck_id, "deck");
                int cost = I(quest, "cost_stamina"), st = s.Stamina(d.user);
                Check(st >= cost, "not enough stamina");
                Check(d.user.hunter_rank >= I(quest, "necessary_hunter_rank"), "hunter rank too low");
                if (I(quest, "cost_item_id") != 0) s.Pay(c, ShopItemType.ITEM, I(quest, "cost_item_id"), I(quest, "cost_item_value"), 0);
                s.SetStamina(d.user, st - cost);
                uq.play_count++;
                d.user.last_quest_id = q.quest_id;
                var units = s.DeckBattlers(c.Acc, deck.user_unit_ids).ToList();
                if (q.helper_user_id != 0 && s.Users.TryGetValue(q.helper_user_id, out var helper) && s.Profile(helper, c.Acc).unit != null) units.Add(s.Profile(helper, c.Acc).unit);
                var drops = new List<RewardItem>();
                var enemies = s.EnemyRows(S(quest, "stage_id"));
                foreach (var e in enemies)
                {
                    if (e == null) { drops.Add(new RewardItem(0, 0, 0)); continue; }
                    var set = s.Row("unit_lottery_reward_sets", I(e, "lottery_reward_set_id"));
                    var pick = new List<(int w, RewardItem it)> { (I(set, "miss_weight"), null), (I(set, "gold_weight"), new RewardItem((int)ShopItemType.SC, 0, I(set, "gold"))), (I(set, "gem_weight"), new RewardItem((int)ShopItemType.HC, 0, I(set, "gem"))) };
                    for (int i = 1; i <= 5; i++)
                    {
                        pick.Add((I(set, "item_" + i + "_weight"), new RewardItem((int)ShopItemType.ITEM, I(set, "item_" + i + "_id"), Math.Max(1, I(set, "item_" + i + "_value")))));
                        pick.Add((I(set, "unit_" + i + "_weight"), new RewardItem((int)ShopItemType.UNIT, I(set, "unit_" + i + "_id"), 1)));
                        pick.Add((I(set, "equipment_" + i + "_weight"), new RewardItem((int)ShopItemType.EQUIPMENT, I(set, "equipment_" + i + "_id"), 1)));
                    }
                    int roll = s.Rng.Next(Math.Max(1, pick.Sum(p => p.w)));
                    var got = pick.Where(p => p.w > 0).FirstOrDefault(p => (roll -= p.w) < 0).it;
                    drops.Add(got ?? new RewardItem(0, 0, 0));
                }
                d.user_battle = new UserBattle
                {
                    battle_id = c.Acc.NextId(), quest_id = q.quest_id, drop_table = drops.ToArray(), drop_rare_flags = drops.Select(x => x.type == (int)ShopItemType.UNIT).ToArray(),
                    units = units.ToArray(), enemies = s.Enemies(enemies), helper_user_id = q.helper_user_id, helper_index = q.helper_index, created_at = s.Now,
                };
                c.Acc.BattleDeck = q.deck_id;
            });
            H<QuestBattleContinueRequest, QuestBattleContinueResponse>("quest_battle_continue", (c, q, r) =>
            {
                var b = c.Acc.Data.user_battle;
                Check(b.battle_id != 0, "no battle");
                int limit = I(c.State.Row("quests", b.quest_id), "continue_num");
                Check(limit == 0 || b.continue_count < limit, "continue limit");
                c.State.Pay(c, ShopItemType.HC, 0, c.State.Const("QUEST_BATTLE_CONTINUE_COST"), HcSpentType.BATTLE_CONTINUE);
                b.continue_count++;
            });
            H<QuestEndRequest, QuestEndResponse>("quest_end", (c, q, r) =>
            {
                var s = c.State;
                var a = c.Acc;
                var d = a.Data;
                var b = d.user_battle;
                Check(b.battle_id != 0, "no battle");
                var quest = s.Row("quests", b.quest_id);
                var uq = Find(d.user_quests, x => x.quest_id == b.quest_id, "quest");
                r.quest_id = b.quest_id;
                r.deck_id = a.BattleDeck;
                d.user_battle = NoBattle();
                if (b.helper_user_id != 0 && s.Users.TryGetValue(b.helper_user_id, out var helper)) r.helper_profile = s.Profile(helper, a);
                r.drop_rewards = new RewardItem[0]; // a failed quest drops nothing
                r.trial_rewards = new RewardItems[0];
                if (!q.clear) return;
                bool first = uq.clear_count == 0;
                uq.clear_count++;
                var clear = new List<RewardItem>();
                if (first)
                {
                    clear.AddRange(s.GiveSet(c, s.Row("quest_reward_sets", I(quest, "first_time_reward_set_id"))));
                    for (int i = 1; i <= 4; i++) if (I(quest, "open_quest_" + i + "_id") != 0) s.OpenQuest(a, I(quest, "open_quest_" + i + "_id"));
                    if (E<QuestType>(quest, "type") <= QuestType.MAIN_STORY) d.user.latest_main_quest_id = Math.Max(d.user.latest_main_quest_id, b.quest_id);
                    s.UnlockModes(a, b.quest_id);
                }
                clear.AddRange(s.GiveSet(c, s.Row("quest_reward_sets", I(quest, "every_time_reward_set_id"))));
                r.clear_rewards = clear.ToArray();
                r.drop_rewards = b.drop_table.Where(x => x.type != 0).Select(x => s.Give(c, (ShopItemType)x.type, x.id, x.num)).ToArray();
                r.drop_rare_flags = b.drop_table.Where(x => x.type != 0).Select(x => x.type == (int)ShopItemType.UNIT).ToArray();
                r.player_exp_result = s.PlayerExp(a, I(quest, "exp_player"));
                var deckUnits = b.units.Where(x => x.user_unit_id != 0 && d.user_units.Any(u => u.user_unit_id == x.user_unit_id)).ToArray();
                r.unit_exp_results = deckUnits.Select(x => s.UnitExp(a, d.user_units.First(u => u.user_unit_id == x.user_unit_id), I(quest, "exp_unit"))).ToArray();
                uq.clear_trials = uq.clear_trials ?? new bool[3];
                r.trials = new bool[3];
                var trialRewards = new List<RewardItems>();
                for (int i = 0; i < 3; i++)
                {
                    var t = E<QuestTrialType>(quest, "trial_" + (i + 1) + "_type");
                    r.trials[i] = t != QuestTrialType.NONE && Trial(t, I(quest, "trial_" + (i + 1) + "_param"), q, deckUnits.Length);
                    var got = new RewardItems();
                    if (r.trials[i] && !uq.clear_trials[i]) got.AddRange(s.GiveSet(c, s.Row("quest_trial_reward_sets", I(quest, "trial_" + (i + 1) + "_reward_set_id"))));
                    trialRewards.Add(got);
                    uq.clear_trials[i] |= r.trials[i];
                }
                r.trial_rewards = trialRewards.ToArray();
                // a task stays ACTIVE when its quests are cleared: the board offers the complete button to a done task still ACTIVE
                foreach (var t in d.user_hunter_tasks.Where(t => t.status == UserHunterTaskStatusType.ACTIVE && t.quest_clear_count < t.quest_count && Enumerable.Range(1, 8).Any(i => I(s.Row("hunter_tasks", t.hunter_task_id), "quest_" + i + "_id") == b.quest_id)))
                    t.quest_clear_count++;
                s.Progress(a, MissionRuleType.QUEST_CLEAR_COUNT, 1);
                s.Progress(a, MissionRuleType.QUEST_TYPE_CLEAR_COUNT, 1);
                s.Progress(a, MissionRuleType.ENEMY_KILL_COUNT, b.enemies.Count(x => x != null));
                OpenHunterTasks(s, a);
                r.unit_evolution_results = c.Evolutions.ToArray();
                r.unit_conversion_results = c.Conversions.ToArray();
                r.overflow_reward_items = c.Overflow.ToArray();
            });
            H<TutorialQuestSkipRequest, TutorialQuestSkipResponse>("tutorial_quest_skip", (c, q, r) =>
            {
                foreach (var id in Enumerable.Range(1, 6).Select(i => c.State.Const("TUTORIAL_QUEST_" + i + "_ID")).Where(id => id != 0).Distinct())
                {
                    c.State.OpenQuest(c.Acc, id);
                    var uq = c.Acc.Data.user_quests.First(x => x.quest_id == id);
                    uq.clear_count = Math.Max(1, uq.clear_count);
                    var quest = c.State.Row("quests", id);
                    for (int i = 1; i <= 4; i++) if (I(quest, "open_quest_" + i + "_id") != 0) c.State.OpenQuest(c.Acc, I(quest, "open_quest_" + i + "_id"));
                    c.State.UnlockModes(c.Acc, id);
                }
            });

            // gacha, shop, presents, missions, login bonus, lucky box
            H<GachaDrawRequest, GachaDrawResponse>("gacha_draw", (c, q, r) =>
            {
                var s = c.State;
                var course = s.Row("gacha_courses", q.gacha_course_id);
                Check(course != null && Active(s.Row("gacha_specs", I(course, "gacha_spec_id")), s.Now), "gacha closed");
                var ug = c.Acc.Data.user_gachas.FirstOrDefault(x => x.gacha_course_id == q.gacha_course_id);
                if (ug == null) c.Acc.Data.user_gachas = State.Add(c.Acc.Data.user_gachas, ug = new UserGacha { gacha_course_id = q.gacha_course_id, gacha_spec_id = I(course, "gacha_spec_id") });
                Check(E<GachaCountType>(course, "purchase_count_limit_type") <= GachaCountType.NO_LIMIT || ug.purchase_count < I(course, "purchase_count_limit"), "gacha limit");
                bool firstDraw = ug.purchase_count == 0;
                if (q.user_present_id != 0)
                {
                    Find(c.Acc.Data.user_presents, p => p.user_present_id == q.user_present_id, "present");
                    c.Acc.Data.user_presents = c.Acc.Data.user_presents.Where(p => p.user_present_id != q.user_present_id).ToArray();
                }
                else
                {
                    int cost = firstDraw && I(course, "first_purchase_cost_value") > 0 ? I(course, "first_purchase_cost_value") : I(course, "cost_value");
                    var ct = E<GachaCostType>(course, "cost_type");
                    if (ct == GachaCostType.HC_PAYED) Check(c.Acc.User.gem >= cost, "not enough paid gems");
                    if (ct == GachaCostType.HC_PAYED) { c.Acc.User.gem -= cost; c.Acc.HcSpends.Add(new HcSpendLog { spend_at = s.Now, hc_type = HcType.PAID, spent_type = HcSpentType.GACHA_DRAW, amount = cost }); }
                    else s.Pay(c, ct == GachaCostType.ITEM ? ShopItemType.ITEM : ShopItemType.HC, I(course, "cost_item_id"), cost, HcSpentType.GACHA_DRAW);
                }
                var table = s.Row("gacha_tables", firstDraw && I(course, "first_draw_gacha_table_id") != 0 ? I(course, "first_draw_gacha_table_id") : I(course, "gacha_table_id"));
                var pool = s.Rows("gacha_item_tables").Where(x => I(x, "item_group_id") == I(table, "item_group_id")).ToList();
                var rewards = new List<RewardItem>();
                for (int n = 0; n < Math.Max(1, I(course, "draw_count")); n++)
                {
                    int roll = s.Rng.Next(Math.Max(1, Enumerable.Range(0, 6).Sum(i => I(table, "weight_rarity_" + i))));
                    int rarity = Enumerable.Range(0, 6).FirstOrDefault(i => (roll -= I(table, "weight_rarity_" + i)) < 0);
                    var cands = pool.Where(x => I(x, "rarity") == rarity).DefaultIfEmpty(null).Where(x => x != null).ToList();
                    if (cands.Count == 0) cands = pool;
                    int w = s.Rng.Next(Math.Max(1, cands.Sum(x => I(x, "weight"))));
                    var it = cands.FirstOrDefault(x => (w -= I(x, "weight")) < 0) ?? cands[0];
                    var t = E<GachaItemType>(it, "item_type");
                    rewards.Add(s.Give(c, t == GachaItemType.UNIT ? ShopItemType.UNIT : t == GachaItemType.EQUIPMENT ? ShopItemType.EQUIPMENT : t == GachaItemType.SC ? ShopItemType.SC : ShopItemType.ITEM, I(it, "item_id"), Math.Max(1, I(it, "item_value"))));
                }
                r.rewards = rewards.ToArray();
                r.bonus_rewards = s.Rows("gacha_bonuses").Where(x => I(course, "bonus_group_id") != 0 && I(x, "bonus_group_id") == I(course, "bonus_group_id"))
                    .Select(x => s.Give(c, E<GachaItemType>(x, "item_type") == GachaItemType.UNIT ? ShopItemType.UNIT : E<GachaItemType>(x, "item_type") == GachaItemType.EQUIPMENT ? ShopItemType.EQUIPMENT : E<GachaItemType>(x, "item_type") == GachaItemType.SC ? ShopItemType.SC : ShopItemType.ITEM, I(x, "item_id"), I(x, "item_value"))).ToArray();
                ug.purchase_count++;
                s.Progress(c.Acc, MissionRuleType.DAIRY_GACHA_PURCHASE_COUNT, 1);
                r.unit_evolution_results = c.Evolutions.ToArray();
                r.unit_conversion_results = c.Conversions.ToArray();
                r.overflow_reward_items = c.Overflow.ToArray();
            });
            H<ShopItemPurchaseRequest, ShopItemPurchaseResponse>("shop_item_purchase", (c, q, r) =>
            {
                var s = c.State;
                var item = s.Row("shop_items", q.shop_item_id);
                Check(Active(item, s.Now), "shop item not on sale");
                var us = c.Acc.Data.user_shop_items.FirstOrDefault(x => x.shop_item_id == q.shop_item_id);
                if (us == null) c.Acc.Data.user_shop_items = State.Add(c.Acc.Data.user_shop_items, us = new UserShopItem { shop_item_id = q.shop_item_id });
                Check(I(item, "saleble_num") == 0 || us.num < I(item, "saleble_num"), "sold out");
                var discount = s.Rows("shop_item_discounts").FirstOrDefault(x => I(x, "shop_item_id") == q.shop_item_id && I(x, "end_date") != 0 && Active(x, s.Now));
                int price = discount != null ? I(discount, "price_value") : I(item, "price_value");
                Check(q.price_value == price, "price changed");
                s.Pay(c, E<ShopItemType>(item, "price_item_type"), I(item, "price_item_id"), price, HcSpentType.SHOP_ITEM_PURCHASE);
                us.num++;
                var got = new List<RewardItem>();
                for (int i = 1; i <= 6; i++)
                {
                    var t = E<ShopItemType>(item, "item_" + i + "_type");
                    if (t == ShopItemType.NONE) continue;
                    var kind = t == ShopItemType.ITEM ? E<ItemType>(s.Row("items", I(item, "item_" + i + "_id")), "type") : 0;
                    var u = c.Acc.User;
                    // recovery items bought in the shop take effect at once
                    if (kind == ItemType.STAMINA_RECOVERY) s.SetStamina(u, s.Stamina(u) + (I(s.Row("items", I(item, "item_" + i + "_id")), "param_1") is int p && p > 0 ? p : u.stamina_max) * I(item, "item_" + i + "_value"));
                    else if (kind == ItemType.DUNGEON_STAMINA_REFILL) u.dungeon_stamina = Math.Max(u.dungeon_stamina, s.Const("DUNGEON_STAMINA_MAX"));
                    else if (kind == ItemType.ARENA_COST) u.arena_stamina += Math.Max(1, I(s.Row("items", I(item, "item_" + i + "_id")), "param_1")) * I(item, "item_" + i + "_value");
                    else
                    {
                        got.Add(s.Give(c, t, I(item, "item_" + i + "_id"), I(item, "item_" + i + "_value")));
                        continue;
                    }
                    got.Add(new RewardItem((int)t, I(item, "item_" + i + "_id"), I(item, "item_" + i + "_value")));
                }
                r.rewards = got.ToArray();
                r.unit_evolution_results = c.Evolutions.ToArray();
                r.unit_conversion_results = c.Conversions.ToArray();
                r.overflow_reward_items = c.Overflow.ToArray();
            });
            H<PresentTakeRequest, PresentTakeResponse>("present_take", (c, q, r) =>
            {
                var s = c.State;
                var d = c.Acc.Data;
                var got = new List<RewardItem>();
                foreach (var id in q.user_present_ids ?? new long[0])
                {
                    var p = Find(d.user_presents, x => x.user_present_id == id, "present");
                    Check(p.expired_at == 0 || s.Now < p.expired_at, "present expired");
                    d.user_presents = d.user_presents.Where(x => x != p).ToArray();
                    int before = c.Overflow.Count;
                    got.Add(s.Give(c, (ShopItemType)p.item.type, p.item.id, p.item.num));
                    d.user_present_histories = State.Add(d.user_present_histories, new UserPresentHistory { history_id = c.Acc.NextId(), user_present_id = p.user_present_id, present_item_id = p.present_item_id, flavor = p.flavor, item = p.item, expired_at = p.expired_at, created_at = p.created_at, received_at = s.Now });
                }
                r.rewards = got.ToArray();
                r.unit_evolution_results = c.Evolutions.ToArray();
                r.unit_conversion_results = c.Conversions.ToArray();
                r.overflow_reward_items = c.Overflow.ToArray();
            });
            H<MissionRewardReceiveRequest, MissionRewardReceiveResponse>("mission_reward_receive", (c, q, r) =>
            {
                var s = c.State;
                foreach (var id in q.mission_ids ?? new int[0])
                {
                    var m = Find(c.Acc.Data.user_missions, x => x.mission_id == id, "mission");
                    Check(m.status == UserMissionStatusType.CLEAR, "mission not cleared");
                    var row = s.Row("missions", id);
                    s.Give(c, E<ShopItemType>(row, "item_type"), I(row, "item_id"), I(row, "item_value"));
                    m.status = UserMissionStatusType.RECEIVED;
                    int next = I(row, "open_mission_id");
                    if (next != 0 && !c.Acc.Data.user_missions.Any(x => x.mission_id == next)) c.Acc.Data.user_missions = State.Add(c.Acc.Data.user_missions, new UserMission { mission_id = next, condition_value = I(s.Row("missions", next), "rule_value"), status = UserMissionStatusType.ENABLE });
                    if (E<MissionType>(row, "type") == MissionType.DAIRY) s.Progress(c.Acc, MissionRuleType.DAIRY_MISSION_DAIRY_CLEAR_NUM, 1);
                }
            });
            H<LoginBonusReceiveRequest, LoginBonusReceiveResponse>("login_bonus_receive", (c, q, r) =>
            {
                var s = c.State;
                foreach (var b in c.Acc.Data.user_login_bonuses.Where(b => b.received_days < b.login_days && Active(s.Row("login_bonuses", b.login_bonus_id), s.Now)))
                {
                    var row = s.Row("login_bonuses", b.login_bonus_id);
                    int slots = Enumerable.Range(1, 10).Count(i => E<ShopItemType>(row, "item_" + i + "_type") != ShopItemType.NONE);
                    b.received_days = b.login_days;
                    int day = I(row, "repeat") != 0 && slots > 0 ? (b.received_days - 1) % slots + 1 : b.received_days;
                    var t = E<ShopItemType>(row, "item_" + day + "_type");
                    if (day <= 10 && t != ShopItemType.NONE) s.Give(c, t, I(row, "item_" + day + "_id"), I(row, "item_" + day + "_value"));
                }
            });
            H<LuckyBoxReceiveRequest, LuckyBoxReceiveResponse>("lucky_box_receive", (c, q, r) =>
            {
                var s = c.State;
                var d = c.Acc.Data;
                var got = new List<RewardItem>();
                foreach (var b in d.user_lucky_boxes.Where(b => b.received_days < b.login_days && (b.expire_at == 0 || s.Now < b.expire_at)))
                {
                    got.AddRange(s.Rows("lucky_box_rewards").Where(x => I(x, "lucky_box_id") == b.lucky_box_id && I(x, "login_days") > b.received_days && I(x, "login_days") <= b.login_days)
                        .Select(x => s.Give(c, E<ShopItemType>(x, "item_type"), I(x, "item_id"), I(x, "item_value"))));
                    b.received_days = b.login_days;
                }
                d.user_lucky_boxes = d.user_lucky_boxes.Where(b => b.received_days < I(s.Row("lucky_boxes", b.lucky_box_id), "total_days")).ToArray();
                r.rewards = got.ToArray();
                r.overflow_reward_items = c.Overflow.ToArray();
            });

            // units, equipment, items
            H<UnitEnhanceRequest, UnitEnhanceResponse>("unit_enhance", (c, q, r) =>
            {
                var s = c.State;
                var uu = Find(c.Acc.Data.user_units, x => x.user_unit_id == q.user_unit_id, "unit");
                var items = q.items ?? new ItemSet[0];
                int count = items.Sum(x => x.num);
                Check(count > 0 && count <= Math.Max(1, s.Const("ENHANCE_MAX_ITEM_COUNT")), "item count");
                Check(items.All(x => E<ItemType>(s.Row("items", x.item_id), "type") == ItemType.ENHANCER_MATERIAL), "not an enhancer");
                s.Pay(c, ShopItemType.SC, 0, I(s.Row("units", uu.unit_id), "enhancement_cost_golds") * count, 0);
                foreach (var x in items) s.Pay(c, ShopItemType.ITEM, x.item_id, x.num, 0);
                r.exp_result = s.UnitExp(c.Acc, uu, items.Sum(x => I(s.Row("items", x.item_id), "param_1") * x.num));
                s.Progress(c.Acc, MissionRuleType.DAIRY_UNIT_ENHANCE_COUNT, 1);
                s.Progress(c.Acc, MissionRuleType.TUTORIAL_UNIT_ENHANCE_COUNT, 1);
            });
            H<UnitEvoluteRequest, UnitEvoluteResponse>("unit_evolute", (c, q, r) =>
            {
                var s = c.State;
                var uu = Find(c.Acc.Data.user_units, x => x.user_unit_id == q.user_unit_id, "unit");
                var unit = s.Row("units", uu.unit_id);
                Check(I(unit, "evolved_unit_id") != 0, "no evolution");
                var cost = s.Row("unit_evolution_costs", I(unit, "evolution_cost_id"));
                s.Pay(c, ShopItemType.SC, 0, I(cost, "gold"), 0);
                for (int i = 1; i <= 3; i++) if (I(cost, "item_" + i + "_id") != 0) s.Pay(c, ShopItemType.ITEM, I(cost, "item_" + i + "_id"), I(cost, "item_" + i + "_value"), 0);
                uu.unit_id = I(unit, "evolved_unit_id");
                int lib = I(s.Row("units", uu.unit_id), "library");   // collections are keyed by the unit's library number
                var col = c.Acc.Data.user_unit_collections.FirstOrDefault(x => x.index == lib);
                if (col == null) c.Acc.Data.user_unit_collections = State.Add(c.Acc.Data.user_unit_collections, new UserUnitCollection { index = lib, status = CollectionStatusType.Owned });
                s.OpenCharacterQuests(c.Acc, uu);
            });
            H<UnitAwakeRequest, UnitAwakeResponse>("unit_awake", (c, q, r) =>
            {
                var s = c.State;
                var d = c.Acc.Data;
                Find(d.user_units, x => x.user_unit_id == q.user_unit_id, "unit");
                var cell = s.Rows("awaking_boards").FirstOrDefault(x => I(x, "awaking_board_id") == q.awaking_board_id && I(x, "elements_id") == q.index);
                Check(cell != null, "no such board cell");
                var ub = d.user_unit_awaking_boards.FirstOrDefault(x => x.user_unit_id == q.user_unit_id && x.awaking_board_id == q.awaking_board_id);
                if (ub == null) d.user_unit_awaking_boards = State.Add(d.user_unit_awaking_boards, ub = new UserUnitAwakingBoard { id = c.Acc.NextId(), user_unit_id = q.user_unit_id, awaking_board_id = q.awaking_board_id, open_indexes = new int[0] });
                Check(!ub.open_indexes.Contains(q.index), "already open");
                Check(s.Rows("awaking_board_requires").Where(x => I(x, "elements_id") == q.index && I(x, "require_elements_id") != 0).All(x => ub.open_indexes.Contains(I(x, "require_elements_id"))), "previous cell closed");
                bool sub = q.item_id != 0 && q.item_id == I(cell, "open_substitution_resource_id");
                s.Pay(c, ShopItemType.SC, 0, I(cell, "open_sc"), 0);
                s.Pay(c, ShopItemType.ITEM, sub ? q.item_id : I(cell, "open_resource_id"), sub ? I(cell, "open_substitution_resource_value") : I(cell, "open_resource_value"), 0);
                ub.open_indexes = State.Add(ub.open_indexes, q.index);
                s.Progress(c.Acc, MissionRuleType.UNIT_AWAKEN_BOARD, 1);
            });
            H<EquipOnRequest, EquipOnResponse>("equip_on", (c, q, r) =>
            {
                var d = c.Acc.Data;
                var e = Find(d.user_equipments, x => x.user_equipment_id == q.user_equipment_id, "equipment");
                foreach (var ue in d.user_unit_equipments) foreach (EquipmentSlotType t in Enum.GetValues(typeof(EquipmentSlotType))) if (Slot(ue, t) == e.user_equipment_id) SetSlot(ue, t, 0);
                var slots = UnitEquipment(d, q.user_unit_id);
                var old = d.user_equipments.FirstOrDefault(x => x.user_equipment_id == Slot(slots, q.slot_type));
                if (old != null) old.user_unit_id = 0;
                SetSlot(slots, q.slot_type, e.user_equipment_id);
                e.user_unit_id = q.user_unit_id;
                c.State.Progress(c.Acc, MissionRuleType.TUTORIAL_EQUIP_ON_COUNT, 1);
            });
            H<EquipOffRequest, EquipOffResponse>("equip_off", (c, q, r) =>
            {
                var slots = UnitEquipment(c.Acc.Data, q.user_unit_id);
                var e = c.Acc.Data.user_equipments.FirstOrDefault(x => x.user_equipment_id == Slot(slots, q.slot_type));
                if (e != null) e.user_unit_id = 0;
                SetSlot(slots, q.slot_type, 0);
            });
            H<EquipSwapRequest, EquipSwapResponse>("equip_swap", (c, q, r) =>
            {
                var slots = UnitEquipment(c.Acc.Data, q.user_unit_id);
                long a = Slot(slots, q.slot_type_1);
                SetSlot(slots, q.slot_type_1, Slot(slots, q.slot_type_2));
                SetSlot(slots, q.slot_type_2, a);
            });
            H<EquipmentCreateRequest, EquipmentCreateResponse>("equipment_create", (c, q, r) =>
            {
                var s = c.State;
                var recipe = s.Row("equipment_recipes", q.recipe_id);
                Check(recipe != null, "no recipe");
                var need = Enumerable.Range(1, 3).Select(i => I(recipe, "equipment_" + i + "_id")).Where(x => x != 0).OrderBy(x => x).ToList();
                var given = (q.user_equipment_ids ?? new long[0]).Select(id => Find(c.Acc.Data.user_equipments, e => e.user_equipment_id == id, "equipment").equipment_id).OrderBy(x => x).ToList();
                Check(need.SequenceEqual(given), "recipe materials");
                s.Pay(c, ShopItemType.SC, 0, I(recipe, "cost_sc"), 0);
                for (int i = 1; i <= 4; i++) if (I(recipe, "item_" + i + "_id") != 0) s.Pay(c, ShopItemType.ITEM, I(recipe, "item_" + i + "_id"), I(recipe, "item_" + i + "_value"), 0);
                TakeEquipments(c, q.user_equipment_ids);
                s.Give(c, ShopItemType.EQUIPMENT, I(recipe, "result_equipment_id"), 1);
                r.equipment_id = I(recipe, "result_equipment_id");
                r.user_equipment_id = c.Overflow.Count > 0 ? 0 : c.Acc.Data.user_equipments.Last().user_equipment_id;
                r.overflow_reward_items = c.Overflow.ToArray();
                s.Progress(c.Acc, MissionRuleType.EQUIPMENT_CREATE_COUNT, 1);
                s.Progress(c.Acc, MissionRuleType.DAIRY_EQUIPMENT_CREATE_COUNT, 1);
            });
            H<EquipmentEnhanceRequest, EquipmentEnhanceResponse>("equipment_enhance", (c, q, r) =>
            {
                var s = c.State;
                var e = Find(c.Acc.Data.user_equipments, x => x.user_equipment_id == q.user_equipment_id, "equipment");
                Check(q.user_equipment_ids != null && q.user_equipment_ids.Length > 0 && !q.user_equipment_ids.Contains(e.user_equipment_id), "materials");
                s.Pay(c, ShopItemType.SC, 0, I(s.Row("equipments", e.equipment_id), "enhancement_cost_golds") * q.user_equipment_ids.Length, 0);
                var used = TakeEquipments(c, q.user_equipment_ids);
                r.exp_result = EquipmentExp(s, e, used.Sum(x => I(s.Row("equipments", x.equipment_id), "exp")));
                r.user_equipment_id = e.user_equipment_id;
                r.equipment_id = e.equipment_id;
                s.Progress(c.Acc, MissionRuleType.TUTORIAL_EQUIPMENT_ENHANCE_COUNT, 1);
            });
            H<EquipmentLockRequest, EquipmentLockResponse>("equipment_lock", (c, q, r) => Find(c.Acc.Data.user_equipments, x => x.user_equipment_id == q.user_equipment_id, "equipment").locked = q.locked);
            H<EquipmentSellRequest, EquipmentSellResponse>("equipment_sell", (c, q, r) =>
            {
                r.gold = TakeEquipments(c, q.user_equipment_ids).Sum(x => I(c.State.Row("equipments", x.equipment_id), "sell_price"));
                c.Acc.User.gold += r.gold;
            });
            H<ItemSellRequest, ItemSellResponse>("item_sell", (c, q, r) =>
            {
                foreach (var x in q.items ?? new ItemSet[0])
                {
                    c.State.Pay(c, ShopItemType.ITEM, x.item_id, x.num, 0);
                    r.gold += I(c.State.Row("items", x.item_id), "sell_price") * x.num;
                }
                c.Acc.User.gold += r.gold;
            });

            // follows
            H<FollowFindRequest, FollowFindResponse>("follow_find", (c, q, r) =>
            {
                var other = c.State.Users.Values.FirstOrDefault(x => x.User.friend_code == q.friend_code && x != c.Acc);
                Check(other != null, "no such friend code", APIErrorType.USER_NOT_FOUND);
                r.user_profile = c.State.Profile(other, c.Acc);
            });
            H<FollowAddRequest, FollowAddResponse>("follow_add", (c, q, r) =>
            {
                var d = c.Acc.Data;
                Check(q.user_id != c.Acc.Id && c.State.Users.TryGetValue(q.user_id, out var other), "no such user", APIErrorType.USER_NOT_FOUND);
                Check(!d.user_follows.Any(f => f.user_id == q.user_id), "already followed", APIErrorType.FOLLOW_DUPLICATE);
                Check(d.user_follows.Length < d.user.follow_max, "follow count over", APIErrorType.FOLLOW_COUNT_OVER);
                var p = c.State.Profile(c.State.Users[q.user_id], c.Acc);
                p.is_follow = true;
                d.user_follows = State.Add(d.user_follows, p);
                c.State.Progress(c.Acc, MissionRuleType.FOLLOW_NUM, d.user_follows.Length, true);
            });
            H<FollowRemoveRequest, FollowRemoveResponse>("follow_remove", (c, q, r) =>
            {
                Find(c.Acc.Data.user_follows, f => f.user_id == q.user_id, "follow");
                c.Acc.Data.user_follows = c.Acc.Data.user_follows.Where(f => f.user_id != q.user_id).ToArray();
            });

            // arena
            H<ArenaOpenRequest, ArenaOpenResponse>("arena_open", (c, q, r) =>
            {
                var ua = c.Acc.Data.user_arena;
                var spec = c.State.Row("arena_specs", ua.arena_spec_id);
                ua.status = spec == null ? ArenaStatusType.NONE : c.State.Now < (uint)I(spec, "started_at") ? ArenaStatusType.OPENED : c.State.Now < (uint)I(spec, "ended_at") ? ArenaStatusType.STARTED : ArenaStatusType.ENDED;
            });
            H<ArenaDeckSaveRequest, ArenaDeckSaveResponse>("arena_deck_save", (c, q, r) =>
            {
                Check((q.user_unit_ids ?? new long[0]).All(id => id == 0 || c.Acc.Data.user_units.Any(u => u.user_unit_id == id)), "unit not owned"); // 0: an empty slot
                c.Acc.Data.user_arena_deck = new UserArenaDeck { user_unit_ids = q.user_unit_ids ?? new long[0] };
            });
            H<ArenaBattleStartRequest, ArenaBattleStartResponse>("arena_battle_start", (c, q, r) =>
            {
                var s = c.State;
                var d = c.Acc.Data;
                var spec = s.Row("arena_specs", q.arena_spec_id);
                Check(spec != null && Active(new JsonObject { ["start_date"] = I(spec, "started_at"), ["end_date"] = I(spec, "ended_at") }, s.Now), "arena closed");
                int cost = Math.Max(1, s.Const("ARENA_STAMINA_COST"));
                Check(d.user.arena_stamina >= cost, "no arena stamina");
                d.user.arena_stamina -= cost;
                var other = s.Users.Values.Where(x => x != c.Acc && x.Data.user_arena_deck.user_unit_ids.Length > 0).OrderBy(x => s.Rng.Next()).FirstOrDefault();
                var dummy = s.Rows("arena_dummy_players").FirstOrDefault();
                var mine = d.user_arena_deck.user_unit_ids.Length > 0 ? d.user_arena_deck.user_unit_ids : d.user_decks[0].user_unit_ids;
                d.user_arena_battle = new UserArenaBattle
                {
                    arena_battle_id = c.Acc.NextId(), arena_spec_id = q.arena_spec_id, stage_id = S(spec, "stage_1_id"), units = s.DeckBattlers(c.Acc, mine),
                    // the opponent's party by slot, the index the arena's layout places each by (an empty slot stays null)
                    enemies = other != null ? other.Data.user_arena_deck.user_unit_ids.Select(id => s.DeckBattlers(other, new[] { id }).FirstOrDefault()).ToArray() : s.Enemies(Enumerable.Range(1, 5).Select(i => s.Row("enemies", I(dummy, "enemy_id_" + i))).ToArray()),
                    opponents_user_id = other?.Id ?? 0, opponents_name = other != null ? other.User.user_name : S(dummy, "name"), opponents_follow = other != null && d.user_follows.Any(f => f.user_id == other.Id),
                    opponents_arena_info = other != null ? other.Data.user_arena : new UserArena { rank = I(dummy, "rank"), tier = I(dummy, "tier"), point = I(dummy, "point") },
                };
            });
            H<ArenaBattleEndRequest, ArenaBattleEndResponse>("arena_battle_end", (c, q, r) =>
            {
                var s = c.State;
                var d = c.Acc.Data;
                var b = d.user_arena_battle;
                Check(b.arena_battle_id != 0, "no arena battle");
                var ua = d.user_arena;
                var spec = s.Row("arena_specs", b.arena_spec_id);
                var ranks = s.Rows("arena_data").Where(x => I(x, "arena_data_id") == I(spec, "arena_data_id")).OrderBy(x => I(x, "points")).ToList();
                r.rank_result = new ArenaRankResult { before_rank = ua.rank, before_tier = ua.tier, before_point = (int)ua.point, before_ranking = ua.ranking };
                int pts = q.win ? I(spec, "win_points") : -I(spec, "lose_points");
                r.point_result = new ArenaPointResult { point_base = pts, unit_bonus_ratio = 1.0, rule_bonuses = new ArenaRuleBonus[0], point_sum = pts };
                ua.point = Math.Max(0, ua.point + pts);
                ua.battle_count++;
                if (q.win) ua.win_count++;
                var now = ranks.LastOrDefault(x => I(x, "points") <= ua.point);
                if (now != null && I(now, "rank") > ua.rank)
                {
                    s.GiveSet(c, s.Row("arena_tier_rewards", I(now, "reward_id")));
                    d.user_score.max_arena_rank_name = S(now, "name");
                }
                if (now != null) { ua.rank = I(now, "rank"); ua.tier = I(now, "tier"); }
                d.user_score.max_arena_point = Math.Max(d.user_score.max_arena_point, (int)ua.point);
                ua.ranking = s.Users.Values.Count(x => x.Data.user_arena.point > ua.point) + 1;
                r.rank_result.after_rank = ua.rank;
                r.rank_result.after_tier = ua.tier;
                r.rank_result.after_point = (int)ua.point;
                r.rank_result.after_ranking = ua.ranking;
                r.arena_spec_id = b.arena_spec_id;
                if (b.opponents_user_id != 0) r.opponents_profile = s.Profile(s.Users[b.opponents_user_id], c.Acc);
                d.user_arena_battle = NoArenaBattle();
                s.Progress(c.Acc, MissionRuleType.ARENA_PLAY_COUNT, 1);
                if (q.win) s.Progress(c.Acc, MissionRuleType.ARENA_WIN_COUNT, 1);
                s.Progress(c.Acc, MissionRuleType.ARENA_POINT_MAX, ua.point, true);
            });

            // dungeon
            H<DungeonStartRequest, DungeonStartResponse>("dungeon_start", (c, q, r) =>
            {
                var s = c.State;
                var d = c.Acc.Data;
                var dungeon = s.Rows("dungeons").FirstOrDefault(x => Active(new JsonObject { ["start_date"] = I(x, "opened_at"), ["end_date"] = I(x, "closed_at") }, s.Now));
                Check(dungeon != null, "no dungeon open");
                var deck = Find(d.user_decks, x => x.deck_id == q.deck_id, "deck");
                Check(d.user.dungeon_stamina > 0, "no dungeon stamina");
                d.user.dungeon_stamina--;
                d.user_dungeon = new UserDungeon
                {
                    dungeon_id = I(dungeon, "id"), deck_id = q.deck_id, past_floors = new Floor[0], next_floors = Floors(s, I(dungeon, "id"), 1), battles = new DungeonBattle[0], retires = new bool[deck.user_unit_ids.Length], // one a party slot
                    treasure_total = new TreasureResultSummary(), drop_rewards = new RewardItem[0], treasure_rewards = new TreasureRewardItem[0],
                };
            });
            H<DungeonBattleStartRequest, DungeonBattleStartResponse>("dungeon_battle_start", (c, q, r) =>
            {
                var s = c.State;
                var ud = c.Acc.Data.user_dungeon;
                Check(ud != null && !ud.ended && q.floor != null && ud.next_floors.Any(f => f.floor_id == q.floor.floor_id), "floor not reachable");
                Check(ud.battles.Length < Math.Max(1, s.Const("DUNGEON_BATTLE_MAX")) * 100, "battle limit");
                var deck = Find(c.Acc.Data.user_decks, x => x.deck_id == ud.deck_id, "deck");
                ud.battles = State.Add(ud.battles, new DungeonBattle { floor_id = q.floor.floor_id, units = s.DeckBattlers(c.Acc, deck.user_unit_ids), enemies = s.Enemies(S(s.Row("dungeon_floors", q.floor.floor_id), "stage_id")) });
            });
            H<DungeonBattleEndRequest, DungeonBattleEndResponse>("dungeon_battle_end", (c, q, r) =>
            {
                var s = c.State;
                var ud = c.Acc.Data.user_dungeon;
                Check(ud != null && ud.battles.Length > 0 && !ud.battles.Last().ended, "no dungeon battle");
                var b = ud.battles.Last();
                b.ended = true;
                b.clear = q.clear;
                ud.retires = q.retires ?? new bool[0];
                if (!q.clear)
                {
                    ud.ended = true;
                    return;
                }
                var floor = s.Row("dungeon_floors", b.floor_id);
                ud.past_floors = State.Add(ud.past_floors, new Floor { floor_id = b.floor_id });
                ud.score_total += I(floor, "clear_points");
                ud.drop_rewards = State.Add(ud.drop_rewards, s.Give(c, ShopItemType.SC, 0, I(floor, "clear_points")));
                ud.next_floors = Floors(s, ud.dungeon_id, ud.past_floors.Length + 1);
                ud.ended = ud.next_floors.Length == 0;
                s.Progress(c.Acc, MissionRuleType.DUNGEON_CLEAR_COUNT, 1);
                s.Progress(c.Acc, MissionRuleType.DUNGEON_MAX_FLOOR, ud.past_floors.Length, true);
                s.Progress(c.Acc, MissionRuleType.DAIRY_DUNGEON_SCORE, ud.score_total, true);
                r.overflow_reward_items = c.Overflow.ToArray();
            });

            // hunters guild
            H<HunterTaskReceiveRequest, HunterTaskReceiveResponse>("hunter_task_receive", (c, q, r) =>
            {
                var t = Find(c.Acc.Data.user_hunter_tasks, x => x.hunter_task_id == q.hunter_task_id, "hunter task");
                Check(t.status == UserHunterTaskStatusType.ENABLE, "task not open");
                t.status = UserHunterTaskStatusType.ACTIVE;
                t.quest_clear_count = 0;
                var row = c.State.Row("hunter_tasks", t.hunter_task_id);
                for (int i = 1; i <= 8; i++) if (I(row, "quest_" + i + "_id") != 0) c.State.OpenQuest(c.Acc, I(row, "quest_" + i + "_id"));
            });
            H<HunterTaskStopRequest, HunterTaskStopResponse>("hunter_task_stop", (c, q, r) =>
            {
                var t = Find(c.Acc.Data.user_hunter_tasks, x => x.hunter_task_id == q.hunter_task_id, "hunter task");
                Check(t.status == UserHunterTaskStatusType.ACTIVE, "task not active");
                t.status = UserHunterTaskStatusType.ENABLE;
                t.quest_clear_count = 0;
            });
            H<HunterTaskCompleteRequest, HunterTaskCompleteResponse>("hunter_task_complete", (c, q, r) =>
            {
                var t = Find(c.Acc.Data.user_hunter_tasks, x => x.hunter_task_id == q.hunter_task_id, "hunter task");
                Check(t.status == UserHunterTaskStatusType.ACTIVE && t.quest_clear_count == t.quest_count, "task not done");
                c.State.GiveSlots(c, c.State.Row("hunter_tasks", t.hunter_task_id), 3);
                c.Acc.Data.user_hunter_tasks = c.Acc.Data.user_hunter_tasks.Where(x => x != t).ToArray();
                c.Acc.DoneTasks.Add(t.hunter_task_id);
                OpenHunterTasks(c.State, c.Acc);
                r.overflow_reward_items = c.Overflow.ToArray();
            });
            H<HunterRankUpRequest, HunterRankUpResponse>("hunter_rank_up", (c, q, r) =>
            {
                var s = c.State;
                var u = c.Acc.User;
                var next = s.Rows("hunter_rank_tables").FirstOrDefault(x => I(x, "hunter_rank") == u.hunter_rank + 1);
                Check(next != null, "max hunter rank");
                var point = s.Rows("items").FirstOrDefault(x => E<ItemType>(x, "type") == ItemType.HUNTERS_GUILD_POINT);
                Check(c.Acc.Data.user_items.Where(x => x.item_id == I(point, "id")).Sum(x => x.num) >= I(next, "hunter_rank_point"), "not enough guild points");
                u.hunter_rank++;
                OpenHunterTasks(s, c.Acc);
            });

            // account and settings
            H<DeviceChangeRegisterRequest, DeviceChangeRegisterResponse>("device_change_register", (c, q, r) =>
            {
                Check(!string.IsNullOrEmpty(q.password), "password required");
                c.Acc.TransferCode = r.code = (c.Acc.Id * 7 + c.State.Rng.Next(1000)).ToString("X8");
                c.Acc.TransferPassword = q.password;
            });
            H<DeviceChangeRequest, DeviceChangeResponse>("device_change", (c, q, r) =>
            {
                var s = c.State;
                var acc = s.Users.Values.FirstOrDefault(x => x.TransferCode == q.code && q.code != null);
                Check(acc != null || s.Users.Values.Any(x => x.User.display_id == q.code), "no such user", APIErrorType.DEVICE_CHANGE_USER_NOT_FOUND);
                Check(acc != null, "transfer not requested", APIErrorType.DEVICE_CHANGE_NOT_REQUESTED);
                Check(acc.TransferPassword == q.password, "wrong password", APIErrorType.DEVICE_CHANGE_INVALID_PASSWORD);
                Check(!string.IsNullOrEmpty(q.auth_code), "auth code required");
                if (s.Auth.TryGetValue(q.auth_code, out var blank) && blank != acc) s.Users.Remove(blank.Id);
                s.Auth.Remove(acc.AuthCode);
                foreach (var k in s.Sessions.Where(p => p.Value == acc).Select(p => p.Key).ToList()) s.Sessions.Remove(k);
                acc.AuthCode = q.auth_code;
                acc.TransferCode = null;
                s.Auth[q.auth_code] = acc;
            });
            H<PushReceiveSettingChangeRequest, PushReceiveSettingChangeResponse>("push_receive_setting_change", (c, q, r) => c.Acc.User.notice_refused = q.notice_refused);
            H<PushTokenRegistRequest, PushTokenRegistResponse>("push_token_regist", (c, q, r) => c.Acc.PushToken = q.token);
            H<PlayerNameUpdateRequest, PlayerNameUpdateResponse>("player_name_update", (c, q, r) =>
            {
                var name = (q.name ?? string.Empty).Trim();
                Check(name.Length > 0 && name.Length <= 12, "name length");
                Check(!c.State.M["ng_words"].AsArray().Any(w => name.IndexOf((string)w, StringComparison.OrdinalIgnoreCase) >= 0), "ng word", APIErrorType.NG_WORD);
                c.Acc.User.user_name = name;
            });
            H<GameUnlockRequest, GameUnlockResponse>("game_unlock", (c, q, r) =>
            {
                var l = c.Acc.Data.user_lock;
                if (!l.flags.Contains(q.flag)) l.flags = State.Add(l.flags, q.flag);
            });
            H<UserAgeSetRequest, UserAgeSetResponse>("user_age_set", (c, q, r) =>
            {
                c.Acc.User.age = q.age;
                c.Acc.User.age_expire = c.State.Now + 30u * 86400;
            });

            // purchases: nothing is granted unless the store's receipt says paid
            H<PurchaseStatusRequest, PurchaseStatusResponse>("purchase_status", (c, q, r) => r.vaid = true);
            H<PurchaseStartTransactionRequest, PurchaseStartTransactionResponse>("purchase_start_transaction", (c, q, r) =>
            {
                var item = c.State.Row("hc_shop_items", q.item_id);
                var uh = c.Acc.Data.user_hc_shop_items.FirstOrDefault(x => x.hc_shop_item_id == q.item_id);
                Check(item != null && uh != null && Active(item, c.State.Now), "no such item", APIErrorType.PURCHASE_INVALID_ITEM);
                Check(uh.enable && (I(item, "saleble_num") == 0 || uh.num < I(item, "saleble_num")), "limit over", APIErrorType.PURCHASE_COUNT_LIMIT_OVER);
                Check(c.Acc.User.age != AgeType.UNKNOWN, "age required", APIErrorType.PURCHASE_AGE_REQUIRED);
                r.purchase_id = Guid.NewGuid().ToString("N");
                c.Acc.Purchases[r.purchase_id] = new PurchaseTransactionStatus { purchase_id = r.purchase_id, status = PurchaseStatus.INTERNAL_BEGIN, is_self = true };
                c.Acc.PurchaseItems[r.purchase_id] = q.item_id;
            });
            H<PurchaseEndTransactionRequest, PurchaseEndTransactionResponse>("purchase_end_transaction", (c, q, r) =>
            {
                var s = c.State;
                PurchaseTransactionStatus p = null;
                Check(q.purchase_id != null && c.Acc.Purchases.TryGetValue(q.purchase_id, out p), "no such purchase", APIErrorType.PURCHASE_NOT_FOUND_TRANSACTION);
                Check(p.status == PurchaseStatus.INTERNAL_BEGIN, "purchase state", APIErrorType.PURCHASE_INVALID_STATE);
                var uh = c.Acc.Data.user_hc_shop_items.First(x => x.hc_shop_item_id == c.Acc.PurchaseItems[q.purchase_id]);
                JsonObject receipt = null;
                try { receipt = JsonNode.Parse(q.google_data?.purchase_data_json ?? string.Empty) as JsonObject; } catch (Exception) { }
                bool paid = receipt != null && q.google_data.transaction_id != null && S(receipt, "orderId") == q.google_data.transaction_id
                    && S(receipt, "productId") == uh.product_id_google && (receipt["purchaseState"] == null || I(receipt, "purchaseState") == 0);
                Check(paid, "store did not confirm the payment", APIErrorType.PURCHASE_INVALID_PARAMS);
                Check(!s.Users.Values.SelectMany(x => x.Purchases.Values).Any(x => x.transaction_id == q.google_data.transaction_id), "transaction used", APIErrorType.PURCHASE_INVALID_STATE);
                p.transaction_id = q.google_data.transaction_id;
                p.status = PurchaseStatus.GIVE_AFTER;
                var item = s.Row("hc_shop_items", uh.hc_shop_item_id);
                c.Acc.User.gem += I(item, "gem");
                c.Acc.HcAdds.Add(new HcAddLog { added_at = s.Now, hc_type = HcType.PAID, add_type = HcAddType.PURCHASE, amount = I(item, "gem") });
                if (I(item, "lucky_box_id") != 0) c.Acc.Data.user_lucky_boxes = State.Add(c.Acc.Data.user_lucky_boxes, new UserLuckyBox { lucky_box_id = I(item, "lucky_box_id"), login_days = 1, expire_at = s.Now + 30u * 86400 });
                uh.num++;
                uh.enable = I(item, "saleble_num") == 0 || uh.num < I(item, "saleble_num");
            });
            H<PurchaseCancelRequest, PurchaseCancelResponse>("purchase_cancel", (c, q, r) =>
            {
                PurchaseTransactionStatus p = null;
                Check(q.purchase_id != null && c.Acc.Purchases.TryGetValue(q.purchase_id, out p), "no such purchase", APIErrorType.PURCHASE_NOT_FOUND_TRANSACTION);
                Check(p.status == PurchaseStatus.INTERNAL_BEGIN, "purchase state", APIErrorType.PURCHASE_INVALID_STATE);
                p.status = PurchaseStatus.CANCEL;
            });
            H<PurchaseFailReportRequest, PurchaseFailReportResponse>("purchase_fail_report", (c, q, r) => Console.WriteLine("[GameServer] purchase failed: item " + q.item_id + " " + q.error_code));
            H<PurchaseTransactionStatusGetRequest, PurchaseTransactionStatusGetResponse>("purchase_transaction_status_get", (c, q, r) =>
                r.status = c.State.Users.Values.SelectMany(x => x.Purchases.Values.Select(p => new PurchaseTransactionStatus { purchase_id = p.purchase_id, transaction_id = p.transaction_id, status = p.status, is_self = x == c.Acc }))
                    .Where(p => q.transaction_ids != null && q.transaction_ids.Contains(p.transaction_id)).ToArray());
            H<HcAddLogGetRequest, HcAddLogGetResponse>("hc_add_log_get", (c, q, r) => r.list = c.Acc.HcAdds.ToArray());
            H<HcSpendLogGetRequest, HcSpendLogGetResponse>("hc_spend_log_get", (c, q, r) => r.list = c.Acc.HcSpends.ToArray());

            // debug
            H<DebugSignupRequest, DebugSignupResponse>("debug_signup", (c, q, r) =>
            {
                Check(q.user_id == 0 || c.State.Users.ContainsKey(q.user_id), "no such user", APIErrorType.USER_NOT_FOUND);
                r.auth_code = q.user_id == 0 ? c.State.Signup().AuthCode : c.State.Users[q.user_id].AuthCode;
            });
            H<DebugGetUserListRequest, DebugGetUserListResponse>("debug_get_user_list", (c, q, r) => r.user_list = c.State.Users.Values.Select(x => x.User).ToArray());
            H<DebugGetFriendcodeRequest, DebugGetFriendcodeResponse>("debug_get_friendcode", (c, q, r) =>
            {
                Check(c.State.Users.ContainsKey(q.user_id), "no such user", APIErrorType.USER_NOT_FOUND);
                r.friend_code = c.State.Users[q.user_id].User.friend_code;
            });
            H<DebugAddFreeGemRequest, DebugAddFreeGemResponse>("debug_add_free_gem", (c, q, r) => c.State.Give(c, ShopItemType.HC, 0, q.amount));
            H<DebugAddGemRequest, DebugAddGemResponse>("debug_add_gem", (c, q, r) => c.Acc.User.gem += Math.Max(1, I(c.State.Row("hc_shop_items", q.item_id), "gem")));
            H<DebugAddItemsRequest, DebugAddItemsResponse>("debug_add_items", (c, q, r) => { foreach (var id in q.item_ids ?? new int[0]) c.State.Give(c, ShopItemType.ITEM, id, q.amount); });
            H<DebugAddUnitsRequest, DebugAddUnitsResponse>("debug_add_units", (c, q, r) =>
            {
                foreach (var id in q.unit_ids ?? new int[0])
                {
                    var uu = new UserUnit { user_unit_id = c.Acc.NextId(), unit_id = id, level = Math.Max(1, q.level), exp = q.exp };
                    c.Acc.Data.user_units = State.Add(c.Acc.Data.user_units, uu);
                    c.Acc.Data.user_unit_equipments = State.Add(c.Acc.Data.user_unit_equipments, new UserUnitEquipment { user_unit_id = uu.user_unit_id });
                    c.State.OpenCharacterQuests(c.Acc, uu);
                }
            });
            H<DebugAddEquipmentsRequest, DebugAddEquipmentsResponse>("debug_add_equipments", (c, q, r) =>
            {
                foreach (var id in q.equipment_ids ?? new int[0])
                    for (int i = 0; i < Math.Max(1, q.amount); i++)
                        c.Acc.Data.user_equipments = State.Add(c.Acc.Data.user_equipments, new UserEquipment { user_equipment_id = c.Acc.NextId(), equipment_id = id, level = Math.Max(1, q.level), exp = q.exp });
            });
            H<DebugAddPresentRequest, DebugAddPresentResponse>("debug_add_present", (c, q, r) => c.State.AddPresent(c.Acc, 0, q.flavor, new RewardItem(q.item_type, q.item_id, q.item_value), (uint)(Math.Max(1, q.life) * 86400)));
            H<DebugGetLuckyBoxRequest, DebugGetLuckyBoxResponse>("debug_get_lucky_box", (c, q, r) => c.Acc.Data.user_lucky_boxes = State.Add(c.Acc.Data.user_lucky_boxes, new UserLuckyBox { lucky_box_id = q.lucky_box_id, login_days = 1, expire_at = c.State.Now + 30u * 86400 }));
            H<DebugGetBattleUnitRequest, DebugGetBattleUnitResponse>("debug_get_battle_unit", (c, q, r) => r.battle_unit = c.State.DeckBattlers(c.Acc, new[] { q.user_unit_id }).FirstOrDefault());
            H<DebugOpenQuestsRequest, DebugOpenQuestsResponse>("debug_open_quests", (c, q, r) => { foreach (var id in q.quest_ids?.Length > 0 ? q.quest_ids : c.State.Rows("quests").Select(x => I(x, "id")).ToArray()) c.State.OpenQuest(c.Acc, id); });
            H<DebugTargetQuestOpenRequest, DebugTargetQuestOpenResponse>("debug_target_quest_open", (c, q, r) =>
            {
                for (var row = c.State.Row("quests", q.target_quest_id); row != null; row = c.State.Row("quests", I(row, "premise_quest_id")))
                {
                    c.State.OpenQuest(c.Acc, I(row, "id"));
                    if (I(row, "id") != q.target_quest_id) c.Acc.Data.user_quests.First(x => x.quest_id == I(row, "id")).clear_count = Math.Max(1, c.Acc.Data.user_quests.First(x => x.quest_id == I(row, "id")).clear_count);
                }
            });
            H<DebugPlayerLevelSetRequest, DebugPlayerLevelSetResponse>("debug_player_level_set", (c, q, r) =>
            {
                var row = c.State.Rows("player_exp_tables").Where(x => I(x, "level") <= q.level).OrderBy(x => I(x, "level")).LastOrDefault();
                if (row != null) c.State.PlayerExp(c.Acc, Math.Max(0, I(row, "exp") - c.State.PlayerTotalExp(c.Acc.User)));
                c.Acc.User.level = q.level;
                c.Acc.User.exp = 0; // the level's start
            });
            H<DebugSaveLogRequest, DebugSaveLogResponse>("debug_save_log", (c, q, r) => r.log_ids = (q.jsons ?? new string[0]).Select(j => c.Acc.NextId().ToString()).ToArray());
            H<DebugUnitAwakeRequest, DebugUnitAwakeResponse>("debug_unit_awake", (c, q, r) =>
            {
                var d = c.Acc.Data;
                foreach (var uu in d.user_units.Where(x => x.unit_id == q.unit_id))
                {
                    int board = I(c.State.Row("units", uu.unit_id), "awaking_board_id_1");
                    var ub = d.user_unit_awaking_boards.FirstOrDefault(x => x.user_unit_id == uu.user_unit_id && x.awaking_board_id == board);
                    if (ub == null) d.user_unit_awaking_boards = State.Add(d.user_unit_awaking_boards, ub = new UserUnitAwakingBoard { id = c.Acc.NextId(), user_unit_id = uu.user_unit_id, awaking_board_id = board, open_indexes = new int[0] });
                    ub.open_indexes = ub.open_indexes.Union(q.elements_ids ?? new int[0]).ToArray();
                }
            });
            H<DebugUpdateUserRequest, DebugUpdateUserResponse>("debug_update_user", (c, q, r) =>
            {
                Check(q.user != null, "user required");
                q.user.user_id = c.Acc.Id;
                c.Acc.Data.user = q.user;
            });
            H<DebugUpdateUserEquipmentRequest, DebugUpdateUserEquipmentResponse>("debug_update_user_equipment", (c, q, r) => Find(c.Acc.Data.user_equipments, x => x.user_equipment_id == q.user_equipment_id, "equipment").level = q.level);
            H<DebugUpdateUserUnitRequest, DebugUpdateUserUnitResponse>("debug_update_user_unit", (c, q, r) =>
            {
                var uu = Find(c.Acc.Data.user_units, x => x.user_unit_id == q.user_unit_id, "unit");
                uu.level = q.level > 0 ? q.level : uu.level;
                uu.unit_id = q.unit_id > 0 ? q.unit_id : uu.unit_id;
                c.State.OpenCharacterQuests(c.Acc, uu);
            });
            H<DebugServerTimeOffsetSetRequest, DebugServerTimeOffsetSetResponse>("debug_server_time_offset_set", (c, q, r) => c.State.TimeOffset = q.offset_seconds);
            H<DebugServerTimeSetRequest, DebugServerTimeSetResponse>("debug_server_time_set", (c, q, r) =>
            {
                Check(DateTimeOffset.TryParse(q.time, out var t), "bad time");
                c.State.TimeOffset = t.ToUnixTimeSeconds() - DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            });
        }

        static Floor[] Floors(State s, int dungeonId, int number)
        {
            var g = s.Rows("dungeon_floor_groups").FirstOrDefault(x => I(x, "dungeon_id") == dungeonId && I(x, "floor_number") == number);
            return Enumerable.Range(1, 3).Select(i => I(g, "floor_" + i + "_id")).Where(id => id != 0).Select(id => new Floor { floor_id = id }).ToArray();
        }
    }
}
