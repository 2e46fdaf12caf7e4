/*
 * Wraps the server's per-user quest record so screens can read quest master data, trial progress,
 * rewards, enemy lists and time-window availability from one object. UserQuestProxy resolves its
 * master Quest by id on each access, while the derived lists are built lazily on first read and
 * then kept. UserQuestTrial holds one of a quest's three trials with its cleared flag.
 * UserQuestsProxy filters the user's quest records: its static lookups wrap records in a new
 * UserQuestProxy on every call, while its instance dictionary is built once and reused.
 */
using Game.Utility;
using System;
using System.Collections.Generic;
using System.Linq;
using Engine.Common;

namespace Game.Model.Proxy
{
	/// <summary>
	/// Joins one user's progress on a quest with the quest's master definition; the calendar and
	/// term properties read the current time on every access, so their answers can change between
	/// reads.
	/// </summary>
	public class UserQuestProxy
	{
		/// <summary>
		/// Filled with three entries, trials 1 to 3 in order, by the constructor.
		/// </summary>
		readonly List<UserQuestTrial> _userQuestTrials = new List<UserQuestTrial>();
		/// <summary>
		/// Each reward field wraps a whole reward set, but the matching properties expose only its
		/// first item.
		/// </summary>
		private InventoriesProxy _trialRewardInventories;
		private InventoriesProxy _firstRewardInventories;
		private InventoriesProxy _everyRewardInventories;
		/// <summary>
		/// Set only from a fourth clear_trials entry; stays false otherwise.
		/// </summary>
		private bool _trialAllClear;
		private global::Network.Api.UserQuest _userQuest;
		/// <summary>
		/// The lazy caches below stay null until their property is first read and are never reset
		/// afterwards.
		/// </summary>
		private List<Master.Entity.Enemy> _enemies;
		private List<IRoleProxy> _enemyRoles;
		private List<Master.Entity.UnitType> _enemyTypes;
		private List<Master.Entity.Quest> _openQuestList;
		private List<UserQuestProxy> _groupQuestList;
		public UserQuestProxy(global::Network.Api.UserQuest userQuest)
		{
			// Must be assigned first, because the quest property used on the next lines reads
			// _userQuest.quest_id.
			_userQuest = userQuest;
			// Each trial keeps only the first item of its reward set; FirstOrDefault gives null
			// when the set is empty.
			_userQuestTrials.Add(new UserQuestTrial(quest.trial_1_type, quest.trial_1_param, quest.trial_1_flavor, new InventoriesProxy(quest.Trial1RewardSet).FirstOrDefault()));
			_userQuestTrials.Add(new UserQuestTrial(quest.trial_2_type, quest.trial_2_param, quest.trial_2_flavor, new InventoriesProxy(quest.Trial2RewardSet).FirstOrDefault()));
			_userQuestTrials.Add(new UserQuestTrial(quest.trial_3_type, quest.trial_3_param, quest.trial_3_flavor, new InventoriesProxy(quest.Trial3RewardSet).FirstOrDefault()));
			// Copies clear flags by position, and the break stops at the three trials. For
			// example, clear_trials [true, false, true, true] clears trials 1 and 3, and the
			// fourth value is read below as the all-clear flag.
			for (var i = 0; i < userQuest.clear_trials.Length; ++i)
			{
				if (i >= _userQuestTrials.Count)
				{
					break;
				}
				var item = _userQuestTrials [i];
				item.clear = userQuest.clear_trials [i];
			}
			// Only an array of exactly four entries sets all-clear; any other length leaves it
			// false.
			if (userQuest.clear_trials.Length == 4)
			{
				_trialAllClear = userQuest.clear_trials [3];
			}

			_trialRewardInventories = new InventoriesProxy(quest.TrialAllRewardSet);
			_firstRewardInventories = new InventoriesProxy(quest.FirstTimeRewardSet);
			_everyRewardInventories = new InventoriesProxy(quest.EveryTimeRewardSet);
		}

		public global::Network.Api.UserQuest userQuest
		{
			get { return _userQuest; }
		}

		public Master.Entity.Quest quest
		{
			// Looks the master quest up on every access, and most properties below go through it
			// again.
			get { return Master.Quests.GetById(_userQuest.quest_id); }
		}

		public int questId
		{
			get { return _userQuest.quest_id; }
		}

		public int areaSpotId
		{
			get { return quest.area_spot_id; }
		}

		public int areaId
		{
			get { return quest.AreaSpot.area_id; }
		}

