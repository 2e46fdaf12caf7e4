/*
 * Wraps the user's world, area and area-spot records in proxy objects and works out where the
 * player stands in the main story. Every static property rebuilds its result from the
 * UserDataProxy singleton on each access, so nothing is cached and each call returns new wrapper
 * objects. The next and current groups chain downward: a quest gives an area spot, the spot gives
 * an area, and the area gives a world. Each step returns null when the step above it did.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Master;
using Master.Entity;
using Network.Api;
using Engine;
using Engine.Common;
using UnityEngine;

namespace Game.Model.Proxy
{
	/// <summary>
	/// Holds one UserWorld record and looks up the matching master World by world_id each time
	/// world is read.
	/// </summary>
	[Serializable]
	public class UserWorldProxy
	{
		private UserWorld _userWorld;
		
		public UserWorldProxy (UserWorld userWorld)
		{
			_userWorld = userWorld;
		}

		public UserWorld userWorld
		{
			get { return _userWorld; }
		}

		public Master.Entity.World world
		{
			get { return Worlds.GetById(_userWorld.world_id); }
		}
	}

    public class UserWorldsProxy
    {
		/// <summary>
		/// Dictionary.Add throws when a key is already present, so user worlds must have distinct
		/// world_id values. The area and area-spot dictionaries below follow the same rule for
		/// their ids.
		/// </summary>
		public static Dictionary<int,UserWorldProxy> userWorldProxyDictionary
		{
			get
			{
				var returnval = new Dictionary<int, UserWorldProxy>();
				
				foreach(var userWorld in Singleton<UserDataProxy>.instance.userWorlds)
				{
					returnval.Add(userWorld.world_id, new UserWorldProxy(userWorld));
				}
				
				return returnval;
			}
		}

		public static List<UserWorldProxy> userWorldProxyList
		{
			get { return userWorldProxyDictionary.Values.ToList(); }
		}

		/// <summary>
		/// Returns null when the user has no record for worldId; otherwise returns a fresh wrapper
		/// around the stored record.
		/// </summary>
		public static UserWorldProxy GetUserWorldProxy(int worldId)
		{
			if(Singleton<UserDataProxy>.instance.userData.userWorldDictionary.ContainsKey(worldId))
			{
				return new UserWorldProxy(Singleton<UserDataProxy>.instance.userData.userWorldDictionary[worldId]);
			}

			return null;
		}
		#region UserArea
	
		/// <summary>
		/// ユーザーエリアのプロキシディクショナリーを取得
		/// </summary>
		public static Dictionary<int,UserAreaProxy> userAreaProxyDictionary
		{
			get
			{
				var returnval = new Dictionary<int, UserAreaProxy>();
				
				foreach(var userArea in Singleton<UserDataProxy>.instance.userAreas)
				{
					returnval.Add(userArea.area_id, new UserAreaProxy(userArea));
				}
				
				return returnval;
			}
		}
		/// <summary>
		/// ユーザーエリアのプロキシリストを取得
		/// </summary>
		public static List<UserAreaProxy> userAreaProxyList
		{
			get { return userAreaProxyDictionary.Values.ToList(); }
		}
		
		public static UserAreaProxy GetUserAreaProxy(int areaId)
		{
			if(Singleton<UserDataProxy>.instance.userData.userAreaDictionary.ContainsKey(areaId))
			{
				return new UserAreaProxy(Singleton<UserDataProxy>.instance.userData.userAreaDictionary[areaId]);
			}
			
			return null;
		}
		#endregion/UserArea
		
		#region UserAreaSpot
		
		/// <summary>
		/// エリアスポットのプロキシディクショナリーを取得
		/// </summary>
		public static Dictionary<int,UserAreaSpotProxy> userAreaSpotProxyDictionary
		{
			get
			{
				var returnval = new Dictionary<int, UserAreaSpotProxy>();
				
				foreach(var userAreaSpot in Singleton<UserDataProxy>.instance.userAreaSpots)
				{
					returnval.Add(userAreaSpot.area_spot_id, new UserAreaSpotProxy(userAreaSpot));
				}
				
				return returnval;
			}
		}
		/// <summary>
		/// エリアスポットのプロキシリストを取得
		/// </summary>
		public static List<UserAreaSpotProxy> userAreaSpotProxyList
		{
			get { return userAreaSpotProxyDictionary.Values.ToList(); }
		}

		public static UserAreaSpotProxy GetUserAreaSpotProxy(int areaSpotId)
		{
			if(Singleton<UserDataProxy>.instance.userData.userAreaSpotDictionary.ContainsKey(areaSpotId))
			{
				return new UserAreaSpotProxy(Singleton<UserDataProxy>.instance.userData.userAreaSpotDictionary[areaSpotId]);
			}
			
			return null;
		}
		
		#endregion/UserAreaSpot
		
		#region nextQuestData
		
		/// <summary>
		/// 次のクエストプロキシ(現状メインクエストのみ)を取得
		/// </summary>
		public static UserQuestProxy nextQuest
		{
			// Starts from latest_main_quest_id. When the user has a record of that quest, this
			// returns the first main battle or main story quest in its openQuestList. If the user
			// has no record of that next quest yet, it falls back to the latest quest itself.
			get
			{
				var lastQuestId = Singleton<UserDataProxy>.instance.user.latest_main_quest_id;
				var lastQuest = UserQuestsProxy.GetUserQuest(lastQuestId);
				
				if (null == lastQuest) 
				{
					/* lastQuestIdがまだない＝（ゲーム開始見習い１)なのでリストの頭を返却 */
					return UserQuestsProxy.GetFirstOrDefault(q =>q.display && (q.quest.type == QuestType.MAIN_STORY || q.quest.type == QuestType.MAIN_BATTLE));
				}
				// Find returns the first match in list order, so when several main quests open
				// from the last one, the earliest listed wins.
				var nextQuest = lastQuest.openQuestList.Find(quest => quest.type == QuestType.MAIN_BATTLE || quest.type == QuestType.MAIN_STORY);
				
				if (nextQuest == null)
				{
					// A latest quest that opens no main quest yields null here, which makes
					// nextAreaSpot, nextArea and nextWorld null as well.
					Debug.Log("user quest not found. lastQuest : " + lastQuest.quest.id + " : " + lastQuest.quest.name);
					return null;
				}
				
				var userQuestProxy = UserQuestsProxy.GetUserQuest(nextQuest.id);
				
				if (userQuestProxy == null) userQuestProxy = lastQuest;
				
				return userQuestProxy;
			}
		}
		
		/// <summary>
		/// 次のクエストを含むエリアスポットのプロキシを取得
		/// </summary>
		public static UserAreaSpotProxy nextAreaSpot
		{
			get
			{
				// nextQuest is evaluated once for the null check and again for the lookup, each
				// time recomputing it from user data; nextArea and nextWorld follow the same
				// pattern one level up.
				if(nextQuest == null)
				{
					return null;
				}
				return GetUserAreaSpotProxy(nextQuest.quest.area_spot_id);
			}
		}
		
		/// <summary>
		/// 次のクエストを含むエリアのプロキシを取得
		/// </summary>
		public static UserAreaProxy nextArea
		{
			get
			{
				if(nextAreaSpot == null)
				{
					return null;
				}
				return GetUserAreaProxy(nextAreaSpot.areaSpot.area_id);
			}
		}

		/// <summary>
		/// 次のクエストを含むエリアのワールドのプロキシを取得
		/// </summary>
		public static UserWorldProxy nextWorld
		{
			get
			{
				if(nextArea == null)
				{
					return null;
				}
				return GetUserWorldProxy(nextArea.area.world_id);
			}
		}

		#endregion
		#region currentQuestData
		
		/// <summary>
		/// 現在のメインクエストプロキシを取得
		/// </summary>
		public static UserQuestProxy currentQuest
		{
			// Unlike nextQuest, this has no fallback: with no record for latest_main_quest_id it
			// returns null, and so do currentAreaSpot, currentArea and currentWorld.
			get
			{
				var lastQuestId = Singleton<UserDataProxy>.instance.user.latest_main_quest_id;
				var lastQuest = UserQuestsProxy.GetUserQuest(lastQuestId);
				
				if (lastQuest == null) 
				{
					return null;
				}
				return lastQuest;
			}
		}
		
		/// <summary>
		/// 現在のエリアスポットのプロキシを取得
		/// </summary>
		public static UserAreaSpotProxy currentAreaSpot
		{
			get
			{
				if(currentQuest == null)
				{
					return null;
				}
				return GetUserAreaSpotProxy(currentQuest.quest.area_spot_id);
			}
		}
		
		/// <summary>
		/// 現在のエリアのプロキシを取得
		/// </summary>
		public static UserAreaProxy currentArea
		{
			get
			{
				if(currentAreaSpot == null)
				{
					return null;
				}
				return GetUserAreaProxy(currentAreaSpot.areaSpot.area_id);
			}
		}

		/// <summary>
		/// 現在のワールドのプロキシを取得
		/// </summary>
		public static UserWorldProxy currentWorld
		{
			get
			{
				if(currentArea == null)
				{
					return null;
				}
				return GetUserWorldProxy(currentArea.area.world_id);
			}
		}
		
		#endregion
	}
}
