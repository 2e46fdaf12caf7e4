/*
 * Holds a player's state as MessagePack-serialized fields and keeps keyed lookup tables over its
 * array fields. Each array has a lazily built dictionary keyed by an ID field of its element, plus
 * a list property that copies that dictionary's values. UpdateData merges a later, partial
 * UserData into this instance. A null field means no change, a single object is replaced, and an
 * array is merged by key into its cached dictionary, after which the array is rebuilt from that
 * dictionary so both views agree. A cache is only rebuilt while it is null, so once a dictionary
 * has been read its array should change through UpdateData rather than by direct assignment.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MsgPack.Serialization;
using Network;
using Network.Util;
using Game;

namespace Network.Api
{
	/// <summary>
	/// Serializable marks the type for runtime serialization, while MessagePack reads and writes
	/// the public fields by the integer ids in their MessagePackMember attributes rather than by
	/// field name.
	/// </summary>
	[Serializable]
	public class UserData
	{
		/// <summary>
		/// The integer ids fix each field's position in the packed form, so changing or reusing one
		/// breaks reading data packed with the old numbering. A field the payload leaves out stays
		/// null, which UpdateData treats as no change.
		/// </summary>
		[MessagePackMember(0)] public User user;
		[MessagePackMember(1)] public UserWorld[] user_worlds;
		[MessagePackMember(2)] public UserArea[] user_areas;
		[MessagePackMember(3)] public UserAreaSpot[] user_area_spots;
		[MessagePackMember(4)] public UserQuest[] user_quests;
		[MessagePackMember(5)] public UserUnit[] user_units;
		[MessagePackMember(6)] public UserDeck[] user_decks;
		[MessagePackMember(7)] public UserUnitCollection[] user_unit_collections;
		[MessagePackMember(8)] public UserItem[] user_items;
		[MessagePackMember(9)] public UserEquipment[] user_equipments;
		[MessagePackMember(10)] public UserUnitEquipment[] user_unit_equipments;
		[MessagePackMember(11)] public UserUnitAwakingBoard[] user_unit_awaking_boards;
		[MessagePackMember(12)] public UserShopItem[] user_shop_items;
		[MessagePackMember(13)] public UserHcShopItem[] user_hc_shop_items;
		[MessagePackMember(14)] public UserPresent[] user_presents;
		[MessagePackMember(15)] public UserPresentHistory[] user_present_histories;
		[MessagePackMember(16)] public UserArena user_arena;
		[MessagePackMember(17)] public UserArenaDeck user_arena_deck;
		[MessagePackMember(18)] public UserDungeon user_dungeon;
		[MessagePackMember(19)] public UserHunterTask[] user_hunter_tasks;
		[MessagePackMember(20)] public UserProfile[] user_follows;
		[MessagePackMember(21)] public UserProfile[] user_helpers;
		[MessagePackMember(22)] public UserScore user_score;
		[MessagePackMember(23)] public UserGacha[] user_gachas;
		[MessagePackMember(24)] public UserMission[] user_missions;
		[MessagePackMember(25)] public UserLoginBonus[] user_login_bonuses;
		[MessagePackMember(26)] public UserLock user_lock;
		[MessagePackMember(27)] public UserBattle user_battle;
		[MessagePackMember(28)] public UserArenaBattle user_arena_battle;
		[MessagePackMember(29)] public UserBanner[] user_banners;
		[MessagePackMember(30)] public UserLuckyBox[] user_lucky_boxes;

		/// <summary>
		/// Lazy caches for the array fields above. Each stays null until its property is first read
		/// and is then filled from the array. The key type follows the element's ID field: long for
		/// units, equipment, unit equipment, awaking boards, presents, histories, follows and
		/// helpers, and int for the rest.
		/// </summary>
		private Dictionary<int, UserWorld> _userWorldDictionary;
		private Dictionary<int, UserArea> _userAreaDictionary;
		private Dictionary<int, UserAreaSpot> _userAreaSpotDictionary;
		private Dictionary<int, UserQuest> _userQuestDictionary;
		private Dictionary<long, UserUnit> _userUnitDictionary;
		private Dictionary<int, UserDeck> _userDeckDictionary;
		private Dictionary<int, UserUnitCollection> _userUnitsCollectionDictionary;
		private Dictionary<int, UserItem> _userItemDictionary;
		private Dictionary<long, UserEquipment> _userEquipmentDictionary;
		private Dictionary<long, UserUnitEquipment> _userUnitEquipmentDictionary;
		private Dictionary<long, UserUnitAwakingBoard> _userUnitAwakingBoardDictionary;
		private Dictionary<int, UserShopItem> _userShopItemDictionary;
		private Dictionary<int, UserHcShopItem> _userHcShopItemDictionary;
		private Dictionary<long, UserPresent> _userPresentDictionary;
		private Dictionary<long, UserPresentHistory> _userPresentHistoryDictionary;
		private Dictionary<int, UserHunterTask> _userHunterTaskDictionary;
		private Dictionary<long, UserProfile> _userFollowDictionary;
		private Dictionary<long, UserProfile> _userHelperDictionary;
		private Dictionary<int, UserMission> _userMissionDictionary;
		private Dictionary<int, UserGacha> _userGachaDictionary;
		private Dictionary<int, UserLoginBonus> _userLoginBonusDictionary;
		private Dictionary<int, UserBanner> _userBannerDictionary;
		private Dictionary<int, UserLuckyBox> _userLuckyBoxDictionary;

		/// <summary>
		/// A static constructor runs once, before the first instance is created or a static member
		/// is used, so PrepareType runs before the first UserData is made.
		/// </summary>
		static UserData()
		{
			MsgPackManager.PrepareType<UserData>();
		}

		/// <summary>
		/// Leaves every field null. The getters without a null guard then throw
		/// ArgumentNullException from ToDictionary until their array is set, while missions,
		/// gachas, login bonuses, banners and lucky boxes give empty dictionaries.
		/// </summary>
		public UserData()
		{
		}

		/// <summary>
		/// Stores each argument as given, arrays by reference. No cache is built here, so each one
		/// reflects these arrays when it is first read.
		/// </summary>
		public UserData(User user, UserWorld[] user_worlds, UserArea[] user_areas, UserAreaSpot[] user_area_spots, UserQuest[] user_quests, UserUnit[] user_units, UserDeck[] user_decks, UserUnitCollection[] user_unit_collections, UserItem[] user_items, UserEquipment[] user_equipments, UserUnitEquipment[] user_unit_equipments, UserUnitAwakingBoard[] user_unit_awaking_boards, UserShopItem[] user_shop_items, UserHcShopItem[] user_hc_shop_items, UserPresent[] user_presents, UserPresentHistory[] user_present_histories, UserArena user_arena, UserArenaDeck user_arena_deck, UserDungeon user_dungeon, UserHunterTask[] user_hunter_tasks, UserProfile[] user_follows, UserProfile[] user_helpers, UserScore user_score, UserGacha[] user_gachas, UserMission[] user_missions, UserLoginBonus[] user_login_bonuses, UserLock user_lock, UserBattle user_battle, UserArenaBattle user_arena_battle, UserBanner[] user_banners, UserLuckyBox[] user_lucky_boxes)
		{
			this.user = user;
			this.user_worlds = user_worlds;
			this.user_areas = user_areas;
			this.user_area_spots = user_area_spots;
			this.user_quests = user_quests;
			this.user_units = user_units;
			this.user_decks = user_decks;
			this.user_unit_collections = user_unit_collections;
			this.user_items = user_items;
			this.user_equipments = user_equipments;
			this.user_unit_equipments = user_unit_equipments;
			this.user_unit_awaking_boards = user_unit_awaking_boards;
			this.user_shop_items = user_shop_items;
			this.user_hc_shop_items = user_hc_shop_items;
			this.user_presents = user_presents;
			this.user_present_histories = user_present_histories;
			this.user_arena = user_arena;
			this.user_arena_deck = user_arena_deck;
			this.user_dungeon = user_dungeon;
			this.user_hunter_tasks = user_hunter_tasks;
			this.user_follows = user_follows;
			this.user_helpers = user_helpers;
			this.user_score = user_score;
			this.user_gachas = user_gachas;
			this.user_missions = user_missions;
			this.user_login_bonuses = user_login_bonuses;
			this.user_lock = user_lock;
			this.user_battle = user_battle;
			this.user_arena_battle = user_arena_battle;
			this.user_banners = user_banners;
			this.user_lucky_boxes = user_lucky_boxes;
		}

		/// <summary>
		/// Builds the cache from user_worlds on first read and returns that same instance
		/// afterwards. ToDictionary throws if user_worlds is null or two worlds share a world_id;
		/// the assignment then never happens, the cache stays null, and the next read tries again.
		/// </summary>
		public Dictionary<int, UserWorld> userWorldDictionary
		{
			get
			{
				if (_userWorldDictionary == null)
				{
					_userWorldDictionary = user_worlds.ToDictionary(e =>
					{
						return e.world_id;
					});
				}

				return _userWorldDictionary;
			}
		}

		/// <summary>
		/// Returns a new list on every read, so a caller may change it without touching the cache,
		/// but each read in a loop copies all the values again.
		/// </summary>
		public List<UserWorld> userWorldList
		{
			get
			{
				return userWorldDictionary.Values.ToList();
			}
		}

		public Dictionary<int, UserArea> userAreaDictionary
		{
			get
			{
				if (_userAreaDictionary == null)
				{
					_userAreaDictionary = user_areas.ToDictionary(e =>
					{
						return e.area_id;
					});
				}

				return _userAreaDictionary;
			}
		}

		public List<UserArea> userAreaList
		{
			get
			{
				return userAreaDictionary.Values.ToList();
			}
		}

		public Dictionary<int, UserAreaSpot> userAreaSpotDictionary
		{
			get
			{
				if (_userAreaSpotDictionary == null)
				{
					_userAreaSpotDictionary = user_area_spots.ToDictionary(e =>
					{
						return e.area_spot_id;
					});
				}

				return _userAreaSpotDictionary;
			}
		}

		public List<UserAreaSpot> userAreaSpotList
		{
			get
			{
				return userAreaSpotDictionary.Values.ToList();
			}
		}

		public Dictionary<int, UserQuest> userQuestDictionary
		{
			get
			{
				if (_userQuestDictionary == null)
				{
					_userQuestDictionary = user_quests.ToDictionary(e =>
					{
						return e.quest_id;
					});
				}

				return _userQuestDictionary;
			}
		}

		public List<UserQuest> userQuestList
		{
			get
			{
				return userQuestDictionary.Values.ToList();
			}
		}

		/// <summary>
		/// The key is the per-instance user_unit_id (long), the same id that
		/// userUnitEquipmentDictionary uses as its key.
		/// </summary>
		public Dictionary<long, UserUnit> userUnitDictionary
		{
			get
			{
				if (_userUnitDictionary == null)
				{
					_userUnitDictionary = user_units.ToDictionary(e =>
					{
						return e.user_unit_id;
					});
				}

				return _userUnitDictionary;
			}
		}

		public List<UserUnit> userUnitList
		{
			get
			{
				return userUnitDictionary.Values.ToList();
			}
		}

		public Dictionary<int, UserDeck> userDeckDictionary
		{
			get
			{
				if (_userDeckDictionary == null)
				{
					_userDeckDictionary = user_decks.ToDictionary(e =>
					{
						return e.deck_id;
					});
				}

				return _userDeckDictionary;
			}
		}

		public List<UserDeck> userDeckList
		{
			get
			{
				return userDeckDictionary.Values.ToList();
			}
		}

		public Dictionary<int, UserUnitCollection> userUnitsCollectionDictionary
		{
			get
			{
				if (_userUnitsCollectionDictionary == null)
				{
					_userUnitsCollectionDictionary = user_unit_collections.ToDictionary(e =>
					{
						// Keyed by the element's index field rather than an id field. UpdateData
						// merges collections by the same field.
						return e.index;
					});
				}

				return _userUnitsCollectionDictionary;
			}
		}

		public List<UserUnitCollection> userUnitsCollectionList
		{
			get
			{
				return userUnitsCollectionDictionary.Values.ToList();
			}
		}

		public Dictionary<int, UserItem> userItemDictionary
		{
			get
			{
				if (_userItemDictionary == null)
				{
					_userItemDictionary = user_items.ToDictionary(e =>
					{
						return e.item_id;
					});
				}

				return _userItemDictionary;
			}
		}

		public List<UserItem> userItemList
		{
			get
			{
				return userItemDictionary.Values.ToList();
			}
		}

		public Dictionary<long, UserEquipment> userEquipmentDictionary
		{
			get
			{
				if (_userEquipmentDictionary == null)
				{
					_userEquipmentDictionary = user_equipments.ToDictionary(e =>
					{
						return e.user_equipment_id;
					});
				}

				return _userEquipmentDictionary;
			}
		}

		public List<UserEquipment> userEquipmentList
		{
			get
			{
				return userEquipmentDictionary.Values.ToList();
			}
		}

		public Dictionary<long, UserUnitEquipment> userUnitEquipmentDictionary
		{
			get
			{
				if (_userUnitEquipmentDictionary == null)
				{
					_userUnitEquipmentDictionary = user_unit_equipments.ToDictionary(e =>
					{
						// One entry per unit, keyed by user_unit_id. A second element for the same
						// unit in the array makes ToDictionary throw, whereas in UpdateData the
						// later element replaces the earlier one.
						return e.user_unit_id;
					});
				}

				return _userUnitEquipmentDictionary;
			}
		}

		public List<UserUnitEquipment> userUnitEquipmentList
		{
			get
			{
				return userUnitEquipmentDictionary.Values.ToList();
			}
		}

		public Dictionary<long, UserUnitAwakingBoard> userUnitAwakingBoardDictionary
		{
			get
			{
				if (_userUnitAwakingBoardDictionary == null)
				{
					_userUnitAwakingBoardDictionary = user_unit_awaking_boards.ToDictionary(e =>
					{
						return e.id;
					});
				}

				return _userUnitAwakingBoardDictionary;
			}
		}

		public List<UserUnitAwakingBoard> userUnitAwakingBoardList
		{
			get
			{
				return userUnitAwakingBoardDictionary.Values.ToList();
			}
		}

		public Dictionary<int, UserShopItem> userShopItemDictionary
		{
			get
			{
				if (_userShopItemDictionary == null)
				{
					_userShopItemDictionary = user_shop_items.ToDictionary(e =>
					{
						return e.shop_item_id;
					});
				}

				return _userShopItemDictionary;
			}
		}

		public List<UserShopItem> userShopItemList
		{
			get
			{
				return userShopItemDictionary.Values.ToList();
			}
		}

		public Dictionary<int, UserHcShopItem> userHcShopItemDictionary
		{
			get
			{
				if (_userHcShopItemDictionary == null)
				{
					_userHcShopItemDictionary = user_hc_shop_items.ToDictionary(e =>
					{
						return e.hc_shop_item_id;
					});
				}

				return _userHcShopItemDictionary;
			}
		}

		public List<UserHcShopItem> userHcShopItemList
		{
			get
			{
				return userHcShopItemDictionary.Values.ToList();
			}
		}

		public Dictionary<long, UserPresent> userPresentDictionary
		{
			get
			{
				if (_userPresentDictionary == null)
				{
					_userPresentDictionary = user_presents.ToDictionary(e =>
					{
						return e.user_present_id;
					});
				}

				return _userPresentDictionary;
			}
		}

		public List<UserPresent> userPresentList
		{
			get
			{
				return userPresentDictionary.Values.ToList();
			}
		}

		public Dictionary<long, UserPresentHistory> userPresentHistoryDictionary
		{
			get
			{
				if (_userPresentHistoryDictionary == null)
				{
					_userPresentHistoryDictionary = user_present_histories.ToDictionary(e =>
					{
						return e.history_id;
					});
				}

				return _userPresentHistoryDictionary;
			}
		}

		public List<UserPresentHistory> userPresentHistoryList
		{
			get
			{
				return userPresentHistoryDictionary.Values.ToList();
			}
		}

		public Dictionary<int, UserHunterTask> userHunterTaskDictionary
		{
			get
			{
				if (_userHunterTaskDictionary == null)
				{
					_userHunterTaskDictionary = user_hunter_tasks.ToDictionary(e =>
					{
						return e.hunter_task_id;
					});
				}

				return _userHunterTaskDictionary;
			}
		}

		public List<UserHunterTask> userHunterTaskList
		{
			get
			{
				return userHunterTaskDictionary.Values.ToList();
			}
		}

		public Dictionary<long, UserProfile> userFollowDictionary
		{
			get
			{
				if (_userFollowDictionary == null)
				{
					_userFollowDictionary = user_follows.ToDictionary(e =>
					{
						// Followed and helper profiles are both keyed by user_id, so each
						// dictionary holds at most one profile per user.
						return e.user_id;
					});
				}

				return _userFollowDictionary;
			}
		}

		public List<UserProfile> userFollowList
		{
			get
			{
				return userFollowDictionary.Values.ToList();
			}
		}

		public Dictionary<long, UserProfile> userHelperDictionary
		{
			get
			{
				if (_userHelperDictionary == null)
				{
					_userHelperDictionary = user_helpers.ToDictionary(e =>
					{
						return e.user_id;
					});
				}

				return _userHelperDictionary;
			}
		}

		public List<UserProfile> userHelperList
		{
			get
			{
				return userHelperDictionary.Values.ToList();
			}
		}

		public Dictionary<int, UserMission> userMissionDictionary
		{
			get
			{
				if (_userMissionDictionary == null)
				{
					// Unlike the earlier getters, a null user_missions yields an empty dictionary.
					// That dictionary is cached, so later reads keep returning it even if
					// user_missions is assigned afterwards. UpdateData still merges into it and
					// rebuilds the array from it.
					if (user_missions == null)
					{
						_userMissionDictionary = new Dictionary<int, UserMission>();
					}
					else
					{
						_userMissionDictionary = user_missions.ToDictionary(e =>
						{
							return e.mission_id;
						});
					}
				}

				return _userMissionDictionary;
			}
		}

		public List<UserMission> userMissionList
		{
			get
			{
				return userMissionDictionary.Values.ToList();
			}
		}

		public Dictionary<int, UserGacha> userGachaDictionary
		{
			get
			{
				if (_userGachaDictionary == null)
				{
					if (user_gachas == null)
					{
						_userGachaDictionary = new Dictionary<int, UserGacha>();
					}
					else
					{
						// Keyed by gacha_course_id. UpdateData resets this cache to null whenever
						// new gachas arrive, so the next read rebuilds it from the replaced array.
						_userGachaDictionary = user_gachas.ToDictionary(e =>
						{
							return e.gacha_course_id;
						});
					}
				}

				return _userGachaDictionary;
			}
		}

		public List<UserGacha> userGachaList
		{
			get
			{
				return userGachaDictionary.Values.ToList();
			}
		}

		public Dictionary<int, UserLoginBonus> userLoginBonusDictionary
		{
			get
			{
				if (_userLoginBonusDictionary == null)
				{
					if (user_login_bonuses == null)
					{
						_userLoginBonusDictionary = new Dictionary<int, UserLoginBonus>();
					}
					else
					{
						_userLoginBonusDictionary = user_login_bonuses.ToDictionary(e =>
						{
							return e.login_bonus_id;
						});
					}
				}

				return _userLoginBonusDictionary;
			}
		}

		public List<UserLoginBonus> userLoginBonusList
		{
			get
			{
				return userLoginBonusDictionary.Values.ToList();
			}
		}

		public Dictionary<int, UserBanner> userBannerDictionary
		{
			get
			{
				if (_userBannerDictionary == null)
				{
					if (user_banners == null)
					{
						_userBannerDictionary = new Dictionary<int, UserBanner>();
					}
					else
					{
						// Keyed by id. As with gachas, UpdateData swaps user_banners whole and
						// clears this cache instead of merging into it.
						_userBannerDictionary = user_banners.ToDictionary((UserBanner e) =>
						{
							return e.id;
						});
					}
				}

				return _userBannerDictionary;
			}
		}

		public List<UserBanner> userBannerList
		{
			get
			{
				return userBannerDictionary.Values.ToList();
			}
		}

		public Dictionary<int, UserLuckyBox> userLuckyBoxDictionary
		{
			get
			{
				if (_userLuckyBoxDictionary == null)
				{
					if (user_lucky_boxes == null)
					{
						_userLuckyBoxDictionary = new Dictionary<int, UserLuckyBox>();
					}
					else
					{
						_userLuckyBoxDictionary = user_lucky_boxes.ToDictionary((UserLuckyBox e) =>
						{
							return e.lucky_box_id;
						});
					}
				}
				return _userLuckyBoxDictionary;
			}
		}

		public List<UserLuckyBox> userLuckyBoxList
		{
			get
			{
				return userLuckyBoxDictionary.Values.ToList();
			}
		}

		/// <summary>
		/// Merges update into keyValuePairs by the key that func returns: an existing key has its
		/// value replaced and a new key is added. With overwrite, the dictionary is cleared first,
		/// so it ends up holding only the update's elements. For example, a cache {1:A, 2:B} and an
		/// update [B' with key 2, C with key 3] give {1:A, 2:B', 3:C}, or {2:B', 3:C} with
		/// overwrite.
		/// </summary>
		private void _UpdateData<KEY, TYPE>(Dictionary<KEY, TYPE> keyValuePairs, TYPE[] update, Func<TYPE, KEY> func, bool overwrite)
		{
			// A null update returns before the clear, so overwrite never empties a collection the
			// payload left out. An empty, non-null update with overwrite does empty it.
			if (update == null)
			{
				return;
			}

			if (overwrite)
			{
				keyValuePairs.Clear();
			}

			foreach (var i in update)
			{
				KEY key = func(i);
				// A duplicate key inside update does not throw here, because the later element
				// simply replaces the earlier one.
				if (keyValuePairs.ContainsKey(key))
				{
					keyValuePairs[key] = i;
				}
				else
				{
					keyValuePairs.Add(key, i);
				}
			}
		}

		/// <summary>
		/// Runs the same merge as _UpdateData, except that an element whose removed predicate
		/// returns true deletes the entry under its key. For example, a cache {10:P, 11:Q} and an
		/// update [Q' with key 11 and removed true] give {10:P}.
		/// </summary>
		private void _UpdateRemovableData<KEY, TYPE>(Dictionary<KEY, TYPE> keyValuePairs, TYPE[] update,
			Func<TYPE, KEY> func, Func<TYPE, bool> removed, bool overwrite)
		{
			if (update == null)
			{
				return;
			}

			if (overwrite)
			{
				keyValuePairs.Clear();
			}

			foreach (var i in update)
			{
				KEY key = func(i);
				if (keyValuePairs.ContainsKey(key))
				{
					// The removed flag is only checked for keys already present. An element with a
					// key that is not present is added whatever its flag says, and this includes
					// every element after overwrite has cleared the dictionary.
					if (removed(i))
					{
						keyValuePairs.Remove(key);
					}
					else
					{
						keyValuePairs[key] = i;
					}
				}
				else
				{
					keyValuePairs.Add(key, i);
				}
			}
		}

		/// <summary>
		/// Applies a partial update to this instance in place. A null field in userData leaves the
		/// matching state untouched. overwriteTypes names the collections whose incoming array
		/// replaces the current contents instead of merging into them. Every other merged
		/// collection keeps the entries the update does not mention.
		/// </summary>
		public void UpdateData(UserData userData, params UserDataType[] overwriteTypes)
		{
			// Replaces a null overwriteTypes with an empty array so the Contains checks below
			// never see null. A params call with no arguments already arrives as an empty array.
			if (overwriteTypes.IsNullOrEmpty())
			{
				overwriteTypes = new UserDataType[0];
			}

			// Single objects are replaced whole and are never merged field by field.
			if (userData.user != null)
			{
				user = userData.user;
			}

			if (userData.user_worlds != null)
			{
				var overwrite = overwriteTypes.Contains(UserDataType.UserWorld);
				// Reading userWorldDictionary first builds the cache from the current user_worlds
				// if needed, so the merge starts from the existing state. If user_worlds is still
				// null at this point, that read throws.
				_UpdateData(userWorldDictionary, userData.user_worlds, e =>
				{
					return e.world_id;
				}, overwrite);
				// The array is rebuilt from the dictionary after each merge so the serialized
				// field matches the cache. Its order follows the dictionary's enumeration, not the
				// incoming order.
				user_worlds = userWorldDictionary.Values.ToArray();
			}

			if (userData.user_areas != null)
			{
				var overwrite = overwriteTypes.Contains(UserDataType.UserArea);
				_UpdateData(userAreaDictionary, userData.user_areas, e =>
				{
					return e.area_id;
				}, overwrite);
				user_areas = userAreaDictionary.Values.ToArray();
			}

			if (userData.user_area_spots != null)
			{
				var overwrite = overwriteTypes.Contains(UserDataType.UserAreaSpot);
				_UpdateData(userAreaSpotDictionary, userData.user_area_spots, e =>
				{
					return e.area_spot_id;
				}, overwrite);
				user_area_spots = userAreaSpotDictionary.Values.ToArray();
			}

			if (userData.user_quests != null)
			{
				var overwrite = overwriteTypes.Contains(UserDataType.UserQuest);
				_UpdateData(userQuestDictionary, userData.user_quests, e =>
				{
					return e.quest_id;
				}, overwrite);
				user_quests = userQuestDictionary.Values.ToArray();
			}

			if (userData.user_units != null)
			{
				var overwrite = overwriteTypes.Contains(UserDataType.UserUnit);
				_UpdateData(userUnitDictionary, userData.user_units, e =>
				{
					return e.user_unit_id;
				}, overwrite);
				user_units = userUnitDictionary.Values.ToArray();
			}

			if (userData.user_decks != null)
			{
				var overwrite = overwriteTypes.Contains(UserDataType.UserDeck);
				_UpdateData(userDeckDictionary, userData.user_decks, e =>
				{
					return e.deck_id;
				}, overwrite);
				user_decks = userDeckDictionary.Values.ToArray();
			}

			if (userData.user_items != null)
			{
				var overwrite = overwriteTypes.Contains(UserDataType.UserItem);
				_UpdateData(userItemDictionary, userData.user_items, e =>
				{
					return e.item_id;
				}, overwrite);
				user_items = userItemDictionary.Values.ToArray();
			}

			if (userData.user_equipments != null)
			{
				var overwrite = overwriteTypes.Contains(UserDataType.UserEquipment);
				// Equipment uses the removable merge, so an incoming element with removed set
				// drops that equipment from both the cache and the array.
				_UpdateRemovableData(userEquipmentDictionary, userData.user_equipments, e =>
				{
					return e.user_equipment_id;
				}, e =>
				{
					return e.removed;
				}, overwrite);
				user_equipments = userEquipmentDictionary.Values.ToArray();
			}

			if (userData.user_unit_equipments != null)
			{
				var overwrite = overwriteTypes.Contains(UserDataType.UserUnitEquipment);
				// Unit equipment is keyed by user_unit_id, so an incoming element replaces the
				// whole entry for that unit.
				_UpdateData(userUnitEquipmentDictionary, userData.user_unit_equipments, e =>
				{
					return e.user_unit_id;
				}, overwrite);
				user_unit_equipments = userUnitEquipmentDictionary.Values.ToArray();
			}

			if (userData.user_unit_collections != null)
			{
				var overwrite = overwriteTypes.Contains(UserDataType.UserUnitCollection);
				_UpdateData(userUnitsCollectionDictionary, userData.user_unit_collections, e =>
				{
					return e.index;
				}, overwrite);
				user_unit_collections = userUnitsCollectionDictionary.Values.ToArray();
			}

			if (userData.user_unit_awaking_boards != null)
			{
				var overwrite = overwriteTypes.Contains(UserDataType.UserUnitAwakingBoard);
				_UpdateData(userUnitAwakingBoardDictionary, userData.user_unit_awaking_boards, e =>
				{
					return e.id;
				}, overwrite);
				user_unit_awaking_boards = userUnitAwakingBoardDictionary.Values.ToArray();
			}

			if (userData.user_shop_items != null)
			{
				var overwrite = overwriteTypes.Contains(UserDataType.UserShopItem);
				_UpdateData(userShopItemDictionary, userData.user_shop_items, e =>
				{
					return e.shop_item_id;
				}, overwrite);
				user_shop_items = userShopItemDictionary.Values.ToArray();	
			}

			if (userData.user_hc_shop_items != null)
			{
				var overwrite = overwriteTypes.Contains(UserDataType.UserHcShopItem);
				_UpdateData(userHcShopItemDictionary, userData.user_hc_shop_items, e =>
				{
					return e.hc_shop_item_id;
				}, overwrite);
				user_hc_shop_items = userHcShopItemDictionary.Values.ToArray();
			}

			if (userData.user_presents != null)
			{
				var overwrite = overwriteTypes.Contains(UserDataType.UserPresent);
				// Presents merge by user_present_id with removal, so a present flagged as removed
				// leaves user_presents after this call if it was already present.
				_UpdateRemovableData(userPresentDictionary, userData.user_presents, e =>
				{
					return e.user_present_id;
				}, e =>
				{
					return e.removed;
				}, overwrite);
				user_presents = userPresentDictionary.Values.ToArray();
			}

			if (userData.user_present_histories != null)
			{
				var overwrite = overwriteTypes.Contains(UserDataType.UserPresentHistory);
				_UpdateData(userPresentHistoryDictionary, userData.user_present_histories, e =>
				{
					return e.history_id;
				}, overwrite);
				user_present_histories = userPresentHistoryDictionary.Values.ToArray();
			}

			// Battle, arena, arena deck, arena battle and dungeon state are single objects, each
			// replaced whole only when the incoming one is non-null.
			if (userData.user_battle != null)
			{
				user_battle = userData.user_battle;
			}

			if (userData.user_arena != null)
			{
				user_arena = userData.user_arena;
			}

			if (userData.user_arena_deck != null)
			{
				user_arena_deck = userData.user_arena_deck;
			}

			if (userData.user_arena_battle != null)
			{
				user_arena_battle = userData.user_arena_battle;
			}

			if (userData.user_dungeon != null)
			{
				user_dungeon = userData.user_dungeon;
			}

			if (userData.user_hunter_tasks != null)
			{
				var overwrite = overwriteTypes.Contains(UserDataType.UserHunterTask);
				// Hunter tasks merge by hunter_task_id, and a task flagged as removed is dropped
				// if it is already cached.
				_UpdateRemovableData(userHunterTaskDictionary, userData.user_hunter_tasks, e =>
				{
					return e.hunter_task_id;
				}, e =>
				{
					return e.removed;
				}, overwrite);
				user_hunter_tasks = userHunterTaskDictionary.Values.ToArray();
			}

			if (userData.user_follows != null)
			{
				var overwrite = overwriteTypes.Contains(UserDataType.UserFollow);
				_UpdateRemovableData(userFollowDictionary, userData.user_follows, e =>
				{
					return e.user_id;
				}, e =>
				{
					return e.removed;
				}, overwrite);
				user_follows = userFollowDictionary.Values.ToArray();
			}

			if (userData.user_helpers != null)
			{
				var overwrite = overwriteTypes.Contains(UserDataType.UserHelper);
				_UpdateRemovableData(userHelperDictionary, userData.user_helpers, e =>
				{
					return e.user_id;
				}, e =>
				{
					return e.removed;
				}, overwrite);
				user_helpers = userHelperDictionary.Values.ToArray();
			}

			if (userData.user_missions != null)
			{
				var overwrite = overwriteTypes.Contains(UserDataType.UserMission);
				// userMissionDictionary does not throw on a null user_missions, so the first
				// mission update on a fresh instance starts from an empty cache.
				_UpdateRemovableData(userMissionDictionary, userData.user_missions, e =>
				{
					return e.mission_id;
				}, e =>
				{
					return e.removed;
				}, overwrite);
				user_missions = userMissionDictionary.Values.ToArray();
			}

			// Gachas are not merged. The incoming array replaces user_gachas whole, whatever
			// overwriteTypes says, so a course missing from it is gone. Nulling the cache makes
			// the next userGachaDictionary read rebuild from the new array.
			if (userData.user_gachas != null)
			{
				user_gachas = userData.user_gachas;
				_userGachaDictionary = null;
			}

			if (userData.user_login_bonuses != null)
			{
				var overwrite = overwriteTypes.Contains(UserDataType.UserLoginBonus);
				_UpdateRemovableData(userLoginBonusDictionary, userData.user_login_bonuses, e =>
				{
					return e.login_bonus_id;
				}, e =>
				{
					return e.removed;
				}, overwrite);
				user_login_bonuses = userLoginBonusDictionary.Values.ToArray();
			}

			if (userData.user_shop_items != null)
			{
				user_shop_items = userShopItemDictionary.Values.ToArray();
			}

			if (userData.user_lock != null)
			{
				user_lock = userData.user_lock;
			}

			// Banners follow the gacha pattern: the array is replaced whole and the cache is
			// cleared so it is rebuilt lazily.
			if (userData.user_banners != null)
			{
				user_banners = userData.user_banners;
				_userBannerDictionary = null;
			}

			if (userData.user_lucky_boxes != null)
			{
				var overwrite = overwriteTypes.Contains(UserDataType.UserLuckyBox);
				// Lucky boxes use the removable merge keyed by lucky_box_id. Because the getter
				// turns a null user_lucky_boxes into an empty cache, the first update on a fresh
				// instance adds every incoming box.
				_UpdateRemovableData(userLuckyBoxDictionary, userData.user_lucky_boxes, e =>
				{
					return e.lucky_box_id;
				}, e =>
				{
					return e.removed;
				}, overwrite);
				// Rebuilding from the dictionary keeps user_lucky_boxes in step with the cache, so
				// a later serialization of this instance carries the merged state.
				user_lucky_boxes = userLuckyBoxDictionary.Values.ToArray();
			}
		}
	}
}
