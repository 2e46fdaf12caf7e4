/*
 * Holds one battler's mutable battle data: grid cell and facing, HP and MP, status bit flags,
 * combat parameters, two state containers and the gambit containers. It can also write all of this
 * to JSON and read it back. Every limit (max HP, max MP, starting MP, level, movement) is read
 * live from the owner's battleUnit, so the owner must be set before Reset or the hp/mp setters
 * run. OnActionStart and OnUnitChange feed MP in, and CheckMPBonus stages a role bonus that
 * OnUnitChange pays out. Deserialize overwrites the fields, then ReBuild reattaches the runtime
 * objects that JSON does not carry.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Game.Script;
using Game.Battle.Utility;
using Game.Battle.Controller;
using Game.Battle.Script;
using Game.Battle.Controller.Gambit;

namespace Game.Battle.Battler
{
	[System.Serializable]
	public class BattlerProperty
	{
		public IntVector2 cellPos = IntVector2.zero;
		public Direction curDir = Direction.Up;

        /// <summary>
        /// One bit set shared by the BattlerStatus flags and the raw extend flags; both groups of
        /// methods act on this same int.
        /// </summary>
        [UnityEngine.SerializeField]
        protected int _status;

		/// <summary>
		/// Instant states are built with overlap allowed, so one state id may appear more than once
		/// and no show effect is queued for them.
		/// </summary>
		[UnityEngine.SerializeField]
        private BattlerStateContainer _insSts;
		/// <summary>
		/// Continuous states allow no overlap, so re-adding an id replaces the existing entry;
		/// states whose lifetime runs out queue their removal here.
		/// </summary>
		[UnityEngine.SerializeField]
        private BattlerStateContainer _cntSts;

        /// <summary>
        /// Backing values; always write through hp and mp so they stay clamped.
        /// </summary>
        [UnityEngine.SerializeField]
        protected int _hp;
        [UnityEngine.SerializeField]
        protected int _mp;
        /// <summary>
        /// Pending MP bonus, staged by CheckMPBonus and paid out then zeroed by OnUnitChange; a
        /// second CheckMPBonus before payout overwrites it rather than adding to it.
        /// </summary>
        public int mpBonus;
        /// <summary>
        /// Built in the constructor from the owner and its auto-skill count; the owner setter keeps
        /// its owner in step.
        /// </summary>
        [UnityEngine.SerializeField]
        protected CombatParameters _params;

        [UnityEngine.SerializeField]
        protected bool _cpd;

        public int gmbtIdx = 1;
        public GambitContainer[] gambitContainers = new GambitContainer[0];

        [System.NonSerialized]
        private IBattler _battler;

        // 変数管理
        public LuaVariables var = new LuaVariables();

        /// <summary>
        /// _battler must be set before Reset, because maxHP and mp_initial are read through owner.
        /// For example, with hp 1200, mp_initial 30 and mp_max 100, the battler starts at hp 1200
        /// and mp 30.
        /// </summary>
        public BattlerProperty(BattleInstance bi, IBattler battler)
        {
            _battler = battler;
            attackedCount = 0;

            Reset();

            _insSts = new BattlerStateContainer(battler, true);
            _cntSts = new BattlerStateContainer(battler, false);
            _params = new CombatParameters(owner, owner.autoSkills.Length);

            gmbtIdx = 1;
            var list = new List<GambitContainer>((IEnumerable<GambitContainer>)gambitContainers);
            list.Add(new GambitContainer());
            list.Add(new GambitContainer());
            gambitContainers = list.ToArray();

            // The two appended containers are indices 0 and 1; gmbtIdx 1 makes the second one
            // active, and only container 0 gets the "do_nothing" entry here.
            gambitContainers[0].Add(bi, owner, "do_nothing", 0, 0);
        }

        /// <summary>
        /// The setter also repoints _params, so both stay on the same battler; ReBuild relies on
        /// this after a JSON restore.
        /// </summary>
        public IBattler owner
        {
            get { return _battler; }
            set
            {
                _battler = value;
                _params.owner = value;
            }
        }

        public GambitContainer gambitContainer
        {
            get {
                return gambitContainers[gmbtIdx];
            }
        }

        /// <summary>
        /// Bits 0-1 are named flags and bits 16-23 are generic flags, all stored in _status.
        /// </summary>
        public enum BattlerStatus
        {
            Battler_SleepGambit = 1 << 0,
            Battler_SkipSkillCameraAnim = 1 << 1,

            Battler_Flag1 = 1 << 16,
            Battler_Flag2 = 1 << 17,
            Battler_Flag3 = 1 << 18,
            Battler_Flag4 = 1 << 19,
            Battler_Flag5 = 1 << 20,
            Battler_Flag6 = 1 << 21,
            Battler_Flag7 = 1 << 22,
            Battler_Flag8 = 1 << 23,

            // The INHIBIT members index combatParameters.flags; they are not status bits.
            INHIBIT_STATE_POSITIVE = (int)CombatParameters.OptionFlag.InhibitStatePositive,
            INHIBIT_STATE_POSITIVE_TO_ME = (int)CombatParameters.OptionFlag.InhibitStatePositiveToMe,
            INHIBIT_STATE_NEGATIVE = (int)CombatParameters.OptionFlag.InhibitStateNegative,
            INHIBIT_STATE_NEGATIVE_TO_ME = (int)CombatParameters.OptionFlag.InhibitStateNegativeToMe,
        }

        public bool isStatusOn(BattlerStatus st)
        {
            return (_status & (int)st) > 0;
        }
        public void SetStatus(BattlerStatus st, bool isOn)
        {
            if(isOn)
            {
                _status |= (int) st;
            }
            else
            {
                _status &= ~(int) st;
            }
        }
        public bool HasExtendFlag(int flag)
        {
            return (_status & flag) > 0;
        }
        public void AddExtendFlag(int flag)
        {
            _status |= flag;
        }
        public void RemoveExtendFlag(int flag)
        {
            _status &= ~flag;
        }

        public enum Direction
        {
            Up = 0,
            Right,
            Down,
            Left,
            Max,
            NA,
        }

        public BattlerStateContainer instantStateContainer
        {
            get { return _insSts; }
        }
        public BattlerStateContainer continuousStateContainer
        {
            get { return _cntSts; }
        }

        // HP/MP
        public void Reset()
        {
            hp = maxHP;
            mp = owner.battleUnit.mp_initial;
        }
        public bool isCopied
        {
            get { return _cpd; }
            set { _cpd = value; }
        }
        public int level
        {
            get { return _battler.battleUnit.level; }
        }
        public int hp
        {
            get { return _hp; }
            // Clamped to 0..maxHP on each write; for example, 1500 with maxHP 1200 stores 1200,
            // and -30 stores 0. A later drop in maxHP does not re-clamp a stored value.
            set { _hp = Mathf.Clamp(value, 0, maxHP); }
        }
        public int maxHP
        {
            get { return owner.battleUnit.hp; }
        }
        public int mp
        {
            get { return _mp; }
            set { _mp = Mathf.Clamp(value, 0, maxMP); }
        }
        public int maxMP
        {
            get { return owner.battleUnit.mp_max; }
        }
		public enum MPBonusTiming
		{
			Attack,
			Damage,
			Heal,
			BuffFriend,
			DebuffEnemy,
		}
		/// <summary>
		/// Role ids 1-2 react to Attack, 3-4 to Damage, 5-6 to Heal, 7-8 to BuffFriend and 9-10 to
		/// DebuffEnemy. Any other role, or a timing that does not match the role, leaves mpBonus
		/// unchanged. For example, role 4 with Damage sets mpBonus to BattleRuler.mpBonusTank.
		/// </summary>
		public void CheckMPBonus(MPBonusTiming timing)
		{
			switch(owner.battleUnit.unit.role_id)
			{
			case 1:
			case 2:
				if(timing == MPBonusTiming.Attack) mpBonus = BattleRuler.mpBonusAttacker;
				break;
			case 3:
			case 4:
				if(timing == MPBonusTiming.Damage) mpBonus = BattleRuler.mpBonusTank;
				break;
			case 5:
			case 6:
				if(timing == MPBonusTiming.Heal) mpBonus = BattleRuler.mpBonusHealer;
				break;
			case 7:
			case 8:
				if(timing == MPBonusTiming.BuffFriend) mpBonus = BattleRuler.mpBonusBuffer;
				break;
			case 9:
			case 10:
				if(timing == MPBonusTiming.DebuffEnemy) mpBonus = BattleRuler.mpBonusDebuffer;
				break;
			}
		}

        // ユニット生死
        public virtual bool isDead
        {
            get {
                // While the global undead switch is on, no battler counts as dead, even at hp 0 or
                // after ForceDeath.
                if(BattleRuler.isBattlerUndead)
                {
                    return false;
                }
                else
                {
                    return hp <= 0;
                }
            }
        }

        public virtual void ForceDeath()
        {
            hp = 0;
        }

        // パラメータ類
        public int movement
        {
            get { return owner.battleUnit.movementValue; }
        }

        public bool canLeap
        {
            get { return true; }
        }

        /// <summary>
        /// Auto-property, so JsonUtility does not write it; only the constructor sets it to 0.
        /// </summary>
        public int attackedCount { get; set; }

        public CombatParameters combatParameters
        {
            get { return _params; }
        }

        /// <summary>
        /// Dead battlers gain nothing; otherwise MP rises by the per-turn constant, capped at maxMP
        /// by the mp setter.
        /// </summary>
        public void OnActionStart()
        {
            if(isDead)
            {
                return;
            }
            mp += Constants.unitMagicPointIncreasePerTurn;
        }
        /// <summary>
        /// Pays the staged bonus once: it adds the bonus to MP, shows the amount at the actor and
        /// zeroes it. A dead battler keeps its staged bonus.
        /// </summary>
        public void OnUnitChange()
        {
            if(isDead)
            {
                return;
            }
            if(mpBonus > 0)
            {
                mp += mpBonus;
                owner.owner.player.battleMenu.ShowMPHeal(owner.owner.camera.cameraResource.camera, mpBonus, owner.controller.actor.gameObject.transform, owner.effectOffset);
                mpBonus = 0;
            }
        }

        // Serialize/Deserialize
        public string Serialize()
        {
            // JsonUtility writes only public and [SerializeField] fields, so _battler and the
            // non-serialized runtime objects inside the containers must be restored by ReBuild.
            return JsonUtility.ToJson(this);
        }

        /// <summary>
        /// Coroutine that the caller must run to completion. It overwrites the existing property
        /// object, rebuilds runtime links, places the actor at its cell and facing, and hides the
        /// actor if it is dead.
        /// </summary>
        public static IEnumerator Deserialize(string json, BattleLuaCore lua, IBattler battler)
        {
            JsonUtility.FromJsonOverwrite(json, battler.property);
            yield return battler.property.ReBuild(lua, battler);
            battler.controller.UpdateCellPos(battler.controller.cellPos, battler.owner.scheduler.currentBattler);
            battler.controller.SetActorPosition(battler.owner.mapInstance.CalculateMapIndexToPosition(battler.controller.cellPos));
            battler.controller.SetActorDirection(battler.controller.currentDir);
            if(battler.property.isDead)
            {
                battler.controller.SetVisible(false);
            }
            yield break;
        }
        /// <summary>
        /// owner is set first so that _params and the later steps see the battler; both state
        /// containers finish reloading before the gambit containers rebuild.
        /// </summary>
        public IEnumerator ReBuild(BattleLuaCore lua, IBattler battler)
        {
            owner = battler;
            yield return _insSts.ReBuild(lua, battler);
            yield return _cntSts.ReBuild(lua, battler);
            foreach(var c in gambitContainers)
            {
                c.ReBuild(battler.owner, battler);
            }
            yield break;
        }
    }
}
