/*
 * Saves an in-progress battle to platform prefs and restores it later. SerializeToJson walks
 * teams, then parties, then battlers, and stores each battler's property string in that order
 * beside the JSON of the shared variables and scheduler. DeserializeFromJson walks the same order,
 * so the battle being restored must have the same battlers in the same order as when it was saved.
 * SaveAsJson writes header keys, a hash of the JSON, the data version and the JSON itself. The
 * static hasValidLocalSaveData checks those keys before LoadFromJson restores anything, and
 * DeleteLocalSaveData resets them.
 */
using Game.Battle.Battler;
using UnityEngine;
using System;
using System.IO;
using System.Text;
using System.Collections;
using System.Collections.Generic;

namespace Game.Battle.Utility
{
	public class BattleDataSerializer
	{
		private BattleInstance _bi;

		[Serializable]
		private class SerializableForm
		{
			internal Stream variables;
			internal List<Stream> battlers = new List<Stream>();
		}

		/// <summary>
		/// Each field holds a JSON string of its own, so the saved document is JSON with further
		/// JSON strings nested inside it.
		/// </summary>
		[Serializable]
		private class JsonSerializableForm
		{
			public string scheduler;
			public string variables;
			public List<string > battlers = new List<string>();
		}

		private const string prefs_key_header_battle_type = "battle_header_battle_type";
		private const string prefs_key_header_quest_id = "battle_header_quest_id";
		private const string prefs_key_header_battle_id = "battle_header_battle_id";
		private const string prefs_key_header_check = "prefs_key_header_check";
		private const string prefs_key_battle_data_ver = "battle_data_ver";
		private const string prefs_key_data = "battle_serialized";

		// データバージョン操作用
		private const int current_data_ver = 8;

		public BattleDataSerializer(BattleInstance bi)
		{
			_bi = bi;
		}

		public string SerializeToJson()
		{
			JsonSerializableForm ss = new JsonSerializableForm();

			ss.variables = JsonUtility.ToJson(_bi.vars);
			ss.scheduler = JsonUtility.ToJson(_bi.scheduler);

			// This traversal order sets the index of each battler's entry in battlers, which
			// DeserializeFromJson relies on.
			for (var t = 0; t < _bi.teams.Length; t++)
			{
				BattleTeam team = _bi.teams[t];
				for (var p = 0; p < team.parties.Count; p++)
				{
					BattleParty party = team.parties[p];
					for (var b = 0; b < party.battlers.Count; b++)
					{
						IBattler battler = party.battlers[b];
						string data = battler.property.Serialize();
						ss.battlers.Add(data);
					}
				}
			}
			string json = JsonUtility.ToJson(ss);
			return json;
		}

		public IEnumerator DeserializeFromJson(string json)
		{
			// FromJsonOverwrite fills the existing vars and scheduler objects in place rather than
			// creating new ones.
			JsonSerializableForm form = JsonUtility.FromJson<JsonSerializableForm>(json);
			JsonUtility.FromJsonOverwrite(form.variables, _bi.vars);
			JsonUtility.FromJsonOverwrite(form.scheduler, _bi.scheduler);	
			int index = 0;
			for (var t = 0; t < _bi.teams.Length; t++)
			{
				BattleTeam team = _bi.teams[t];
				for (var p = 0; p < team.parties.Count; p++)
				{
					BattleParty party = team.parties[p];
					for (var b = 0; b < party.battlers.Count; b++)
					{
						IBattler battler = party.battlers[b];
						// index advances in save order, so the n-th battler visited here receives
						// the n-th saved string.
						yield return BattlerProperty.Deserialize(form.battlers[index++], _bi.lua, battler);
					}
				}
			}
		}

		/// <summary>
		/// Adds the bytes as unsigned values into an int, for example {255, 1} gives 256.
		/// </summary>
		private int _Sum(byte[] buffer) 
		{
			int sum = 0;
			foreach(byte val in buffer)
			{
				sum += val; 
			}
			return sum;
		}

		/// <summary>
		/// Values under 16 get a leading '0' so each byte always takes two characters, for example
		/// 10 becomes "0a".
		/// </summary>
		private string ToHexString(byte[] bytes) {
			StringBuilder builder = new StringBuilder(bytes.Length * 2);
			foreach (byte b in bytes) {
				if (b < 16)
					builder.Append('0');
				builder.Append(Convert.ToString(b, 16));
			}
			return builder.ToString();
		}

		/// <summary>
		/// Reads the string two characters at a time, for example "0aff" gives {10, 255}; integer
		/// division drops a trailing odd character.
		/// </summary>
		private byte[] FromHexString(string str) {			
			int length = str.Length / 2;
			byte[] buffer = new byte[length];
			int index = 0;
			for (var i = 0; i < length; i++) {	
				buffer[i] = Convert.ToByte(str.Substring(index, 2), 16);
				index += 2;
			}	
			return buffer;
		}