		public int worldId
		{
			get { return quest.AreaSpot.Area.world_id; }
		}

		public Master.Entity.QuestType type
		{
			get { return quest.type; }
		}

		public List<Master.Entity.Enemy> enemies
		{
			get
			{ 
				if (_enemies == null)
				{
					_enemies = Master.Enemies.GetByStageId(quest.stage_id);
				}

				return _enemies;
			}
		}

		public List<IRoleProxy> enemyRoles
		{
			get
			{ 
				if (_enemyRoles == null)
				{
					// Keyed by role id, so several enemies that share a role yield a single
					// UnitRoleProxy.
					var eDictionary = new Dictionary<int, IRoleProxy>();
					foreach (var enemy in enemies)
					{
						if (eDictionary.ContainsKey(enemy.Unit.role_id))
						{
							continue;
						}

						var info = new UnitRoleProxy(enemy.Unit.role_id);
						eDictionary.Add(enemy.Unit.role_id, info);
					}

					_enemyRoles = eDictionary.Values.ToList();
				}

				return _enemyRoles;
			}
		}

		public List<Master.Entity.UnitType> enemyTypes
		{
			get
			{ 
				if (_enemyTypes == null)
				{
					_enemyTypes = new List<Master.Entity.UnitType>();

					foreach (var enemy in enemies)
					{
						// The linear Contains keeps each distinct unit type once, in first-seen
						// order.
						if (_enemyTypes.Contains(enemy.Unit.Type))
						{
							continue;
						}

						_enemyTypes.Add(enemy.Unit.Type);
					}
				}

				return _enemyTypes;
			}
		}

		public List<Master.Entity.Quest> openQuestList
		{
			get
			{
				if (_openQuestList == null)
				{
					// Collects up to four follow-on quests and skips empty slots; GetNextUserQuest
					// follows only the first of them.
					_openQuestList = new List<Master.Entity.Quest> ();
					if (quest.OpenQuest1 != null)
						_openQuestList.Add (quest.OpenQuest1);
					if (quest.OpenQuest2 != null)
						_openQuestList.Add (quest.OpenQuest2);
					if (quest.OpenQuest3 != null)
						_openQuestList.Add (quest.OpenQuest3);
					if (quest.OpenQuest4 != null)
						_openQuestList.Add (quest.OpenQuest4);
				}

				return _openQuestList;
			}
		}

		public List<UserQuestTrial> userQuestTrials
		{
			get{ return _userQuestTrials; }
		}

		public InventoryProxy firstRewardInventory
		{
			get   { return _firstRewardInventories.FirstOrDefault();}
		}

		public InventoryProxy everyRewardInventory
		{
			get   { return _everyRewardInventories.FirstOrDefault();}
		}

		public InventoryProxy trialRewardInventory
		{
			get   { return _trialRewardInventories.FirstOrDefault();}
		}

		public bool trialAllClear
		{
			get{ return _trialAllClear; }
		}

		public bool hasTrial
		{
			// Only these two quest types report trials.
			get   { return	type == Master.Entity.QuestType.MAIN_BATTLE
						||	type == Master.Entity.QuestType.FREE; }
		}

		public string bannerAssetBundleName
		{
			get
			{
				switch (type)
				{
				case Master.Entity.QuestType.MAIN_BATTLE:
				case Master.Entity.QuestType.MAIN_STORY: return "que_banner_main";
				// Substring(0, 5) needs an id of at least five digits or it throws
				// ArgumentOutOfRangeException; for example, id 1234501 gives
				// "que_banner_advent_12345".
				case Master.Entity.QuestType.ADVENT: return string.Format("que_banner_advent_{0}", quest.id.ToString().Substring(0, 5));
				case Master.Entity.QuestType.EVENT: return string.Format("que_banner_event_{0}", quest.id.ToString().Substring(0, 5));
				case Master.Entity.QuestType.CHARA_BATTLE:
				case Master.Entity.QuestType.CHARA_STORY: return string.Format("que_banner_chara_{0}", quest.id.ToString().Substring(0, 5));
				case Master.Entity.QuestType.ENHANCE: return "que_banner_enhance";
				case Master.Entity.QuestType.EVOLVE: return "que_banner_evolve";
				case Master.Entity.QuestType.SPIRIT: return "que_banner_spirit";
				case Master.Entity.QuestType.GODS: return "que_banner_gods";
				case Master.Entity.QuestType.MATERIAL: return "que_banner_material";
				default: return "que_banner_other";
				}
			}
		}

