/*
 * Gives callers access to the player that runs a cinema. Through it they start Lua fibers by
 * function name, register coroutines and tasks, and show telops and speech lines. They can also
 * look up proxy entities by index and read the scene's position and rotation offsets. fast is a
 * flag that can be both read and set.
 */
using System.Collections;

using UnityEngine;

using Game.Script;
using Game.Studio;

using Engine.Common;

namespace Game.Cinema
{
	public interface ICinemaPlayerAccessor
	{
		//スクリプト管理
		LuaFiber AddFiber( string func_name, params object[] args );
		void Complete();

		//簡易コルーチン
		void RegistCoroutineProcess( IEnumerator process );

		//タスク管理
		void AddTask( ITask task );
		void AddPersistentTask( ITask task );

		Vector3 offsetPosition { get; }
		float offsetRotation { get; }

		//画面操作
		void ShowTelop( string input, float height, int align, float fade_duration, float default_nextline_duration, bool bg );
		void TelopClose();
		void ShowSerif( string actor_name, string message, string parent_object_name, float height, bool auto_close, bool all_close, Vector2 offset, bool is_down, bool separate, int type );
		bool SolveSerif();
		bool hasSerif { get; }

		//プロキシ追加
		bool HasProxy( int index );
		Entity ProxyEntity( int index );

		//expressを実行する
		void Message( string string_param, float float_param );

		//早送りフラグ
		bool fast { get; set; }
	}
}
