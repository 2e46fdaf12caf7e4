/*
 * Declares the master tables for skills and unit states as MessagePack-packed classes. Each class
 * keeps its packed columns as numbered members holding plain ints, floats, bools and strings. It
 * also adds NonSerialized fields for resolved objects and for lists of rows that refer back to it.
 * Nothing in these classes fills those fields, so they stay null until other code assigns them.
 * Each class also has a static constructor that hands its type to MsgPackManager.PrepareType.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MsgPack;
using MsgPack.Serialization;
using Network.Util;

namespace Master.Entity
{
	///
	/// 自動スキル
	/// 
	[System.Serializable]
	public class UnitAutoSkill
	{
		/// <summary>
		/// Each member number identifies a column in packed data, so numbers must not be reused or
		/// changed; here they run 0 to 36 without gaps.
		/// </summary>
		[MessagePackMember(0)] public int id; //ID
		[MessagePackMember(1)] public string name; //名称
		[MessagePackMember(2)] public int icon_id; //アイコンID
		[MessagePackMember(3)] public int skill_type; //種別
		/// <summary>
		/// Members 4 to 19 form four parallel slots, each a condition id, its argument, an effect
		/// script id and its argument; slot 2 repeats the pattern at members 8 to 11, and so on.
		/// The resolved objects sit in CondScript1 to CondScript4 and Script1 to Script4.
		/// </summary>
		[MessagePackMember(4)] public int cond_script_1; //①発動条件解析スクリプト
		[MessagePackMember(5)] public int cond_arg_1; //①発動条件解析スクリプト引数
		[MessagePackMember(6)] public int script_1; //効果解析スクリプト
		[MessagePackMember(7)] public int args_1; //効果解析スクリプト引数
		[MessagePackMember(8)] public int cond_script_2; //②発動条件解析スクリプト
		[MessagePackMember(9)] public int cond_arg_2; //②発動条件解析スクリプト引数
		[MessagePackMember(10)] public int script_2; //効果解析スクリプト
		[MessagePackMember(11)] public int args_2; //効果解析スクリプト引数
		[MessagePackMember(12)] public int cond_script_3; //③発動条件解析スクリプト
		[MessagePackMember(13)] public int cond_arg_3; //③発動条件解析スクリプト引数
		[MessagePackMember(14)] public int script_3; //効果解析スクリプト
		[MessagePackMember(15)] public int args_3; //効果解析スクリプト引数
		[MessagePackMember(16)] public int cond_script_4; //④発動条件解析スクリプト
		[MessagePackMember(17)] public int cond_arg_4; //④発動条件解析スクリプト引数
		[MessagePackMember(18)] public int script_4; //効果解析スクリプト
		[MessagePackMember(19)] public int args_4; //効果解析スクリプト引数
		[MessagePackMember(20)] public string cinema_script; //シネマスクリプト
		/// <summary>
		/// vfx and reciever_vfx are ids whose resolved rows go in Vfx and RecieverVfx, both typed
		/// UnitSkillVfx.
		/// </summary>
		[MessagePackMember(21)] public int vfx; //VFX
		[MessagePackMember(22)] public int reciever_vfx; //リシーバーVFX
		[MessagePackMember(23)] public int anim_type; //特殊スキル演出カメラ指定
		[MessagePackMember(24)] public int motion_id; //戦闘モーションID
		[MessagePackMember(25)] public int timing; //発動タイミング
		[MessagePackMember(26)] public int condition; //発動条件種別
		[MessagePackMember(27)] public int area; //範囲種類
		[MessagePackMember(28)] public int area_volume; //範囲ボリューム
		[MessagePackMember(29)] public int target; //対象種類
		[MessagePackMember(30)] public bool can_counter; //反撃可能
		[MessagePackMember(31)] public bool can_avoid; //回避可能
		[MessagePackMember(32)] public bool can_block; //防御可能
		/// <summary>
		/// A float percentage, separate from the can_critical flag; nothing in this class combines
		/// the two.
		/// </summary>
		[MessagePackMember(33)] public float critical_rate; //クリティカル率(%)
		[MessagePackMember(34)] public bool can_critical; //クリティカルの可否
		[MessagePackMember(35)] public int influence; //影響度
		[MessagePackMember(36)] public string description; //スキル説明文
		/// <summary>
		/// From here on, fields have no member number and are marked NonSerialized, so they are not
		/// part of the packed row and begin null.
		/// </summary>
		[NonSerialized] public UnitSkillType SkillType;
		[NonSerialized] public UnitSkillScript Script1;
		[NonSerialized] public UnitSkillScript Script2;
		[NonSerialized] public UnitSkillScript Script3;
		[NonSerialized] public UnitSkillScript Script4;
		[NonSerialized] public UnitSkillArea Area;
		[NonSerialized] public UnitSkillTarget Target;
		[NonSerialized] public UnitAutoSkillTiming Timing;
		[NonSerialized] public UnitSkillCondition CondScript1;
		[NonSerialized] public UnitSkillCondition CondScript2;
		[NonSerialized] public UnitSkillCondition CondScript3;
		[NonSerialized] public UnitSkillCondition CondScript4;
		[NonSerialized] public UnitAutoSkillIcon Icon;
		[NonSerialized] public UnitSkillVfx Vfx;
		[NonSerialized] public UnitSkillAnimation AnimType;
		[NonSerialized] public UnitSkillVfx RecieverVfx;
		[NonSerialized] public UnitMotion Motion;
		/// <summary>
		/// Lists of Equipment and Unit rows, kept per referring column as the field names show;
		/// they stay null, not empty, until assigned, so readers must check for null.
		/// </summary>
		[NonSerialized] public List<Equipment> Equipments_by_auto_skill_1_id;
		[NonSerialized] public List<Equipment> Equipments_by_auto_skill_2_id;
		[NonSerialized] public List<Equipment> Equipments_by_auto_skill_3_id;
		[NonSerialized] public List<Equipment> Equipments_by_auto_skill_4_id;
		[NonSerialized] public List<Unit> Units_by_auto_skill_1_id;
		[NonSerialized] public List<Unit> Units_by_auto_skill_2_id;
		[NonSerialized] public List<Unit> Units_by_auto_skill_3_id;
		[NonSerialized] public List<Unit> Units_by_auto_skill_4_id;
		[NonSerialized] public List<Unit> Units_by_enhanced_auto_skill_1_id;
		[NonSerialized] public List<Unit> Units_by_enhanced_auto_skill_2_id;
		[NonSerialized] public List<Unit> Units_by_enhanced_auto_skill_3_id;
		[NonSerialized] public List<Unit> Units_by_enhanced_auto_skill_4_id;

		static UnitAutoSkill()
		{
			// A static constructor runs once per type before the first instance or static member
			// is used, so PrepareType is called before any UnitAutoSkill is created; every class
			// here repeats this pattern.
			MsgPackManager.PrepareType<UnitAutoSkill>();
		}
		public string footerDescriptionText {
			get {
				// String concatenation treats a null part as empty: name "Fire" with description
				// "Burns" gives "Fire", the platform newline, then "Burns"; with both null the
				// result is only the newline.
				return name + Environment.NewLine + description;
			}
		}
	}

	///
	/// モーション
	/// 
	[System.Serializable]
	public class UnitMotion
	{
		[MessagePackMember(0)] public int id; //ID
		[MessagePackMember(1)] public string name; //名称
		/// <summary>
		/// Lists of active and auto skills that use this motion; null until assigned.
		/// </summary>
		[NonSerialized] public List<UnitActiveSkill> UnitActiveSkills_by_motion_id;
		[NonSerialized] public List<UnitAutoSkill> UnitAutoSkills_by_motion_id;

		static UnitMotion()
		{
			MsgPackManager.PrepareType<UnitMotion>();
		}

	}

	///
	/// 特殊スキル演出タイプ
	/// 
	[System.Serializable]
	public class UnitSkillAnimation
	{
		[MessagePackMember(0)] public int id; //ID
		[MessagePackMember(1)] public string name; //名称
		/// <summary>
		/// Camera settings for the skill presentation, held as plain ints; no units or ranges are
		/// checked here.
		/// </summary>
		[MessagePackMember(2)] public int skillcamera_type; //カメラタイプ
		[MessagePackMember(3)] public int camera_distance; //カメラから主人公の最低距離
		[MessagePackMember(4)] public int camera_fov; //カメラの画角
		[MessagePackMember(5)] public bool other_unit_visible; //敵味方のユニットの表示状態
		[MessagePackMember(6)] public bool bg_visible; //背景の表示状態
		/// <summary>
		/// The background colour is three separate ints; nothing here converts them to a Unity
		/// Color or limits their range.
		/// </summary>
		[MessagePackMember(7)] public int bg_color_r;
		[MessagePackMember(8)] public int bg_color_g;
		[MessagePackMember(9)] public int bg_color_b;
		[NonSerialized] public List<UnitActiveSkill> UnitActiveSkills_by_anim_type;
		[NonSerialized] public List<UnitAutoSkill> UnitAutoSkills_by_anim_type;

		static UnitSkillAnimation()
		{
			MsgPackManager.PrepareType<UnitSkillAnimation>();
		}

	}

	///
	/// スキル：範囲
	/// 
	[System.Serializable]
	public class UnitSkillArea
	{
		[MessagePackMember(0)] public int id; //ID
		[MessagePackMember(1)] public string name; //名前
		[NonSerialized] public List<UnitActiveSkill> UnitActiveSkills_by_area;
		[NonSerialized] public List<UnitAutoSkill> UnitAutoSkills_by_area;

		static UnitSkillArea()
		{
			MsgPackManager.PrepareType<UnitSkillArea>();
		}

	}

	///
	/// スキル：発動条件
	/// 
	[System.Serializable]
	public class UnitSkillCondition
	{
		/// <summary>
		/// This table's key is method_id, not id as in the other classes, so any lookup for it must
		/// match on method_id.
		/// </summary>
		[MessagePackMember(0)] public int method_id;
		[MessagePackMember(1)] public string name; //条件
		[MessagePackMember(2)] public string method; //処理
		[NonSerialized] public List<UnitActiveSkill> UnitActiveSkills_by_cond_script_1;
		[NonSerialized] public List<UnitActiveSkill> UnitActiveSkills_by_cond_script_2;
		[NonSerialized] public List<UnitActiveSkill> UnitActiveSkills_by_cond_script_3;
		[NonSerialized] public List<UnitActiveSkill> UnitActiveSkills_by_cond_script_4;
		[NonSerialized] public List<UnitAutoSkill> UnitAutoSkills_by_cond_script_1;
		[NonSerialized] public List<UnitAutoSkill> UnitAutoSkills_by_cond_script_2;
		[NonSerialized] public List<UnitAutoSkill> UnitAutoSkills_by_cond_script_3;
		[NonSerialized] public List<UnitAutoSkill> UnitAutoSkills_by_cond_script_4;

		static UnitSkillCondition()
		{
			MsgPackManager.PrepareType<UnitSkillCondition>();
		}

	}

	///
	/// スキル：スクリプト
	/// 
	[System.Serializable]
	public class UnitSkillScript
	{
		[MessagePackMember(0)] public int id; //ID
		[MessagePackMember(1)] public string name; //名前
		[MessagePackMember(2)] public string script; //処理
		[MessagePackMember(3)] public int skill_text_id; //表示テキスト
		/// <summary>
		/// Four argument pairs, each keeping a string arg_N_id beside an int arg_N, numbered in
		/// that alternating order from member 4 to 11.
		/// </summary>
		[MessagePackMember(4)] public string arg_1_id;
		[MessagePackMember(5)] public int arg_1;
		[MessagePackMember(6)] public string arg_2_id;
		[MessagePackMember(7)] public int arg_2;
		[MessagePackMember(8)] public string arg_3_id;
		[MessagePackMember(9)] public int arg_3;
		[MessagePackMember(10)] public string arg_4_id;
		[MessagePackMember(11)] public int arg_4;
		[MessagePackMember(12)] public int buff_icon; //バフ表示アイコン
		[MessagePackMember(13)] public int influence; //影響度
		/// <summary>
		/// Resolved counterpart of skill_text_id; not filled by this class.
		/// </summary>
		[NonSerialized] public UnitSkillText SkillText;
		[NonSerialized] public List<UnitActiveSkill> UnitActiveSkills_by_script_1;
		[NonSerialized] public List<UnitActiveSkill> UnitActiveSkills_by_script_2;
		[NonSerialized] public List<UnitActiveSkill> UnitActiveSkills_by_script_3;
		[NonSerialized] public List<UnitActiveSkill> UnitActiveSkills_by_script_4;
		[NonSerialized] public List<UnitAutoSkill> UnitAutoSkills_by_script_1;
		[NonSerialized] public List<UnitAutoSkill> UnitAutoSkills_by_script_2;
		[NonSerialized] public List<UnitAutoSkill> UnitAutoSkills_by_script_3;
		[NonSerialized] public List<UnitAutoSkill> UnitAutoSkills_by_script_4;

		static UnitSkillScript()
		{
			MsgPackManager.PrepareType<UnitSkillScript>();
		}

	}

	///
	/// スキル：対象
	/// 
	[System.Serializable]
	public class UnitSkillTarget
	{
		[MessagePackMember(0)] public int id; //ID
		[MessagePackMember(1)] public string name; //名前
		[MessagePackMember(2)] public int color; //効果表示色
		[NonSerialized] public List<UnitActiveSkill> UnitActiveSkills_by_target;
		[NonSerialized] public List<UnitAutoSkill> UnitAutoSkills_by_target;

		static UnitSkillTarget()
		{
			MsgPackManager.PrepareType<UnitSkillTarget>();
		}

	}

	///
	/// スキル：表示テキスト
	/// 
	[System.Serializable]
	public class UnitSkillText
	{
		[MessagePackMember(0)] public int id; //ID
		[MessagePackMember(1)] public string name; //名前
		/// <summary>
		/// Script rows that use this text, null until assigned.
		/// </summary>
		[NonSerialized] public List<UnitSkillScript> UnitSkillScripts_by_skill_text_id;

		static UnitSkillText()
		{
			MsgPackManager.PrepareType<UnitSkillText>();
		}

	}

	///
	/// スキル：種別
	/// 
	[System.Serializable]
	public class UnitSkillType
	{
		[MessagePackMember(0)] public int id; //ID
		[MessagePackMember(1)] public string name; //名前
		[NonSerialized] public List<UnitActiveSkill> UnitActiveSkills_by_skill_type;
		[NonSerialized] public List<UnitAutoSkill> UnitAutoSkills_by_skill_type;

		static UnitSkillType()
		{
			MsgPackManager.PrepareType<UnitSkillType>();
		}

	}

	///
	/// VFX
	/// 
	[System.Serializable]
	public class UnitSkillVfx
	{
		[MessagePackMember(0)] public int id; //ID
		[MessagePackMember(1)] public string name; //名称
		[MessagePackMember(2)] public string file; //パス
		[MessagePackMember(3)] public bool show_default_hit; //既定エフェクトの表示
		[NonSerialized] public List<UnitActiveSkill> UnitActiveSkills_by_vfx;
		/// <summary>
		/// A VFX row can be referenced both as a skill's main effect and as its receiver effect, so
		/// separate lists are kept for each use and for active and auto skills.
		/// </summary>
		[NonSerialized] public List<UnitActiveSkill> UnitActiveSkills_by_reciever_vfx;
		[NonSerialized] public List<UnitAutoSkill> UnitAutoSkills_by_vfx;
		[NonSerialized] public List<UnitAutoSkill> UnitAutoSkills_by_reciever_vfx;
		/// <summary>
		/// Unit states and units also point at VFX rows, through their own columns.
		/// </summary>
		[NonSerialized] public List<UnitState> UnitStates_by_reciever_vfx;
		[NonSerialized] public List<Unit> Units_by_normal_skill_vfx;

		static UnitSkillVfx()
		{
			MsgPackManager.PrepareType<UnitSkillVfx>();
		}

	}

	///
	/// ユニット状態：アイコン
	/// 
	[System.Serializable]
	public class UnitStateIcon
	{
		[MessagePackMember(0)] public int id; //ID
		[MessagePackMember(1)] public string icon_name; //アイコンファイル名称
		[NonSerialized] public List<UnitState> UnitStates_by_icon_id;

		static UnitStateIcon()
		{
			MsgPackManager.PrepareType<UnitStateIcon>();
		}

	}

	///
	/// ユニット状態：スクリプト
	/// 
	[System.Serializable]
	public class UnitStateScript
	{
		[MessagePackMember(0)] public int id; //ID
		[MessagePackMember(1)] public string script; //スクリプト
		/// <summary>
		/// A bool per script row; the state rows that use this script are listed in
		/// UnitStates_by_unit_state_script_id once assigned.
		/// </summary>
		[MessagePackMember(2)] public bool can_duplicate; //重複付与
		[NonSerialized] public List<UnitState> UnitStates_by_unit_state_script_id;

		static UnitStateScript()
		{
			MsgPackManager.PrepareType<UnitStateScript>();
		}

	}

	///
	/// ユニット状態：種別
	/// 
	[System.Serializable]
	public class UnitStateType
	{
		[MessagePackMember(0)] public int id; //ID
		[MessagePackMember(1)] public string name; //名称
		[NonSerialized] public List<UnitState> UnitStates_by_unit_state_type_id;

		static UnitStateType()
		{
			MsgPackManager.PrepareType<UnitStateType>();
		}

	}

	///
	/// ユニット状態
	/// 
	[System.Serializable]
	public class UnitState
	{
		[MessagePackMember(0)] public int id; //ID
		[MessagePackMember(1)] public string name; //名前
		[MessagePackMember(2)] public int unit_state_type_id; //種別
		[MessagePackMember(3)] public int unit_state_script_id; //スクリプト
		/// <summary>
		/// A plain int count read from data; this class never decrements it.
		/// </summary>
		[MessagePackMember(4)] public int unit_state_lifetime; //効果ターン数(ｘ施行skill_idで減少)
		[MessagePackMember(5)] public string arg_1_id;
		[MessagePackMember(6)] public int arg_1;
		[MessagePackMember(7)] public string arg_2_id;
		[MessagePackMember(8)] public int arg_2;
		[MessagePackMember(9)] public string arg_3_id;
		[MessagePackMember(10)] public int arg_3;
		[MessagePackMember(11)] public string arg_4_id;
		[MessagePackMember(12)] public int arg_4;
		[MessagePackMember(13)] public int icon_id; //参照しているアイコン
		/// <summary>
		/// Kept as an int; this class defines no named values for it.
		/// </summary>
		[MessagePackMember(14)] public int good_or_bad; //ユニット状態属性
		[MessagePackMember(15)] public int reciever_vfx; //リシーバーVFX
		[MessagePackMember(16)] public string flavor; //フレーバーテキスト
		/// <summary>
		/// Resolved objects for unit_state_type_id, unit_state_script_id, icon_id and reciever_vfx,
		/// matched by name; none are set here.
		/// </summary>
		[NonSerialized] public UnitStateType UnitStateType;
		[NonSerialized] public UnitStateScript UnitStateScript;
		[NonSerialized] public UnitStateIcon Icon;
		[NonSerialized] public UnitSkillVfx RecieverVfx;

		static UnitState()
		{
			MsgPackManager.PrepareType<UnitState>();
		}

	}

}
