/*
 * Holds a battler's combat modifiers and turns them into effective stats. Buff and debuff amounts
 * sit in the int array values, indexed by the Values enum, and on/off switches sit in flags. The
 * stat getters combine these with the owner's battleUnit base stats and clamp each result to a
 * multiple of the base set by Constants. The constructor runs Reset to set neutral defaults. The
 * two dictionaries are not serialized directly: OnBeforeSerialize flattens them into parallel
 * key/value lists and OnAfterDeserialize rebuilds them, with Serialize and Deserialize driving
 * this around BinaryFormatter.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using UnityEngine;
using Game.Battle.Controller;
using Game.Battle.Battler;

namespace Game.Battle.Controller
{
	[Serializable]
	public class CombatParameters : ISerializationCallbackReceiver
	{
		/// <summary>
		/// Each member is an index into values, and Max is the array length. The script interface
		/// addresses slots by raw number in this order, so inserting or reordering members shifts
		/// what those calls change.
		/// </summary>
		public enum Values
		{
			StrUp, StrUpRatio, StrDown, DefUp, DefUpRatio, DefDown, MagDefUp, MagDefUpRatio, MagDefDown, SpdUp, SpdDown, MovUp, MovDown, CriticalUp, CriticalDown, AccRate, BlockUp, BlockDown, AvoidUp, AvoidDown, CriticalRatioDown, HealUp, HealDown, DamageDecRatio, CriticalRatioFwd, CriticalRatioSide, CriticalRatioBack, MagicPointUseRatio, MaxDamage, Max
		}
		/// <summary>
		/// Bounds on effective stat divided by base stat. The Min fields have no initializer and
		/// start at 0, so debuffs can bring a stat down to zero but not below.
		/// </summary>
		public class Constants {
			public static float strengthMaxScale = 3.0f;
			public static float strengthMinScale;
			public static float defenceMax = 3.0f;
			public static float defenceMin;
			public static float magicDefMax = 3.0f;
			public static float magicDefMin;
			public static float speedMax = 3.0f;
			public static float speedMin;
			public static float healMax = 3.0f;
			public static float healMin;
		}
		/// <summary>
		/// Not serialized, so a deserialized instance has no owner until one is set through owner;
		/// every stat getter reads owner.battleUnit.
		/// </summary>
		[NonSerialized]
		protected IBattler _battler;

		#region Temporary

		[Serializable]
		public class TemporaryParameter
		{
			public int crtRtUpVal = 0;

			public TemporaryParameter ()
			{
				Clear ();
			}
			public void Clear ()
			{
				crtRtUpVal = 0;
			}
		}

		public TemporaryParameter temp = new TemporaryParameter ();
		#endregion


		#region Values
		public int[] values = new int[(int)Values.Max];
		#endregion

		#region Flags
		public enum Flags
		{
			BanAttack, BanCounter, CanAvoid, IgnorePhyDef, IgnoreMagDef, BanInstantBuf, BanInstantDebuf, BanContinuousBuf, BanContinuousDebuf, BanActiveSkill,
			BanRecieveInstantBuf, BanRecieveInstantDebuf, BanRecieveContinuousBuf, BanRecieveContinuousDebuf, Max
		}
		/// <summary>
		/// Numbering continues after Flags.Max, so IsRetreat and the four Inhibit entries take
		/// indexes 14 to 18 in the same flags array. CanAvoidActiveMagic shares the CanAvoid slot.
		/// </summary>
		public enum OptionFlag
		{
			CanAvoidActiveMagic = Flags.CanAvoid, IsRetreat = Flags.Max,
			InhibitStatePositive, InhibitStatePositiveToMe, InhibitStateNegative, InhibitStateNegativeToMe, Max
		}
		/// <summary>
		/// Sized by OptionFlag.Max (19) so that both enums fit.
		/// </summary>
		public bool[] flags = new bool[(int)OptionFlag.Max];

		#endregion


		#region Critical
		/// <summary>
		/// Per-direction critical rate bonus, indexed by BattleRuler.Direction; Reset puts 0 on
		/// Front and Side and 3 on Back.
		/// </summary>
		public int[] critRatUpVal = new int[] { 0, 0, 3 };
		/// <summary>
		/// Per-direction percentage points added to the damage multiplier on a critical hit. Reset
		/// does not restore these, so changes made through the script interface stay.
		/// </summary>
		public int[] critDmgScl = new int[] { 150, 150, 150 };
		#endregion

		[NonSerialized]
		public Dictionary<int, int> dictStateTypeRegist = new Dictionary<int, int> ();

        /// <summary>
        /// Caster-side damage scale keyed by target unit type, read and lazily filled by
        /// BattleUnitRelations.GetDamageScaleByTypes.
        /// </summary>
        [NonSerialized] 
		public Dictionary<int, float> dictDamageScaleGoodRelations = new Dictionary<int, float> ();

		// stateタイプ↓
		// 耐性率 0〜100
		[SerializeField]List<int>	stRgstKy;
		/// <summary>
		/// The key and value lists are filled only by OnBeforeSerialize; index i of a key list
		/// pairs with index i of its value list.
		/// </summary>
		[SerializeField]List<int>	stRgstVl;

		// 種類相性↓
		[SerializeField]List<int>	dmgSclKy;
		[SerializeField]List<float>	dmgSclVal;

		public bool[] bnAtSk = null;

		public CombatParameters (IBattler battler, int autoSkillCount)
		{
			_battler = battler;
			bnAtSk = new bool[autoSkillCount];
			// Array initializers leave every slot 0 or false, which would mean AccRate 0,
			// MaxDamage 0 and CanAvoid off, so Reset must run before use.
			Reset ();
		}

		public void OnBeforeSerialize ()
		{
			// A null dictionary is replaced by an empty one so the lists are still written.
			if (dictStateTypeRegist == null) {
				dictStateTypeRegist = new Dictionary<int, int>();
			}
			// The Keys and Values of one dictionary enumerate in the same order, which keeps the
			// two lists paired.
			stRgstKy	= new List<int>(dictStateTypeRegist.Keys);
			stRgstVl	= new List<int> (dictStateTypeRegist.Values);

			if (dictDamageScaleGoodRelations == null) {
				dictDamageScaleGoodRelations = new Dictionary<int, float >();
			}
			dmgSclKy	= new List<int>(dictDamageScaleGoodRelations.Keys);
			dmgSclVal	= new List<float> (dictDamageScaleGoodRelations.Values);
		}

		public void OnAfterDeserialize ()
		{
			dictStateTypeRegist = new Dictionary<int, int> ();
			// Assumes key and value lists of equal length; a duplicate key would make Add throw.
			for (int i = 0; i < stRgstKy.Count; ++i) {
				dictStateTypeRegist.Add (stRgstKy [i], stRgstVl [i]);
			}
			dictDamageScaleGoodRelations = new Dictionary<int, float> ();
			for (int i = 0; i < dmgSclKy.Count; ++i) {
				dictDamageScaleGoodRelations.Add (dmgSclKy [i], dmgSclVal [i]);
			}
		}

		public IBattler owner {
			get {
				return _battler;
			}
			set {
				_battler = value;
			}
		}

		/// <summary>
		/// Neutral state: additive modifiers are 0, AccRate and MagicPointUseRatio are 100
		/// (percent), MaxDamage is int.MaxValue meaning no cap, CanAvoid is on and every ban is
		/// off.
		/// </summary>
		public void Reset () {
			values [(int)Values.StrUp]				= 0;
			values [(int)Values.StrUpRatio]			= 0;
			values [(int)Values.StrDown]			= 0;
			values [(int)Values.DefUp]				= 0;
			values [(int)Values.DefUpRatio]			= 0;
			values [(int)Values.DefDown]			= 0;
			values [(int)Values.MagDefUp]			= 0;
			values [(int)Values.MagDefUpRatio]		= 0;
			values [(int)Values.MagDefDown]			= 0;
			values [(int)Values.SpdUp]				= 0;
			values [(int)Values.SpdDown]			= 0;
			values [(int)Values.MovUp]				= 0;
			values [(int)Values.MovDown]			= 0;
			values [(int)Values.CriticalUp]			= 0;
			values [(int)Values.CriticalDown]		= 0;
			values [(int)Values.AccRate]			= 100;
			values [(int)Values.BlockUp]			= 0;
			values [(int)Values.BlockDown]			= 0;
			values [(int)Values.AvoidUp]			= 0;
			values [(int)Values.AvoidDown]			= 0;
			values[(int)Values.CriticalRatioDown] 	= 0;
			values[(int)Values.HealUp]				= 0;
			values[(int)Values.HealDown]			= 0;
			values[(int)Values.DamageDecRatio]			= 0;

			values[(int)Values.CriticalRatioFwd] 		= 0;
			values[(int)Values.CriticalRatioSide] 		= 0;
			values[(int)Values.CriticalRatioBack] 		= 0;

			values[(int)Values.MagicPointUseRatio] 		= 100;
			values[(int)Values.MaxDamage] 		= int.MaxValue;

			flags[(int)Flags.BanAttack]				= false;
			flags[(int)Flags.BanCounter]			= false;
			flags[(int)Flags.CanAvoid]				= true;
			flags[(int)Flags.IgnorePhyDef]			= false;
			flags[(int)Flags.IgnoreMagDef]			= false;
			flags[(int)Flags.BanContinuousBuf]		= false;
			flags[(int)Flags.BanContinuousDebuf]	= false;
			flags[(int)Flags.BanInstantBuf]			= false;
			flags[(int)Flags.BanInstantDebuf]		= false;
			flags[(int)Flags.BanActiveSkill]		= false;

			flags[(int)Flags.BanRecieveContinuousBuf]	= false;
			flags[(int)Flags.BanRecieveContinuousDebuf]	= false;
			flags[(int)Flags.BanRecieveInstantBuf]		= false;
			flags[(int)Flags.BanRecieveInstantDebuf]	= false;


			// critDmgScl, the OptionFlag slots and both dictionaries are left as they are.
			critRatUpVal [BattleRuler.Direction.Front] = 0;
			critRatUpVal [BattleRuler.Direction.Side] = 0;
			critRatUpVal [BattleRuler.Direction.Back] = 3;

			temp.Clear ();
		}

        // ダメージ計算式
        public float damageEstimate(bool isFrontAttack, bool isBackAttack, bool isCritical, int defence, int damageRatio, int decrementRatio)
        {
            float dmgRate = (float)damageRatio * 0.01f;

            // 方向補正1
            int posRateC = 0;
			// A back attack adds 30 points, a side attack (neither front nor back) adds 10 and a
			// front attack adds 0; back wins if both flags are set.
			if (isBackAttack) posRateC += 30;
			else if (!isFrontAttack) posRateC += 10;

            // クリティカルヒットでダメージアップ。
            if (isCritical) posRateC += owner.property.combatParameters.criticalDamageScale(0, isFrontAttack, isBackAttack);

            // 乱数幅+方向乗算
            posRateC += UnityEngine.Random.Range(-2, 3);

            // posRateC also carries a random roll of -2 to +2. Example: strengthValue 50 against
            // defence 20 from the side with roll 0 gives 50*120/120*1.10 = 55. A critical adds
            // critDmgScl (150 by default), giving 50*2.60 = 130. Strength and the critical bonus
            // come from owner.property.combatParameters.
            float damage = (float)owner.property.combatParameters.strengthValue * 120.0f / (defence + 100.0f) * ((100 + posRateC) * 0.01f);

            // アクション用レート
            damage = damage * dmgRate * (1.0f - decrementRatio * 0.01f);
            
			// damageRatio and decrementRatio are percentages: 150 and 20 turn 55 into 55*1.5*0.8 =
			// 66.
			return damage;
        }

        #region Strength

        float _strengthValue {
			get {
				// The sum of base, StrUp and minus StrDown is scaled by StrUpRatio percent: base
				// 40, up 20 and ratio 50 give 60*1.5 = 90.
				return (owner.battleUnit.strength + values [(int)Values.StrUp] - values [(int)Values.StrDown]) * (1.0f + (values [(int)Values.StrUpRatio] * 0.01f));
			}
		}
		public float strengthValue {
			get {
				var v = _strengthValue;
				// Clamping the ratio to base keeps the result between Min and Max times base
				// strength. With the default Constants, 90/40 = 2.25 passes, while ratio 200
				// (180/40 = 4.5) is cut to 3, giving 120.
				var rt = v / owner.battleUnit.strength;
				return owner.battleUnit.strength * Mathf.Clamp (rt, Constants.strengthMinScale, Constants.strengthMaxScale);
			}
		}
		public float strengthScale {
			get {
				// Effective strength as a multiple of base, e.g. 90/40 = 2.25.
				return strengthValue / owner.battleUnit.strength;
			}
		}

		public float healValue {
			get {
				// Heal power starts from base strength, is adjusted by the flat HealUp and
				// HealDown amounts, and is clamped with the heal bounds.
				float v = owner.battleUnit.strength + values [(int)Values.HealUp] - values[(int)Values.HealDown];
				float rt = v / owner.battleUnit.strength;
				return owner.battleUnit.strength * Mathf.Clamp (rt, Constants.healMin, Constants.healMax);
			}
		}

		public float magicPointUseRatio {
			get {
				return values [(int)Values.MagicPointUseRatio] * 0.01f;
			}
		}
        #endregion

        #region Defence
        float _physicalDefenceValue {
			get {
				// IgnorePhyDef drops the base term, but the ratio below still divides by base
				// defence. Defence 30 with DefUp 10 under the ignore flag gives 10, ratio 0.33,
				// result 10; a negative total clamps to 0.
				return (((!flags [(int)Flags.IgnorePhyDef]) ? owner.battleUnit.defence : 0) + values [(int)Values.DefUp] - values [(int)Values.DefDown]) * (1.0f + (values [(int)Values.DefUpRatio] * 0.01f));
			}
		}
		public float physicalDefenceValue {
			get {
				var v = _physicalDefenceValue;
				var rt = v / owner.battleUnit.defence;
				return owner.battleUnit.defence * Mathf.Clamp (rt, Constants.defenceMin, Constants.defenceMax);
			}
		}
		public float physicalDefenceScale {
			get {
				return physicalDefenceValue / owner.battleUnit.defence;
			}
		}
        #endregion

        #region Magical defence
        float _magicalDefenceValue {
			get {
				// Same shape as the physical defence, using IgnoreMagDef and the MagDef slots.
				return (((!flags [(int)Flags.IgnoreMagDef]) ? owner.battleUnit.magicalDefence : 0) + values [(int)Values.MagDefUp] - values [(int)Values.MagDefDown]) * (1.0f + (values [(int)Values.MagDefUpRatio] * 0.01f));
			}
		}
		public float magicalDefenceValue {
			get {
				float v = _magicalDefenceValue;
				float rt = v / owner.battleUnit.magicalDefence;
				return owner.battleUnit.magicalDefence * (Mathf.Clamp (rt, Constants.magicDefMin, Constants.magicDefMax));
			}
		}
		public float magicalDefenceScale {
			get {
				return magicalDefenceValue / owner.battleUnit.magicalDefence;
			}
		}
        #endregion

        #region Movement

        public virtual int movementValue  {
			get {
				int value = owner.battleUnit.movementValue + values [(int)Values.MovUp] - values [(int)Values.MovDown];
				// Never negative: if MovDown exceeds base plus MovUp, the result is 0.
				return ((value >= 0) ? value : 0);
			}
		}
        #endregion

        #region Speed
        public int speedValue {
			get {
				// Uses only the flat SpdUp and SpdDown amounts, with no ratio term; the clamped
				// result is truncated to int.
				float v = owner.battleUnit.speedValue + values [(int)Values.SpdUp] - values [(int)Values.SpdDown];
				float rt = v / owner.battleUnit.speedValue;
				return (int)(owner.battleUnit.speedValue * Mathf.Clamp (rt, Constants.speedMin, Constants.speedMax));
			}
		}
        #endregion

        #region Check use value
        public bool CanUseActiveSkill(int index)
		{
			if (flags[(int)Flags.BanAttack]) return false;
			// BanAttack blocks every skill, but BanActiveSkill blocks only indexes above 0, so
			// index 0 stays usable under it.
			if (index > 0 && flags [(int)Flags.BanActiveSkill]) return false;
			return true;
		}
        #endregion


        #region Counter
        public int GetCounterRate (int dir) {
			// Works out to base + CriticalUp - CriticalDown, truncated: base 25 and CriticalUp 10
			// give 25 * 35/25 = 35.
			return (int)(GetCounterBaseRate (dir) * GetCounterScale(dir));
		}

		int GetCounterBaseRate (int dir) {
			// Side and Back each use their own counterRatio field plus the matching CriticalRatio
			// slot; any other dir value takes the forward branch.
			int baseRate = ((dir == BattleRuler.Direction.Side) ? owner.battleUnit.counterRatio.from_side + values [(int)Values.CriticalRatioSide] :
				(dir == BattleRuler.Direction.Back) ? owner.battleUnit.counterRatio.from_back + values [(int)Values.CriticalRatioBack] :
				owner.battleUnit.counterRatio.from_forward + values [(int)Values.CriticalRatioFwd]);
			return baseRate;
		}

		public float GetCounterScale (int dir) {
			var baseRate = GetCounterBaseRate (dir);
			var v = baseRate + values[(int)Values.CriticalUp] - values[(int)Values.CriticalDown];
			return v / (float)baseRate;
		}
        #endregion

        #region Block
        public int blockRate(float correctVal)
		{
			// Scaling by the base and dividing it back out cancels, so the result is (base +
			// BlockUp - BlockDown) * correctVal, truncated: 20, +10 and 0.5 give 15.
			float _blockRate = (float)(owner.battleUnit.blockRate + values [(int)Values.BlockUp] - values [(int)Values.BlockDown]) * correctVal;
			float blockRatio = (float)_blockRate / owner.battleUnit.blockRate;
			int rate = (int)((owner.battleUnit.blockRate) * (float)blockRatio);
			return rate;
		}
        #endregion

        #region Avoid
        public int avoidRate {
			get {
				// Only the difference between the buff and debuff; no base avoid rate is included.
				return values [(int)Values.AvoidUp] - values [(int)Values.AvoidDown];
			}
		}
        #endregion

        #region Critical

        public int criticalRate(int skillCritical, bool isFront, bool isBack)
		{
			// Front wins over back when both are set; when neither is set, the direction is side.
			var dir = BattleRuler.Direction.Side;
			if (isFront) {
				dir = BattleRuler.Direction.Front;
			} else if (isBack) {
				dir = BattleRuler.Direction.Back;
			}
			
			// Example: base 5, skill 10, direction bonus 3, temp 0 and CriticalRatioDown 2 give
			// 16.
			return owner.battleUnit.criticalRate + skillCritical + critRatUpVal [dir] + temp.crtRtUpVal - values [(int)Values.CriticalRatioDown];
		}


		public float criticalScale (int skillCritical, bool isFront, bool isBack) {
			// Only the bonus over the base critical rate: 16 - 5 = 11 in the example above.
			return criticalRate (skillCritical, isFront, isBack) - owner.battleUnit.criticalRate;
		}

		public int criticalDamageScale(int skillCriticalScale, bool isFront, bool isBack)
		{
			if (isFront) {
				return critDmgScl [BattleRuler.Direction.Front] + skillCriticalScale;
			}
			else if (isBack) {
				return critDmgScl [BattleRuler.Direction.Back] + skillCriticalScale;
			}
			else {
				return critDmgScl [BattleRuler.Direction.Side] + skillCriticalScale;
			}
		}
        #endregion

        #region ステート耐性

        public bool CheckStateTypeRegistance (int stateId)
		{
			var state = global::Master.UnitStates.GetById (stateId);
			// An unknown state id counts as resisted.
			if (state == null) return true;
			int correctRate = 0;

			// 対象のステートの耐性補正値を取得.
			if (dictStateTypeRegist.TryGetValue (state.unit_state_type_id, out correctRate)) {
				// Range(0,100) yields 0 to 99, so a rate of 100 always resists, a rate of 0 or a
				// missing entry never does, and 30 resists about three times in ten.
				if (UnityEngine.Random.Range (0, 100) < correctRate) {
					return true;
				}
			}
			return false;
		}
        #endregion


        #region シリアライズ
        public void Serialize (Stream stream)
		{
			var formatter = new BinaryFormatter ();
			// BinaryFormatter does not run Unity's ISerializationCallbackReceiver hooks, so the
			// dictionaries are flattened into the lists by hand first.
			OnBeforeSerialize ();
			formatter.Serialize (stream, this);
		}

		public static CombatParameters Deserialize (Stream stream)
		{
			var formatter = new BinaryFormatter ();
			// The binder lets the formatter resolve only the types listed in
			// CombatParametersBinder.
			formatter.Binder = new CombatParametersBinder ();
			var parameters = (CombatParameters)formatter.Deserialize (stream);
			// Streams without the lists get empty dictionaries instead of a rebuild; in either
			// case the owner is not restored.
			if (parameters.stRgstKy != null && parameters.stRgstVl != null && parameters.dmgSclKy != null && parameters.dmgSclVal != null) {
				parameters.OnAfterDeserialize ();
			} else {
				parameters.dictStateTypeRegist = new Dictionary<int, int> ();
				parameters.dictDamageScaleGoodRelations = new Dictionary<int, float> ();
			}
			return parameters;
		}
		#endregion
	}

	/// <summary>
	/// Resolves a type by matching typeName against the FullName of each type in a fixed list,
	/// ignoring assemblyName. Any other name throws SerializationException and stops
	/// deserialization.
	/// </summary>
	sealed class CombatParametersBinder : SerializationBinder
	{
		static readonly Type[] allowedTypes = new Type[] {
			typeof (CombatParameters),
			typeof (EnemyCombatParameters),
			typeof (CombatParameters.TemporaryParameter),
			typeof (List<int>),
			typeof (List<float>),
			typeof (int[]),
			typeof (bool[]),
			typeof (float[])
		};

		public override Type BindToType (string assemblyName, string typeName)
		{
			foreach (var t in allowedTypes) {
				if (t.FullName == typeName) return t;
			}
			throw new SerializationException ("Unexpected type: " + typeName);
		}
	}
}
