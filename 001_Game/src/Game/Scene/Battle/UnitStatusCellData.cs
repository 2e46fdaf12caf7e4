/*
 * Holds the data for one battle unit's status display; HPBar reads hp, hpMax, roleIconName, isDead
 * and continuousStateList from it. InstantState records a skill script applied through a battler
 * and looks the script up in master data by id when it is constructed. RecievedAutoSkill pairs a
 * battler with an auto skill.
 */
using Game.Battle.Battler;
using Master.Entity;
using UnityEngine;

namespace Game.Scene.Battle
{
    /// <summary>
    /// バトル中の自操作キャラ情報
    /// </summary>
    public class UnitStatusCellData
    {
        public int liveBattleUnitMax; // 生存ユニット数の最大値
        public int liveBattleUnitIndexOnSchedule; // 現在、生存している順番　生きているユニット達の中から並んでいる順にアサインした数字
        public int lv;
        public string name;
        public int rarity;

        public int hp;
        public int hpMax;

        public int mp;
        public int mpMax;
        public string charaImageName;
        public string roleIconName;
        /// <summary>
        /// Fixed lengths of 3 and 4; the elements stay null until they are filled.
        /// </summary>
        public UnitActiveSkill[] activeSkills = new UnitActiveSkill[3];
        public UnitAutoSkill[] autoSkills = new UnitAutoSkill[4];
        /// <summary>
        /// Has no initializer, but HPBar and ContinuousStateIconView read its Length, so it must be
        /// assigned before either of them uses this data.
        /// </summary>
        public BattlerStateContainer.State[] continuousStateList;
        public float mpCostRatio;
        public bool isSelected;
        public int reservedActiveSkillIndex;
        public bool isPlayer;
        public bool isDead;
        public IBattler battler;
        public Texture smallIcon;
        // アクティブに対して行われるバフデバフ
        public class InstantState
        {
            public IBattler battler;
            public int skillIndex;
            public int scriptId;

            public UnitSkillScript script;

            public InstantState(IBattler b, int sk, int scId)
            {
                battler = b;
                skillIndex = sk;
                scriptId = scId;
                // The script is looked up once, at construction, so a later change to scriptId
                // does not change script.
                script = Master.UnitSkillScripts.GetById(scriptId);
            }
        }

        // 自動スキル
        public class RecievedAutoSkill
        {
            public IBattler battler;
            public UnitAutoSkill autoSkill;

            public RecievedAutoSkill(IBattler b, UnitAutoSkill skill)
            {
                battler = b;
                autoSkill = skill;
            }
        }
        public RecievedAutoSkill[] recievedAutoSkill1;
        public RecievedAutoSkill[] recievedAutoSkill2;
        public RecievedAutoSkill[] recievedAutoSkill3;
        public RecievedAutoSkill[] recievedAutoSkill4;
    }
}
