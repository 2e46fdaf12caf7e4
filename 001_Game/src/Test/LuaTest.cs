/*
 * Loads Lua scripts from text assets and drives a field update handler every frame. Start creates
 * the Lua instance, and LoadScripts runs each non-null script. It then registers this object as a
 * task and makes three one-time calls that pass this object as an argument. The On...Default
 * methods only print. Update runs the task executor each frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Game.Script;
using Engine.Common;

namespace Test
{
	/// <summary>
	/// Lua test.
	/// </summary>
	public class LuaTest : MonoBehaviour, ITask
	{
		private LuaInstance lua;
		private List<IAsset> assetList;

		[SerializeField]
		UnityEngine.Object[] _scripts;
		TaskExecutor _executor = new TaskExecutor();
		float time;

		void Start()
		{
			lua = new LuaInstance ();
			StartCoroutine (LoadScripts ());
		}

		void Update()
		{
			_executor.Execute ();
		}

		void OnLoadScripts()
		{
		}

		public void OnAppearDefault()
		{
			print("on_appear");
		}

		public void OnActionDefault()
		{
			print("on_action");
		}

		public void OnStartWaveDefault()
		{
			print("on_start_wave");
		}

		public void OnStartBattleDefault()
		{
			print("on_start_battle");
		}

		public void OnUpdateDefault(float time)
		{
			print("on_update:" + time);
		}

		public void OnUpdateTaskDefault(string status, int value = 0)
		{
			print("on_update_task:" + status + " value:" + value.ToString("D"));
		}

		IEnumerator LoadScripts()
		{
			foreach (var _script in _scripts) {
				if (_script == null) {
					continue;
				}
				// Every non-null entry must be a TextAsset, because this cast throws
				// InvalidCastException for any other type.
				var script = (TextAsset)_script;
				Debug.Log (script.text);
				lua.DoString (script.text, "chunk");
			}

			OnLoadScripts ();

			// The task is registered only after all scripts have run, so per-frame calls reach Lua
			// only once the chunks are loaded.
			_executor.AddTask (this);

			// This local hides the time field, so these one-time calls pass a fixed 5 and not the
			// accumulated total.
			var time = 5;
			lua.Call ("fields", "default", "on_update", this, time);

			lua.Call ("fields", "field_test1", "on_update_task", this, time);

			lua.Call ("enemy", "ai_test1", "on_action", this);
			yield break;
		}

		public int priority { get { return 0; } }
		public string filter { get; private set; }
		public TaskStatus status { get { return TaskStatus.Execute; } }
		public void Execute()
		{
			// The field adds up the elapsed seconds since registration and passes the running
			// total to the default field's on_update.
			time += Time.deltaTime;
			lua.Call("fields", "default", "on_update", this, time);
		}
	}
}
