/*
 * Debug and setup coroutines that drive a client against its game server through RequestProcessor,
 * plus a few local asset-bundle dumps. Syokika runs the startup chain in order (public master
 * data, sign-up or sign-in, full master data, the bundle manifest, then sound), and each step
 * finishes before the next begins. Most other methods build one debug request, yield on it, and
 * log or call an optional callback only when the request reports no error. Several helpers change
 * UserDataProxy.instance.user locally first and then push the whole user object through
 * SetDebugUpdateUserRequest, so the local change and the request must happen in that order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Engine.Platforms.Unity.Asset;
using Engine.Common;
using Engine.Platforms.Unity;
using Engine.Sound;
using Game.Definition;
using Game.Model.Proxy;
using Game.Network;
using Master;
using Master.Util;
using Network.Api;
using Network.Http;
using System.Linq;
using Game.Scene;
using Game.Utility;
using static Game.Constants;
using Master.Entity;


namespace Test
{
    /// <summary>
    /// Singleton with a private constructor, reached through the instance that the Singleton base
    /// provides; all its public methods are coroutines that a caller must run, for example with
    /// StartCoroutine or by yielding on them from another coroutine.
    /// </summary>
    public class SyokikaManager : Singleton<SyokikaManager>
    {
        private SyokikaManager()
        {
        }


        /// <summary>
        /// Each yield waits for the inner coroutine to finish, so sign-in starts only after public
        /// master data has loaded, and the manifest loads only after the full master data request
        /// has run.
        /// </summary>
        public IEnumerator Syokika(bool isDummy = false)
        {
            yield return PublicMasterGet();
            yield return SignIn();
            yield return GetMaster();
            yield return LoadManifest();
            yield return SoundPlayer.instance.Initialize();

            // Dumps the user data that the sign-in response callback filled, which shows the state
            // once the whole chain has finished.
            Debug.Log(JsonUtility.ToJson(UserDataProxy.instance.userData));

            yield break;
        }

        /// <summary>
        /// Reuses the auth code stored in Prefs when there is one; otherwise it signs up first,
        /// saves the new code, and only then signs in with it.
        /// </summary>
        public IEnumerator SignIn()
        {
            Prefs.Load();
            string auth_code = Prefs.Get("auth_code", string.Empty);
            Debug.Log($"auth_code : {auth_code}");
            if (string.IsNullOrEmpty(auth_code))
            {
                SignupRequest signupReq = new SignupRequest();
                yield return RequestProcessor.instance.Request<SignupRequest, SignupResponse, SignUpProxy>(signupReq, proxy =>
                {
                    Debug.Log($"#### SignupRequest res:{proxy.auth_code}");
                    auth_code = proxy.auth_code;
                });
                // If sign-up gave no code, the coroutine ends here, so no sign-in is sent and no
                // session id is set.
                if (string.IsNullOrEmpty(auth_code))
                {
                    yield break;
                }

                // Saving the code straight away means later runs take the sign-in-only path
                // instead of creating another account.
                Prefs.Set("auth_code", auth_code);
                Prefs.Save();
            }

            SigninRequest signinReq = new SigninRequest();
            signinReq.auth_code = auth_code;
            yield return RequestProcessor.instance.Request<SigninRequest, SigninResponse, SignInProxy>(signinReq, proxy =>
            {
                Debug.Log(proxy.ToString());
                Prefs.Set("display_id", proxy.userData.user.display_id);
                Prefs.Save();
                // Stores the session id from the sign-in response in the shared request header
                // that RpcHttpClient holds, which is why GetMaster runs after SignIn in Syokika.
                RpcHttpClient.RequestHeader.session_id = signinReq.GetResponse().session_id;
            });
            yield break;
        }

        public IEnumerator GetMaster()
        {
            MasterGetRequest request = new MasterGetRequest();
            // The response is read inside the completion callback and handed to Loader; the
            // progress callback does nothing.
            yield return RequestProcessor.instance.GetMaster(request, () =>
            {
                var data = request.GetResponse().data;
                Loader.Load(data);
            }, progress =>
            {
            });
            yield break;
        }

        /// <summary>
        /// Runs before sign-in in Syokika, so this master data is fetched without any session id
        /// from this class.
        /// </summary>
        IEnumerator PublicMasterGet()
        {
            PublicMasterGetRequest req_public = new PublicMasterGetRequest();
            yield return RequestProcessor.instance.Request<PublicMasterGetRequest, PublicMasterGetResponse>(req_public, () =>
            {
            });
            // The response is read after the yield instead of in the callback, so Loader.Load runs
            // once the request coroutine has ended.
            var data = req_public.GetResponse().data;
            Loader.Load(data);
            yield break;
        }


        /// <summary>
        /// Turns the callback-based manifest load into a coroutine: the first callback sets a local
        /// flag, and WaitUntil checks it every frame, so the wait ends only once that callback has
        /// run.
        /// </summary>
        public IEnumerator LoadManifest()
        {
            bool loaded = false;
            AssetPool.instance.LoadManifest(
                Game.Constants.bundleManifestFileName,
                (obj) =>
                {
                    loaded = true;
                },
                (obj) =>
                {
                });
            yield return new WaitUntil(() => loaded);
        }

        /// <summary>
        /// Fetches the asset URL data and logs its manifest URL and version; onfinish runs only
        /// when the request has no error.
        /// </summary>
        public IEnumerator GetAssetsUrl(Action onfinish = null)
        {
            AssetsUrlGetRequest request = new AssetsUrlGetRequest();
            yield return RequestProcessor.instance.Request(request, () =>
            {
                if (!request.IsError())
                {
                    Debug.Log($"manifest_url:{request.GetResponse().manifest_url}");
                    Debug.Log($"version:{request.GetResponse().version}");
                    onfinish?.Invoke();
                }
            });
        }

        public IEnumerator GetUserData()
        {
            // An empty type array is passed to the user data request, so the request itself
            // decides which data comes back.
            var types = new UserDataType[] { };
            var request = new UserDataGetRequest(types);
            yield return RequestProcessor.instance.Request<UserDataGetRequest, UserDataGetResponse, UserDataGetRequest>(request,
              (proxy) =>
              {
                  JsonUtility.ToJson(proxy);
              });
        }

        /// <summary>
        /// Sends the whole local user object, so any field a caller set on
        /// UserDataProxy.instance.user just before this call goes to the server along with the
        /// rest.
        /// </summary>
        public IEnumerator SetDebugUpdateUserRequest(Action onfinish = null)
        {
            Debug.Log("Userデータ更新");
            DebugUpdateUserRequest request = new DebugUpdateUserRequest();
            request.user = UserDataProxy.instance.user;
            yield return RequestProcessor.instance.Request(request, () =>
            {
                if (!request.IsError())
                {
                    Debug.Log("更新しました！");
                    onfinish?.Invoke();
                }
            });
        }

        /// <summary>
        /// Grants the same amount of each listed item in a single request.
        /// </summary>
        public IEnumerator SetItems(int[] item_ids, int amount)
        {
            Debug.Log("UserItem追加");
            DebugAddItemsRequest request = new DebugAddItemsRequest();
            request.item_ids = item_ids;
            request.amount = amount;
            yield return RequestProcessor.instance.Request(request, () =>
            {
                if (!request.IsError())
                {
                    Debug.Log("追加しました！");
                }
            });
        }

        public IEnumerator SetEquip(int[] equipment_ids, int amount = 1, int level = 1)
        {
            Debug.Log("装備追加");
            DebugAddEquipmentsRequest request = new DebugAddEquipmentsRequest();
            request.equipment_ids = equipment_ids;
            request.amount = amount;
            request.level = level;
            yield return RequestProcessor.instance.Request(request, () =>
            {
                if (!request.IsError())
                {
                    Debug.Log("追加しました！");
                }
            });
        }

        public IEnumerator SetDebugUnits(int[] unit_ids, int level, int exp)
        {
            Debug.Log("Units追加");
            DebugAddUnitsRequest request = new DebugAddUnitsRequest();
            request.unit_ids = unit_ids;
            request.level = level;
            request.exp = exp;
            yield return RequestProcessor.instance.Request(request, () =>
            {
                if (!request.IsError())
                {
                    Debug.Log("追加しました！");
                }
            });
        }

        /// <summary>
        /// The int id is widened to long because the evolve request takes a 64-bit user unit id;
        /// after a good response, every unit in the returned user data is logged.
        /// </summary>
        public IEnumerator SetDebugEvoluteUnit(int user_unit_id)
        {
            UnitEvoluteRequest request = new UnitEvoluteRequest();
            request.user_unit_id = Convert.ToInt64(user_unit_id);
            yield return RequestProcessor.instance.Request<UnitEvoluteRequest, UnitEvoluteResponse, EvoluteUnitProxy>(request,
              (proxy) =>
              {
                  if (!request.IsError())
                  {
                      Debug.Log("進化実行！");
                      JsonUtility.ToJson(proxy);
                      var units = proxy.user_data.user_units;
                      foreach (Network.Api.UserUnit unit in units)
                      {
                          Debug.Log($"user_unit_id:{unit.user_unit_id}");
                          Debug.Log($"unit_id:{unit.unit_id}");
                          Debug.Log($"level:{unit.level}");
                          Debug.Log($"exp:{unit.exp}");
                      }
                  }
              });
        }

        /// <summary>
        /// Sets the level and the master unit id of one owned unit; changing unit_id is how
        /// DebugUpdateUnitRareTask swaps a unit for another rarity of the same variation.
        /// </summary>
        public IEnumerator DebugUpdateUserUnitTask(long user_unit_id, int level, int unit_id, Action onFinish = null)
        {
            var req = new DebugUpdateUserUnitRequest();
            req.user_unit_id = user_unit_id;
            req.level = level;
            req.unit_id = unit_id;

            yield return RequestProcessor.instance.Request(req, () =>
            {
                if (!req.IsError())
                {
                    Debug.Log("更新しました！");
                    onFinish?.Invoke();
                }
            });
        }

        /// <summary>
        /// Pushes the stamina recovery time forward from the current UTC unix time instead of
        /// setting stamina directly.
        /// </summary>
        public IEnumerator DebugUpdateStaminaTask(int stamina)
        {
            var now = DateUtility.NowUtcUnixTime();
            // Offset = interval amount × STAMINA_RECOVER_SECOND × stamina; for example, with an
            // interval amount of 1, 300 recovery seconds and stamina 5, the time becomes now +
            // 1500. Convert.ToUInt32 throws if that product is negative.
            UserDataProxy.instance.user.stamina_recover_time = now + Convert.ToUInt32(Game.Constants.stamina_recover_amount_per_interval * Master.Consts.GetByName("STAMINA_RECOVER_SECOND").value_int * stamina);
            yield return SetDebugUpdateUserRequest();
            Debug.Log(UserDataProxy.instance.ToJson());
            // The header view is refreshed by hand after the update so that it shows the new
            // values.
            SingletonBehaviour<HeaderView>.instance.OnUpdateUserDataProxy(UserDataProxy.instance);
        }

        /// <summary>
        /// On success, logs the user data, refreshes the header view, then runs onfinish.
        /// </summary>
        public IEnumerator PlayerLevelSetTask(int level, Action onfinish = null)
        {
            Debug.Log("プレイヤーレベル更新");
            var request = new DebugPlayerLevelSetRequest();
            request.level = level;
            yield return RequestProcessor.instance.Request(request, () =>
            {
                if (!request.IsError())
                {
                    Debug.Log("更新しました！");
                    Debug.Log(UserDataProxy.instance.ToJson());
                    SingletonBehaviour<HeaderView>.instance.OnUpdateUserDataProxy(UserDataProxy.instance);
                    onfinish?.Invoke();
                }
            });
        }

        public IEnumerator GameUnlockTask(bool skip, Action onfinish = null)
        {
            Debug.Log("チュートリアル更新");
            // Always unlocks the tutorial-pass content type; the skip argument does not change the
            // request.
            var request = new GameUnlockRequest((int)CONTENT_TYPE.TUTORIAL_PASS);
            yield return RequestProcessor.instance.Request(request, () =>
            {
                if (!request.IsError())
                {
                    Debug.Log("更新しました！");
                    Debug.Log(UserDataProxy.instance.ToJson());
                    SingletonBehaviour<HeaderView>.instance.OnUpdateUserDataProxy(UserDataProxy.instance);
                    onfinish?.Invoke();
                }
            });
        }

        public IEnumerator DebugAddCharacterTask(int unit_id, int lv, int exp)
        {
            yield return SetDebugUnits(new int[] { unit_id }, lv, exp);
            Debug.Log(UserDataProxy.instance.ToJson());
        }

        /// <summary>
        /// Grants every non-enemy unit whose rarity and sub-rarity both match, at level rare × 10
        /// (rarity 5 gives level 50) and zero exp.
        /// </summary>
        public IEnumerator DebugAddCharacterTask(int rare, int subRare)
        {
            var ids = new List<int>();
            foreach (var unit in Units.List)
            {
                if (unit.rarity == rare && unit.sub_rarity == subRare && !isEnemy(unit))
                {
                    ids.Add(unit.id);
                }
            }
            // When no unit matches, no request is sent and nothing is logged.
            if (ids.Count() != 0)
            {
                yield return SetDebugUnits(ids.ToArray(), rare * 10, 0);
                Debug.Log(UserDataProxy.instance.ToJson());
            }
        }

        /// <summary>
        /// Contains check keeps a unit id from being sent twice, even if the master list holds it
        /// more than once.
        /// </summary>
        public IEnumerator DebugAddAllEnemiesTask()
        {
            var ids = new List<int>();
            foreach (var unit in Units.List)
            {
                if (ids.Contains(unit.id)) continue;

                if (isEnemy(unit))
                {
                    ids.Add(unit.id);
                }
            }
            if (ids.Count() != 0)
            {
                yield return SetDebugUnits(ids.ToArray(), 1, 0);
                Debug.Log(UserDataProxy.instance.ToJson());
            }
        }

        /// <summary>
        /// Sends one request per owned unit and waits for each in turn; max sets the level to
        /// rarity × 10 (rarity 3 gives level 30), otherwise the level is 1.
        /// </summary>
        public IEnumerator DebugUpdateUnitLvTask(bool max)
        {
            foreach (Network.Api.UserUnit unit in UserDataProxy.instance.userUnits)
            {
                var master = Units.GetById(unit.unit_id);
                yield return DebugUpdateUserUnitTask(unit.user_unit_id, max ? master.rarity * 10 : 1, unit.unit_id);
            }
        }

        /// <summary>
        /// For each owned unit, looks through units of the same variation for the first one with
        /// the requested rarity and sub-rarity; if none matches, the unit keeps its current master
        /// entry.
        /// </summary>
        public IEnumerator DebugUpdateUnitRareTask(int rare, int subRare)
        {
            foreach (Network.Api.UserUnit unit in UserDataProxy.instance.userUnits)
            {
                var master = Units.GetById(unit.unit_id);
                var variations = GetVariations(unit);
                var after = master;
                foreach (var v in variations)
                {
                    if (v.rarity == rare && v.sub_rarity == subRare)
                    {
                        after = v;
                        break;
                    }
                }
                // The level follows the chosen entry's rarity, so a unit moved to rarity 4 is set
                // to level 40 under the new unit id.
                yield return DebugUpdateUserUnitTask(unit.user_unit_id, after.rarity * 10, after.id);
            }
        }

        private List<Unit> GetVariations(Network.Api.UserUnit unit)
        {
            // Variations are every master unit whose variation value matches the owned unit's
            // master variation, including that master unit itself.
            var list = Units.List.FindAll(obj => obj.variation == unit.unitMaster.variation);
            return list;
        }
        /// <summary>
        /// A unit counts as an enemy only when its model name starts with "e"; the character and
        /// enemy grant tasks both use this test to split the unit list.
        /// </summary>
        private bool isEnemy(Unit unit)
        {
            return unit.model_name.StartsWith("e");
        }

        public IEnumerator AddAllItemsTask()
        {
            // Point-type items left out of the bulk grant; each skipped item is logged by name.
            List<ItemType> filter = new List<ItemType>
        {
            ItemType.HUNTERS_GUILD_POINT,   // ギルドポイント
            ItemType.FRIEND_POINT,          // フレンドポイント
            ItemType.CHARACTER_POINT,       //キャラクターポイント
            ItemType.DUNGEON_POINT,         // ダンジョンポイント
        };

            var items = new List<int>();
            foreach (Item item in Items.List)
            {
                if (!filter.Contains(item.type))
                {
                    items.Add(item.id);
                }
                else
                {
                    Debug.Log($"ignore:{item.name}:{item.type}");
                }
            }
            // All remaining item ids are granted 99 each in one request.
            yield return SetItems(items.ToArray(), 99);
            Debug.Log(UserDataProxy.instance.ToJson());
        }

        public IEnumerator AddAllEquipsTask()
        {
            var items = new List<int>();
            foreach (Equipment item in Equipments.List)
            {
                items.Add(item.id);
            }
            // No amount or level is passed, so SetEquip's defaults of amount 1 and level 1 apply
            // to every equipment.
            yield return SetEquip(items.ToArray());
            Debug.Log(UserDataProxy.instance.ToJson());
        }


        public IEnumerator DebugChangeUserNameTask(string userName)
        {
            UserDataProxy.instance.user.user_name = userName;
            yield return SetDebugUpdateUserRequest();
        }
        /// <summary>
        /// Free gems are granted by a dedicated request instead of through the user-object update.
        /// </summary>
        public IEnumerator DebugAddFreeGemTask(int gem)
        {
            DebugAddFreeGemRequest request = new DebugAddFreeGemRequest(gem);
            yield return RequestProcessor.instance.Request(request, () =>
            {
                if (!request.IsError())
                {
                    Debug.Log($"無償石を{gem}個取得しました！");
                }
            });
        }

        /// <summary>
        /// Uses the first entry of the shop item array as the gem purchase to simulate; when the
        /// array is null or empty, nothing is sent.
        /// </summary>
        public IEnumerator DebugAddGemTask()
        {
            if (HcShopItems.Array != null && HcShopItems.Array.Count() > 0)
            {
                var item_id = HcShopItems.Array[0].id;
                DebugAddGemRequest request = new DebugAddGemRequest(item_id);
                yield return RequestProcessor.instance.Request(request, () =>
                {
                    if (!request.IsError())
                    {
                        Debug.Log($"{HcShopItems.Array[0].name}を購入しました！");
                    }
                });
            }
        }

        /// <summary>
        /// Besides adding gold to the local value, this rewrites the user name to an underscore
        /// followed by the user id, and both changes go out in the same full-user update.
        /// </summary>
        public IEnumerator DebugAddGoldTask(int gold)
        {
            UserDataProxy.instance.user.user_name = '_' + UserDataProxy.instance.user.user_id.ToString();
            UserDataProxy.instance.user.gold += gold;
            yield return SetDebugUpdateUserRequest();
        }

        /// <summary>
        /// Sets arena stamina to the given value instead of adding to it, renames the user in the
        /// same way as DebugAddGoldTask, then refreshes the header view after the update.
        /// </summary>
        public IEnumerator DebugAddArenaStaminaTask(int stamina, Action onfinish = null)
        {
            UserDataProxy.instance.user.user_name = '_' + UserDataProxy.instance.user.user_id.ToString();
            UserDataProxy.instance.user.arena_stamina = stamina;
            yield return SetDebugUpdateUserRequest(onfinish);
            Debug.Log(UserDataProxy.instance.ToJson());
            SingletonBehaviour<HeaderView>.instance.OnUpdateUserDataProxy(UserDataProxy.instance);
        }

        public IEnumerator DebugBuyLuckyBoxTask(int lucky_box_id)
        {
            var request = new DebugGetLuckyBoxRequest(lucky_box_id);
            yield return RequestProcessor.instance.Request(request, () =>
            {
                Debug.Log(JsonUtility.ToJson(request.GetResponse()));
            });
        }

        public IEnumerator DebugOpenQuestsTask()
        {
            var request = new DebugOpenQuestsRequest(new int[] { });
            yield return RequestProcessor.instance.Request(request, () =>
            {
                Debug.Log(JsonUtility.ToJson(request.GetResponse()));
            });
        }

        public IEnumerator DebugGetUserListTask()
        {
            var request = new DebugGetUserListRequest();
            yield return RequestProcessor.instance.Request(request, () =>
            {
                Debug.Log(JsonUtility.ToJson(request.GetResponse()));
                foreach (var data in request.GetResponse().user_list)
                {
                    Debug.Log($"{data.user_name}:{data.display_id}");
                }
            });
        }

        /// <summary>
        /// onFinish runs as soon as the request callback fires, before the response is logged and
        /// whatever the error state is.
        /// </summary>
        public IEnumerator DebugSaveLogTask(string json, Action onFinish = null)
        {
            var request = new DebugSaveLogRequest();
            request.jsons = new string[] { json };
            yield return RequestProcessor.instance.Request(request, () =>
            {
                onFinish?.Invoke();
                Debug.Log(JsonUtility.ToJson(request.GetResponse()));
            });
        }

        /// <summary>
        /// Clears quests one after another by faking a start and a cleared end for each; itr is
        /// only the 1-based counter shown in the log.
        /// </summary>
        public IEnumerator DebugClearQuestTask(params int[] questIds)
        {
            var itr = 1;
            foreach (var questId in questIds)
            {
                // スタミナチェック
                if (UserDataProxy.instance.userProxy.currentStamina < Quests.GetById(questId).cost_stamina)
                {
                    List<Master.Entity.ShopItem> shop_items = Master.ShopItems.GetByItem1Type(Master.Entity.ShopItemType.ITEM);
                    Master.Entity.ShopItem shop_item = null;
                    foreach (Master.Entity.ShopItem select in shop_items)
                    {
                        if (Items.GetById(select.item_1_id).type == ItemType.STAMINA_RECOVERY)
                        {
                            shop_item = select;
                            break;
                        }
                    }
                    var req = new ShopItemPurchaseRequest();
                    req.shop_item_id = shop_item.id;
                    req.price_value = shop_item.price_value;

                    yield return RequestProcessor.instance.Request(req, () => { });
                }
                var startRequest = new QuestStartRequest();
                startRequest.quest_id = questId;
                // Every start uses the currently selected deck.
                startRequest.deck_id = UserDataProxy.instance.currentDeck.id;

                Debug.Log($"クエストID {questId} 開始 ({itr}/{questIds.Length})");
                yield return RequestProcessor.instance.Request(startRequest, () => { });
                // Short pause between the start and end requests, and again after each clear.
                yield return new WaitForSeconds(0.1f);

                // Thirty-two enemy retire flags, all set to true, go with a one-turn clear without
                // continues, five false retire flags and five zero skill counts.
                var enemie_retris = new bool[32];
                for (var e = 0; e < enemie_retris.Length; e++)
                {
                    enemie_retris[e] = true;
                }

                var endRequest = new QuestEndRequest(
                    clear: true,
                    continue_num: 0,
                    turn_num: 1,
                    retires: new bool[5],
                    active_skill_counts: new int[5],
                    enemy_retires: enemie_retris);
                yield return RequestProcessor.instance.Request<QuestEndRequest, QuestEndResponse, QuestEndProxy>(endRequest,
                  (proxy) =>
                  {
                      // Review state and the home background's ship quest flag are updated from
                      // each end response, as a normal quest end would do.
                      ReviewProxy.UpdateState(proxy.userQuest.userQuest);
                      HomeBackground.UpdateShipQuestFlag(proxy);
                  });

                Debug.Log($"クエストID {questId} クリア ({itr}/{questIds.Length})");
                yield return new WaitForSeconds(0.1f);

                itr++;
            }
            // Unlock diffs are computed once, after all the quests have been cleared.
            UserDataProxy.instance.userUnlock.MakeDiff();
            Debug.Log($"指定された全クエストクリア");
        }

        /// <summary>
        /// Builds a clear order from the given quests plus every quest reached by repeatedly
        /// applying the four GetByOpenQuestNId lookups, skips quests already cleared, then clears
        /// the rest.
        /// </summary>
        public IEnumerator DebugSequentialClearQuestTask(params int[] questIds)
        {
            var ids = new List<int>(questIds);

            var ids_itr = new List<int>(ids);
            while (true)
            {
                var opens = new List<Quest>();
                // The frontier starts as the given ids; each pass replaces it with the quests
                // found for the previous frontier, and the loop stops when a pass finds none.
                foreach (var id in ids_itr)
                {
                    opens.AddRange(Quests.GetByOpenQuest1Id(id));
                    opens.AddRange(Quests.GetByOpenQuest2Id(id));
                    opens.AddRange(Quests.GetByOpenQuest3Id(id));
                    opens.AddRange(Quests.GetByOpenQuest4Id(id));
                }

                ids_itr = new List<int>(opens.ConvertAll(input => input.id));
                if (ids_itr.Count == 0)
                {
                    break;
                }

                // A quest that is found again is moved to the end, so it sits at its latest point
                // of discovery. Example: 1 finds [3,2], then 2 finds [3], which gives [1,3,2] and
                // then [1,2,3].
                foreach (var elem in ids_itr)
                {
                    if (ids.Contains(elem))
                    {
                        ids.Remove(elem);
                    }
                    ids.Add(elem);
                }
            }
            // Reversing puts the quests found last first, so the example above is cleared in the
            // order 3, 2, 1.
            ids.Reverse();
            // The index advances only when nothing was removed, because RemoveAt shifts the next
            // id into the current slot.
            for (var i = 0; i < ids.Count;)
            {
                if (UserQuestsProxy.Cleared(ids[i]))
                {
                    ids.RemoveAt(i);
                }
                else
                {
                    i++;
                }
            }

            yield return DebugClearQuestTask(ids.ToArray());
        }

        /// <summary>
        /// Applies a preset in order: grants the preset equipment at level 10, then for each preset
        /// unit updates or adds the unit, collects its equipment ids and sends its awakening, and
        /// finally grants all the collected unit equipment in one request.
        /// </summary>
        public IEnumerator DebuqPreset(Presetter.PresetModel preset)
        {
            var equip = new DebugAddEquipmentsRequest(
                equipment_ids: preset.equipIds.ToArray(),
                amount: 1,
                level: 10,
                exp: 0);
            yield return RequestProcessor.instance.Request(equip, () => { });

            var unit_equips = new List<int>();
            foreach (var unit in preset.units)
            {
                // An owned unit of the same variation is reused, and its level and unit id are
                // overwritten; a new unit is added only when none is owned.
                var find = new List<Network.Api.UserUnit>(UserDataProxy.instance.userUnits).Find(obj => obj.unitMaster.variation == unit.unit.variation);
                if (find != null)
                {
                    var req = new DebugUpdateUserUnitRequest(
                        user_unit_id: find.user_unit_id,
                        level: unit.level,
                        unit_id: unit.unitId);
                    yield return RequestProcessor.instance.Request(req, () => { });
                }
                else
                {
                    var req = new DebugAddUnitsRequest(
                        unit_ids: new int[] { unit.unitId },
                        level: unit.level,
                        exp: 0);
                    yield return RequestProcessor.instance.Request(req, () => { });
                }

                // Only positive equipment ids are collected, so a slot with 0 adds nothing.
                if (0 < unit.weapon1Id)
                {
                    unit_equips.Add(unit.weapon1Id);
                }
                if (0 < unit.weapon2Id)
                {
                    unit_equips.Add(unit.weapon2Id);
                }
                if (0 < unit.protector1Id)
                {
                    unit_equips.Add(unit.protector1Id);
                }
                if (0 < unit.protector2Id)
                {
                    unit_equips.Add(unit.protector2Id);
                }
                if (0 < unit.accesory1Id)
                {
                    unit_equips.Add(unit.accesory1Id);
                }
                if (0 < unit.accesory2Id)
                {
                    unit_equips.Add(unit.accesory2Id);
                }

                // Awakening is sent once for each preset unit, keyed by the preset's unit id, with
                // that unit's element ids.
                var awake_req = new DebugUnitAwakeRequest(
                    unit.unitId,
                    unit.awakingElementIds.ToArray());
                yield return RequestProcessor.instance.Request(awake_req, () => { });
            }

            var unit_equip_req = new DebugAddEquipmentsRequest(
                equipment_ids: unit_equips.ToArray(),
                amount: 1,
                level: 10,
                exp: 0);
            yield return RequestProcessor.instance.Request(unit_equip_req, () => { });
        }

        /// <summary>
        /// Logs the bundle's asset names joined by commas, then unloads the bundle inside the same
        /// callback.
        /// </summary>
        public IEnumerator DebugDumpAssetBundle(string bundle_name)
        {
            yield return AssetPool.instance.Load(bundle_name, (bundle) =>
            {
                string dump = string.Join(",", new List<string>(bundle.assets.Keys).ToArray());
                Debug.Log(dump);
                AssetPool.instance.Unload(bundle_name);
            });
        }

        /// <summary>
        /// Logs one named asset from the bundle, then unloads the bundle.
        /// </summary>
        public IEnumerator DebugDumpAsset(string bundle_name, string asset_name)
        {
            yield return AssetPool.instance.Load(bundle_name, (bundle) =>
            {
                Debug.Log(bundle.assets[asset_name]);
                AssetPool.instance.Unload(bundle_name);
            });
        }
    }
}