		public string bannerAssetName
		{
			get{ return "que_banner_" + quest.banner_id; }
		}

		public bool isMainQuest
		{
			get
			{ return quest.isMainQuest; }
		}

		public bool isStoryQuest
		{
			get
			{ return quest.isStoryQuest; }
		}

		public bool isHunterTaskQuest
		{
			get
			{ return quest.isHunterTaskQuest; }
		}

		public bool isNext
		{
			get
			{ 
				// With no next quest set, this returns false rather than dereferencing null.
				if (UserWorldsProxy.nextQuest == null)
				{
					return false;
				}
				return quest.id == UserWorldsProxy.nextQuest.quest.id;
			}
		}

		public bool isNew
		{
			get { return userQuest.clear_count == 0; }
		}

		public bool isOpen
		{
			// Both windows must pass, and a missing condition counts as passing.
			get { return withInCalendar && withInTerm; }
		}

		public bool withInCalendar
		{
			get { 
				if(quest.QuestEntryConditionCalendar == null)
					return true;
				// The window opens start_hour hours after the computed calendar start and lasts
				// duration_hour hours. For example, start_hour 10 and duration_hour 2 give
				// [start+36000, start+43200]; endTimeWithCalendar computes the same end value.
				uint startTime = startTimeWithCalendar;
				uint adjust = (uint)(quest.QuestEntryConditionCalendar.start_hour * 60 * 60);
				uint duration = (uint)(quest.QuestEntryConditionCalendar.duration_hour * 60 * 60);
				UnityEngine.Debug.Log (quest.name +" : "+ DateUtility.WithInStartEnd (startTime + adjust, startTime + adjust + duration));
				return DateUtility.WithInStartEnd (startTime + adjust, startTime + adjust + duration);
			}
		}

		public bool withInTerm
		{
			get { 
				if(quest.QuestEntryConditionTerm == null)
					return true;
				return DateUtility.WithInStartEnd (quest.QuestEntryConditionTerm.start_date, quest.QuestEntryConditionTerm.end_date);
			}
		}

		public uint startTimeWithCalendar
		{
			get { 
				if(quest.QuestEntryConditionCalendar == null)
					return (uint)0;

				// The weekday is taken from the current time shifted by timeZoneDiff.
				uint nowTime = DateUtility.NowUtcUnixTime() + (uint)DateUtility.timeZoneDiff;
				var dateTime = DateUtility.ToDateTime (nowTime);
				var nowDayOfWeek = dateTime.DayOfWeek;
				// day_of_week is one-based here: 1 maps to DayOfWeek.Sunday, which is 0.
				var startDayOfWeek = (DayOfWeek)(quest.QuestEntryConditionCalendar.day_of_week - 1);
				int diff = 0;

				// diff is the number of days back to the most recent start weekday. On that
				// weekday it is 0; otherwise it is 1 to 6. For example, now Wednesday (3) and
				// start Monday (1) give (6+3-1)%7+1 = 2, and now Monday with start Wednesday gives
				// (6+1-3)%7+1 = 5.
				if(nowDayOfWeek == startDayOfWeek)
					diff = 0;
				else
					diff = ((7 - 1) + (int)nowDayOfWeek - (int)startDayOfWeek) % 7 + 1;

				UnityEngine.Debug.Log ("now : " + dateTime.ToString());
				UnityEngine.Debug.Log ("今日 : " + nowDayOfWeek + ", 開始 : " + startDayOfWeek);
				UnityEngine.Debug.Log ("diff : " + (-diff));
				// The negative diff is passed as a day offset from the unshifted UTC now.
				return DateUtility.GetPeriodDaysUtcTime (DateUtility.NowUtcUnixTime (), -diff);
			}
		}

		public uint endTimeWithCalendar
		{
			get { 
				if(quest.QuestEntryConditionCalendar == null)
					return (uint)0;
				uint startTime = startTimeWithCalendar;
				uint adjust = (uint)(quest.QuestEntryConditionCalendar.start_hour * 60 * 60);
				uint duration = (uint)(quest.QuestEntryConditionCalendar.duration_hour * 60 * 60);

				return startTime + adjust + duration;
			}
		}

		public bool isPremiseQuestCleared
		{
			get
			{
				if (quest.PremiseQuest == null)
				{
					return true;
				}
				// Checks the premise through a new lookup, and a quest with no user record counts
				// as not cleared.
				return UserQuestsProxy.Cleared(quest.premise_quest_id);
			}
		}

