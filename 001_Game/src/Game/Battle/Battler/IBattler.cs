/*
 * Declares one combatant in a battle and extends ITask so a task executor can run and destroy it.
 * It joins master data (unit, skills, move type) with runtime state (property, HP bar, targeting,
 * opponent, reserved skill). Coroutine hooks mark each phase of the battle flow: appearance,
 * action start, before and during skill use, damage, turn change and action end. Battlers can also
 * form a parent/children hierarchy that is keyed by node name.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;

using Engine.Common;

using Game.Battle.Skill;
using Game.Battle.Script;
using Game.Battle.Controller;



namespace Game.Battle.Battler
{
	using Model.Proxy;
	using Quest;
	using Master;
	using Studio.Voice;
	using Game.Scene.Battle;

	public interface IBattler : ITask
	{
		//----------------------------------------
		//プロパティ
		//----------------------------------------
		BattlerType						type					{ get; }
		/// <summary>
		/// This is the battle this battler belongs to, but most coroutines below are also handed a
		/// BattleInstance explicitly.
		/// </summary>
		BattleInstance					owner					{ get; }
		BattlerPointer					pointer					{ get; }

		BattleCharacterController		controller				{ get; }

		BattlerLuaInterface				luaInterface			{ get; }

		BattlerProperty					property				{ get; set; }

		BattleUnitProxy 				battleUnit				{ get; }
		BattleActiveSkill[] 			activeSkills			{ get; }
		BattleAutoSkill[] 				initialAutoSkills		{ get; }
		/// <summary>
		/// An array of lists, so each entry holds its own group of auto skills, unlike the flat
		/// initialAutoSkills array.
		/// </summary>
		List< BattleAutoSkill >[] 		autoSkills				{ get; }
		IRangeSource 					searchRange				{ get; set; }
		BattlerDropItemType 			dropItemType			{ get; }

		bool							isTargeted				{ get; set; }
		void SetTargetEffectVisible( bool visible );

		//コンテキスト
		int 							placementIndex			{ get; }

		IHPBar 							hpBar					{ get; set; }
		void SetHPBar( IHPBar bar );
		/// <summary>
		/// Takes the same immediate flag that IHPBar.UpdateStatus accepts.
		/// </summary>
		void UpdateHPBar( bool immediate );
		/// <summary>
		/// Write-only; the readable related flag is canShowHPBar.
		/// </summary>
		bool							hpBarVisible			{ set; }
		float							hpBarScale				{ get; set; }

		IBattler						opponent				{ get; set; }


		//----------------------------------------
		//プロパティ（マスターデータ用）
		//----------------------------------------
		string							name					{ get; }
		string							modelName				{ get; }
		string							portraitAssetName		{ get; }
		int								unitSize				{ get; }
		global::Master.Entity.Unit		unit					{ get; }
		global::Master.UnitMoveTypes.MoveType	moveType		{ get; }

		int 							selectedActiveSkillIndex{ get;set; }
		List<BattleInstance.CastedAutoSkillDescription>	recievedInstantStateAutoSkills { get; }

		//----------------------------------------
		//階層構造用
		//----------------------------------------
		IBattler						parent					{ get; }
		List<IBattler>					children				{ get; }
		bool							hasParent				{ get; }
		/// <summary>
		/// Links this battler under parent, identified by a node name string; parent, children and
		/// hasParent expose the hierarchy.
		/// </summary>
		void SetParent( IBattler parent, string nodeName );

		Texture							smallIcon				{ get;set; }
		//----------------------------------------
		//描画用
		//----------------------------------------
		Vector3							effectOffset			{ get;set; }

		//ボイス
		VoicePlayer						voicePlayer				{ get;set; }


		//----------------------------------------
		//メソッド(public)
		//----------------------------------------
		void GetDirectionOfBattler( IBattler target, out bool isFront, out bool isBack );
		/// <summary>
		/// Builds the controller exposed by the controller property for the given battle.
		/// </summary>
		void CreateCharacterController( BattleInstance bi );
		/// <summary>
		/// Each gambit is given as script text with a point value and an int argument. ClearGambit
		/// empties the set, and SwitchGambit picks one by index.
		/// </summary>
		void AddGambit( string script, int point, int arg );

		void ClearGambit();
		void SwitchGambit( int index );

		//----------------------------------------
		//コルーチン
		//----------------------------------------
		IEnumerator OnAppear( BattleInstance bi );

		IEnumerator OnActionStart( BattleInstance battleInstance );
		IEnumerator OnBeforeUseSkill( BattleInstance battleInstance );
		/// <summary>
		/// The skill is passed as an int index, like selectedActiveSkillIndex and
		/// reservedSkillIndex.
		/// </summary>
		IEnumerator OnUseSkill( int skill );
		IEnumerator OnActionEnd( BattleInstance bi );
		IEnumerator OnChangeUnit( BattleInstance battleInstance ); //キャラチェンジ

		IEnumerator OnDamage();
		IEnumerator OnTurnChange();


		/// <summary>
		/// Runs the auto skills for one timing, which is identified by a master data MethodId.
		/// </summary>
		IEnumerator DoAutoSkills( BattleInstance bi, global::Master.UnitAutoSkillTimings.MethodId methodId );
		IEnumerator RecieveInstantStates( BattleInstance bi, bool actual );
		IEnumerator DoContinuousState( BattleInstance bi, BattlerState.MethodId method );


		/// <summary>
		/// The action the AI chooses goes out through the given rpc interface, the same type that
		/// IGambitExecutor.Execute receives.
		/// </summary>
		IEnumerator DoActionByAI( BattleInstance bi, IBattleRpcFunction rpc );

        //----------------------------------------
        //影響表示
        //----------------------------------------
        void UpdateInfluenceIcon();

		//----------------------------------------
		//タスク実装
		//----------------------------------------
		void Destroy( TaskExecutor executor );

		//----------------------------------------
		//ステータス情報
		//----------------------------------------
		UnitStatusCellData ToStatusData();

		void UpdateAction();
		void Revive( int x, int y );


		//----------------------------------------
		//予約スキル
		//----------------------------------------
		int reservedSkillIndex				{ get; }
		int reservedSkillRemainingWaitTurn	{ get; }
		bool hasReservedActiveSkill			{ get; }
		/// <summary>
		/// Reports with a bool whether the reservation was accepted. reservedSkillIndex and
		/// reservedSkillRemainingWaitTurn expose the reservation, and cancelling it needs the
		/// BattleInstance.
		/// </summary>
		bool ReserveActiveSkill( int skillIndex );
		void CancelReservedActiveSkill( BattleInstance bi );

		//バトラーごとの行動表現 BetrayalScript
		string							behaviourName			{ get;set; }

		//フッター、タイムラインの表示可否
		bool							hasAction				{ get; }
		bool							canShowFooterAndTimeline{ get;set; }
		bool							canShowHPBar			{ get; }

		bool							canUseActiveSkill		{ get; }
		bool							canRecieveActiveSkill	{ get; }
		bool							canRecieveAutoSkill		{ get; }

		bool							occupyCell				{ get; set; }

		//ダメージクエストの条件に関わるかどうか
		bool							isRelatedToDamageChallenge { get; }

		bool							isRelatedToUnitRetireChallenge { get; }

		bool							canFindFromAI			{ get; }
	}
}
