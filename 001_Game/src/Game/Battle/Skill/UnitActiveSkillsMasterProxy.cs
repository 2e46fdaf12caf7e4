/*
 * Fetches master-data rows for active and auto skills from the static master tables.
 * UnitActiveSkillsMasterProxy exposes static methods. UnitAutoSkillsMasterProxy is a singleton
 * with a private constructor and is reached through Singleton<...>.instance, as BattleAutoSkill
 * does.
 */
using Engine.Common;
using Master;
using Master.Entity;

namespace Game.Battle.Skill
{
    /// <summary>
    /// スキルデータのマスタ要素取得
    /// </summary>
    public class UnitActiveSkillsMasterProxy
    {
        public static UnitActiveSkill GetActiveSkill(int skillId)
        {
            return UnitActiveSkills.GetById(skillId);
        }

        public static UnitSkillArea GetArea(UnitActiveSkill master)
        {
            return UnitSkillAreas.GetById(master.area);
        }

        /// <summary>
        /// Always returns four entries in slot order from script_1 to script_4, whatever each
        /// lookup gives back.
        /// </summary>
        public static UnitSkillScript[] GetScripts(UnitActiveSkill master)
        {
            UnitSkillScript[] scripts = new UnitSkillScript[] {
                UnitSkillScripts.GetById(master.script_1),
                UnitSkillScripts.GetById(master.script_2),
                UnitSkillScripts.GetById(master.script_3),
                UnitSkillScripts.GetById(master.script_4),
            };
            return scripts;
        }

        public static UnitSkillTarget GetTarget(UnitActiveSkill master)
        {
            return UnitSkillTargets.GetById(master.target);
        }

        public static UnitSkillAnimation GetAnimation(UnitActiveSkill master)
        {
            return UnitSkillAnimations.GetById(master.anim_type);
        }

        /// <summary>
        /// Conditions are looked up by method id, not by row id. Slot i matches slot i of
        /// GetScripts and GetConditionArgs.
        /// </summary>
        public static UnitSkillCondition[] GetConditions(UnitActiveSkill master)
        {
            return new UnitSkillCondition[] {
                UnitSkillConditions.GetByMethodId(master.cond_script_1),
                UnitSkillConditions.GetByMethodId(master.cond_script_2),
                UnitSkillConditions.GetByMethodId(master.cond_script_3),
                UnitSkillConditions.GetByMethodId(master.cond_script_4),
            };
        }

        /// <summary>
        /// Raw arguments in the same four-slot order. BattleSkillCondition receives one of them as
        /// its own _arg.
        /// </summary>
        public static int[] GetConditionArgs(UnitActiveSkill master)
        {
            return new int[] { master.cond_arg_1, master.cond_arg_2, master.cond_arg_3, master.cond_arg_4 };
        }
    }

    /// <summary>
    /// オートスキルデータのマスタ要素取得
    /// </summary>
    public class UnitAutoSkillsMasterProxy : Singleton<UnitAutoSkillsMasterProxy>
    {
        /// <summary>
        /// Private so that the only instance is the one Singleton creates.
        /// </summary>
        private UnitAutoSkillsMasterProxy()
        {
        }

        public UnitAutoSkill GetAutoSkill(int skillId)
        {
            return UnitAutoSkills.GetById(skillId);
        }

        public UnitSkillArea GetArea(UnitAutoSkill master)
        {
            return UnitSkillAreas.GetById(master.area);
        }

        /// <summary>
        /// Four entries in slot order. BattleAutoSkill gives each one a Lua handle at the same
        /// index and skips the null ones.
        /// </summary>
        public UnitSkillScript[] GetScripts(UnitAutoSkill master)
        {
            UnitSkillScript[] scripts = new UnitSkillScript[] {
                UnitSkillScripts.GetById(master.script_1),
                UnitSkillScripts.GetById(master.script_2),
                UnitSkillScripts.GetById(master.script_3),
                UnitSkillScripts.GetById(master.script_4),
            };
            return scripts;
        }

        /// <summary>
        /// Four entries, with slot i paired with script slot i. BattleAutoSkill's condition log is
        /// indexed the same way.
        /// </summary>
        public UnitSkillCondition[] GetConditions(UnitAutoSkill master)
        {
            return new UnitSkillCondition[] {
                UnitSkillConditions.GetByMethodId(master.cond_script_1),
                UnitSkillConditions.GetByMethodId(master.cond_script_2),
                UnitSkillConditions.GetByMethodId(master.cond_script_3),
                UnitSkillConditions.GetByMethodId(master.cond_script_4),
            };
        }

        public int[] GetConditionArgs(UnitAutoSkill master)
        {
            return new int[] { master.cond_arg_1, master.cond_arg_2, master.cond_arg_3, master.cond_arg_4 };
        }

        public UnitAutoSkillTiming GetTiming(UnitAutoSkill master)
        {
            // Timing is resolved by method id, and BattleAutoSkill compares that row's method_id
            // with the MethodId passed to DoSkill and DoSkillToTarget.
            return UnitAutoSkillTimings.GetByMethodId(master.timing);
        }

        public UnitSkillTarget GetTarget(UnitAutoSkill master)
        {
            return UnitSkillTargets.GetById(master.target);
        }
    }
}