		public bool hasReleaseItem
		{
			get
			{
				var item = Singleton<UserDataProxy>.instance.GetUserItemProxy(quest.release_item_id);
				// A user with no record of the release item does not meet the requirement.
				if (item == null)
				{
					return false;
				}

				return item.userItem.num >= quest.release_item_value;
			}
		}

		public bool isStaminaShort
		{
			get {
				int staminaPoint = Singleton<UserDataProxy>.instance.userProxy.currentStamina;
				return quest.cost_stamina > staminaPoint;
			}
		}

		public bool isHunterRankShort
		{
			get {
				int hunter_rank = Singleton<UserDataProxy>.instance.user.hunter_rank;
				return quest.necessary_hunter_rank > hunter_rank;
			}
		}

		public bool display
		{
			get { return userQuest.display; }
		}

		public bool canHelperSelect
		{
			// Story quest types never allow a helper, even when can_rental is set.
			get{ return quest.can_rental && quest.type != Master.Entity.QuestType.MAIN_STORY && quest.type != Master.Entity.QuestType.CHARA_STORY && quest.type != Master.Entity.QuestType.HUNTER_TASK_STORY; }
		}

		public bool hasGroupUserQuest
		{
			// The threshold is more than one because the group list also holds this quest itself,
			// provided it is displayed and within its term.
			get { return groupQuestList.Count > 1; }
		}

		public bool isGroupParent
		{
			// The parent is the group member whose own id equals the group id.
			get { return hasGroupUserQuest && quest.group_id == quest.id; }
		}

		public Master.Entity.QuestGroup questGroup
		{
			get{ return Master.QuestGroups.GetById(quest.group_id); }
		}

		public List<UserQuestProxy> groupQuestList
		{
			get
			{ 
				if (_groupQuestList == null)
				{
					_groupQuestList = new List<UserQuestProxy> ();
					// A group_id of 0 leaves the list empty. Passing true as checkDisplay drops
					// hidden and out-of-term members.
					if (quest.group_id != 0)
						_groupQuestList.AddRange (UserQuestsProxy.GetUserQuestProxyList (q => q.quest.group_id == quest.group_id, true));
				}
				return _groupQuestList;
			}
		}
	}

	/// <summary>
	/// Plain data for one trial. The clear flag is filled in by the UserQuestProxy constructor
	/// after the trial is built.
	/// </summary>
	public class UserQuestTrial
	{
		public Master.Entity.QuestTrialType type;

		public int param;

		public string flavor;

		public InventoryProxy trialRewardInventory;
		public bool clear;

		public UserQuestTrial()
		{
		}

		public UserQuestTrial(Master.Entity.QuestTrialType type, int param, string flavor,
			InventoryProxy trialRewardInventory,
			bool clear = false)
		{
			this.type = type;
			this.param = param;
			this.flavor = flavor;
			this.trialRewardInventory = trialRewardInventory;
			this.clear = clear;
		}
	}

	public class UserQuestsProxy
	{
		public static readonly Master.Entity.QuestType[] SPQuestTypes =
		{
			Master.Entity.QuestType.ENHANCE,
			Master.Entity.QuestType.EVOLVE,
			Master.Entity.QuestType.SPIRIT,
			Master.Entity.QuestType.GODS,
			Master.Entity.QuestType.MATERIAL,
		};

		public static readonly Master.Entity.QuestType[] EventQuestTypes =
		{
			Master.Entity.QuestType.EVENT,
			Master.Entity.QuestType.ADVENT,
		};
		
		/// <summary>
		/// Built from userQuests on first read and never rebuilt, so later changes to the user data
		/// are not reflected in it.
		/// </summary>
		Dictionary<int, UserQuestProxy> _userQuestProxyDictionary;

		public static bool Cleared(int questId)
		{
			// Wraps the record in a new proxy on each call, so none of the lazy caches carry over.
			var userQuest = UserQuestsProxy.GetUserQuest (questId);
			if (userQuest == null)
			{
				return false;
			}

			return 0 < userQuest.userQuest.clear_count;
		}

		public static UserQuestProxy GetUserQuest(int questId)
		{
			// The ContainsKey check turns a missing quest id into null instead of a
			// KeyNotFoundException.
			if (Singleton<UserDataProxy>.instance.userData.userQuestDictionary.ContainsKey (questId))
			{
				return new UserQuestProxy(Singleton<UserDataProxy>.instance.userData.userQuestDictionary[questId]);
			}
			return null;
		}

