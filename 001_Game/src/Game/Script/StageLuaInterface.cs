/*
 * Exposes one StageInstance to Lua for playing BGM, changing stages, ending the quest and toggling
 * forced skip. Battles and cinemas are handed to the stage's fiber as coroutines instead of being
 * run here. Script variables live in this interface's own LuaVariables store as doubles, but they
 * are written and read here as floats.
 */
using Engine.Common;
using Engine.Platforms.Unity;
using Engine.Sound;
using Game.Stage;
using MsgPack;
using MsgPack.Serialization;
using NLua;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Game.Quest;
using Game.Script;
using UnityEngine;

namespace Game.Script
{
	public class StageLuaInterface {
		private StageInstance _stage;
		LuaVariables _variables = new LuaVariables();
		public StageLuaInterface(StageInstance _stage) {
			this._stage = _stage;
		}
		public void bgm(string cueSheetName, string cueName, float volume01) {
			Singleton<SoundPlayer>.instance.PlayBgm(cueSheetName, cueName, volume01, 0.0f);
		}
		public void change_stage(string stage_id) {
			_stage.ChangeStage(stage_id);
		}
		/// <summary>
		/// Any positive value turns forced skip on, and zero or a negative value turns it off.
		/// </summary>
		public void force_skip(int skip)
		{
			_stage.forceSkip = 0 < skip;
		}
		/// <summary>
		/// Only registers the coroutine from _stage.DoBattle with the stage's fiber and returns.
		/// </summary>
		public void play_battle(int battle_id) {
			_stage.fiber.RegistCoroutine(_stage.DoBattle(battle_id));
		}
		/// <summary>
		/// All listed script names go into one DoCinema call. These overloads start at
		/// Vector3.zero, while the ones taking x, y and z start at that point; the tobattle forms
		/// pass CinemaTransitType.Battle instead of None.
		/// </summary>
		public void play_cinema(params string[] cinema_script_name)
		{
			_stage.fiber.RegistCoroutine(_stage.DoCinema(new List<string>(cinema_script_name), Vector3.zero, StageInstance.CinemaTransitType.None));
		}
		public void play_cinema_tobattle(params string[] cinema_script_name)
		{
			_stage.fiber.RegistCoroutine(_stage.DoCinema(new List<string>(cinema_script_name), Vector3.zero, StageInstance.CinemaTransitType.Battle));
		}
		public void set_cinema_proxy_actor(int proxy_index, ActorLuaInterface actor_lua_interface)
		{
			_stage.RegistCinemaProxy(proxy_index, actor_lua_interface.actor);
		}
		public void set_cinema_proxy_props(int proxy_index, PropLuaInterface props_lua_interface)
		{
			_stage.RegistCinemaProxy(proxy_index, props_lua_interface.prop);
		}
		public void play_cinema(float x, float y, float z, params string[] cinema_script_name)
		{
			_stage.fiber.RegistCoroutine(_stage.DoCinema(new List<string>(cinema_script_name), new Vector3(x, y, z), StageInstance.CinemaTransitType.None));
		}
		public void play_cinema_tobattle(float x, float y, float z, params string[] cinema_script_name)
		{
			_stage.fiber.RegistCoroutine(_stage.DoCinema(new List<string>(cinema_script_name), new Vector3(x, y, z), StageInstance.CinemaTransitType.Battle));
		}
		public void play_explore(int actor_id, int actor_x, int actor_y, float actor_angle) {
		}
    public void quest_end() {
      _stage.StageEnd();
    }
		public void set_var(string key, float val)
		{
			_variables.set_var_float(key, val);
		}
		/// <summary>
		/// A missing key reads as 0, and the stored double is narrowed to float on the way out.
		/// </summary>
		public float get_var(string key)
		{
			return (float)_variables.get_var_float(key);
		}
		public bool has_var(string key)
		{
			return _variables.has_var(key);
		}
	}
}