		private void _SaveFile(string json, string filename)
		{
		}

		public void SaveAsJson()
		{
			string json = SerializeToJson();
			// Later checks override earlier ones, so if both isQuest and isDungeon are set the
			// type is 3; with no flag set it stays 0, which hasValidLocalSaveData rejects.
			int type = 0;
			if (_bi.player.history.isQuest)
				type = 1;
			if (_bi.player.history.isArena)
				type = 2;
			if (_bi.player.history.isDungeon)
				type = 3;
			Engine.Platforms.Unity.Prefs.Set(prefs_key_header_battle_type, type);
			// Quest and battle ids are written only for quests; other types leave whatever values
			// were stored before.
			if (type == 1)
			{
				Engine.Platforms.Unity.Prefs.Set(prefs_key_header_battle_id, _bi.player.history.battleId);
				Engine.Platforms.Unity.Prefs.Set(prefs_key_header_quest_id, _bi.player.history.questId);
			}
			// The hash of the exact JSON string is stored so a later read can be compared against
			// it.
			Engine.Platforms.Unity.Prefs.Set(prefs_key_header_check, json.GetHashCode());
			Engine.Platforms.Unity.Prefs.Set(prefs_key_battle_data_ver, current_data_ver);
			Engine.Platforms.Unity.Prefs.Set(prefs_key_data, json);
			_bi.player.setup.history.SaveAsJson();
		}

		public IEnumerator LoadFromJson()
		{
			if (!hasValidLocalSaveData)
			{
				Debug.LogError("中断データが存在しなかった");
				yield break;
			}
			string json = Engine.Platforms.Unity.Prefs.Get(prefs_key_data, string.Empty);
			int hash = Engine.Platforms.Unity.Prefs.Get(prefs_key_header_check, 0);
			int checkHash = json.GetHashCode();
			Debug.Log("復元 ["+hash+" : "+checkHash+"]");
			yield return DeserializeFromJson(json);
			// Re-serializes the restored state and logs both lengths so the round trip can be
			// compared.
			string checkJson = SerializeToJson();
			Debug.Log(json.Length+":"+checkJson.Length);
			_SaveFile(json, "battle_before");
			_SaveFile(checkJson, "battle_after");
		}

		public static bool hasValidLocalSaveData 
		{
			// Checks run in order: non-empty data, matching data version, non-zero battle type,
			// then matching hash; the first failure returns false.
			get {
				string json = Engine.Platforms.Unity.Prefs.Get(prefs_key_data, string.Empty);
				if (string.IsNullOrEmpty(json))
				{
					return false;
				}
				int ver = Engine.Platforms.Unity.Prefs.Get(prefs_key_battle_data_ver, 0);
				if (ver != current_data_ver)
				{
					Debug.Log("中断データのバージョンが違う");
					return false;	
				}
				int type = (int)battleType;
				if (type == 0)
				{
					Debug.LogError("なにかデータがおかしい");
					return false;
				}
				int header_check = Engine.Platforms.Unity.Prefs.Get(prefs_key_header_check, 0);
				int check = json.GetHashCode();
				if (header_check != check)
				{
					Debug.LogError("中断データのハッシュチェックに失敗 [" + header_check + " : " + check +"]");
					return false;
				}
				return true;
			}
		}

		/// <summary>
		/// Resets every header key to its default and empties the data string, so
		/// hasValidLocalSaveData returns false afterwards.
		/// </summary>
		public static void DeleteLocalSaveData()
		{
			Engine.Platforms.Unity.Prefs.Set(prefs_key_header_battle_type, 0);
			Engine.Platforms.Unity.Prefs.Set(prefs_key_data, string.Empty);
			Engine.Platforms.Unity.Prefs.Set(prefs_key_header_quest_id, 0);
			Engine.Platforms.Unity.Prefs.Set(prefs_key_header_battle_id, 0L);
			Engine.Platforms.Unity.Prefs.Set(prefs_key_header_check, 0);		
			Engine.Platforms.Unity.Prefs.Set(prefs_key_battle_data_ver, 0);
			Game.Quest.QuestHistoryDescriptor.DeleteLocalSaveData();
		}

		/// <summary>
		/// The values match the integers SaveAsJson writes: None 0, Quest 1, Arena 2, Dungeon 3.
		/// </summary>
		public enum BattleType { None, Quest, Arena, Dungeon }

		public static BattleType battleType {
			get { return (BattleType)Engine.Platforms.Unity.Prefs.Get(prefs_key_header_battle_type, 0); }
		}
		/// <summary>
		/// Only written when the saved battle type is Quest; otherwise it holds an older value or
		/// the default.
		/// </summary>
		public static int savedQuestId {
			get { return Engine.Platforms.Unity.Prefs.Get(prefs_key_header_quest_id, 0); }
		}
		public static long savedBattleId {
			get { return Engine.Platforms.Unity.Prefs.Get(prefs_key_header_battle_id, 0L); }
		}
	}

}