		public static UserQuestProxy GetNextUserQuest(int questId)
		{
			var userQuest = GetUserQuest(questId);
			if (userQuest == null)
			{
				return null;
			}
			// Follows only the first open quest, and returns null when that quest has no user
			// record.
			var nextQuest = userQuest.openQuestList.FirstOrDefault ();
			if (nextQuest == null)
				return null;
			else
				return GetUserQuest (nextQuest.id);
		}

		public Dictionary<int, UserQuestProxy> userQuestProxyDictionary
		{
			get
			{ 
				if (_userQuestProxyDictionary == null)
				{
					_userQuestProxyDictionary = new Dictionary<int, UserQuestProxy>();
					foreach (var userQuest in Singleton<UserDataProxy>.instance.userQuests)
					{
						// Dictionary.Add throws ArgumentException if userQuests holds the same
						// quest_id twice.
						_userQuestProxyDictionary.Add(userQuest.quest_id, new UserQuestProxy(userQuest));
					}
				}
				return _userQuestProxyDictionary;
			}
		}

		public List<UserQuestProxy> userQuestProxyList
		{
			// Returns a new list on each read, so callers can reorder or trim it without touching
			// the dictionary.
			get{ return userQuestProxyDictionary.Values.ToList(); }
		}

		public static UserQuestProxy GetFirstOrDefault(Func<global::Network.Api.UserQuest, bool>  func)
		{
			var userQuest = Singleton<UserDataProxy>.instance.userData.userQuestList.FirstOrDefault (func);
			if (userQuest == null)
			{
				return null;
			}
			return new UserQuestProxy (userQuest);
		}

		public static List<UserQuestProxy> GetUserQuestProxyList(Predicate<global::Network.Api.UserQuest> predicate, bool checkDisplay = false)
		{
			var list = new List<UserQuestProxy> ();

			// Reads userQuestList directly rather than the cached dictionary, so every call wraps
			// fresh proxies.
			var userQuestList = Singleton<UserDataProxy>.instance.userData.userQuestList.FindAll(predicate);

			userQuestList.ForEach((q) => list.Add(new UserQuestProxy (q)));

			if (checkDisplay)
			{
				// Filtering happens after wrapping because display and withInTerm are proxy
				// properties.
				list.RemoveAll (q => !q.display || !q.withInTerm);
			}

			return list;
		}

		public List<UserQuestProxy> GetUserQuestProxyList(Master.Entity.QuestType type)
		{
			// The second OrderByDescending becomes the primary key. Because LINQ ordering is
			// stable, the result lists open quests first, each group by sort descending. For
			// example, sorts 5 (closed), 9 (open) and 7 (open) come out as 9, 7, 5.
			var list = userQuestProxyList.FindAll (q => q.quest.type == type && q.display && q.withInTerm)
				.OrderByDescending (q => q.quest.sort)
				.OrderByDescending (q => q.isOpen)
				.ToList ();

			return list;
		}

		public List<UserQuestProxy> GetArchiveQuestProxyList(global::Network.Api.Difficulty difficulty, int chapter, params Master.Entity.QuestType[] types)
		{
			var list = userQuestProxyList.FindAll (q =>	 q.quest.difficulty == (int)difficulty
				&&	types.Contains(q.quest.type)
				&& q.quest.chapter == chapter
				&& q.display
				&& q.withInTerm);
			// Sorted by archive_sort ascending; equal keys keep the list's prior order.
			return list.OrderBy (q => q.quest.archive_sort).ToList ();

		}

		public int GetChapterMax()
		{
			// Max throws InvalidOperationException when the user has no quests.
			return userQuestProxyList.Max (q => q.quest.chapter);
		}

		public static bool HasQuest(params Master.Entity.QuestType[] types)
		{
			// Stops at the first record whose quest type is in types.
			return null != Singleton<UserDataProxy>.instance.userData.userQuestList.FirstOrDefault (q => types.Contains (q.quest.type));
		}

		public static bool HasNotClearQuest(params Master.Entity.QuestType[] types)
		{
			// Unplayed means clear_count is 0, the same test isNew uses.
			return null != Singleton<UserDataProxy>.instance.userData.userQuestList.FirstOrDefault (q => types.Contains (q.quest.type) && q.clear_count == 0);
		}
	}
}
