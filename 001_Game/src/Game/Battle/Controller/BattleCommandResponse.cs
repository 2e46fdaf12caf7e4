/*
 * Collects the battle commands that a skill's scripts produce and later plays them back,
 * collecting one display description per effect. Executable.CreateActiveSkillCommands runs each
 * script through the battle's Lua instance. The scripts push commands into the battle's shared
 * command container, and the method then moves those commands into the executable's own container
 * and empties the shared one. Reflection later executes the stored commands as a coroutine and
 * fills descs. The response groups several executables with the caster and the index of the skill
 * used.
 */
using Master.Entity;
using Engine.Common;
using Engine.HTTP;
using System.Collections;
using System.Collections.Generic;
using Game.Battle.Battler;
using Game.Battle.Skill;
using Game.Battle.Script;
using Game.Battle.Utility;
using Game.Model;

namespace Game.Battle.Controller
{
    public class BattleCommandResponse : ResponseObject
    {
        public class Executable
        {
            public BattleCommandContainer commands = new BattleCommandContainer();
            public List<ResponseDescription> descs = new List<ResponseDescription>();

            /// <summary>
            /// The caster's selected skill index is set before any script runs, so commands built
            /// now can read it later (RavishCommand copies it into its description). luaHandles,
            /// scripts and conditions are read with the same index i, so the three arrays must line
            /// up.
            /// </summary>
            public void CreateActiveSkillCommands( BattleInstance bi, IBattler casterBattler, int casterSkillIndex, IBattler target, int targetCount, int regist )
            {
                casterBattler.selectedActiveSkillIndex = casterSkillIndex;
                BattleActiveSkill skill = casterBattler.activeSkills[casterSkillIndex];

                for (int i = 0; i < skill.luaHandles.Length; i++) {
                    var handle = skill.luaHandles[i];
                    if (handle.isNull) {
                        continue;
                    }
                    var script = skill.scripts[i];
                    // The condition is checked even for the ravish script. That script always runs
                    // and receives canExec as an extra argument, while every other script runs
                    // only when canExec is true.
                    bool canExec = skill.conditions[i].CheckCondition( casterBattler, target, script.arg_1, script.arg_2, script.arg_3, script.arg_4 );

                    // 条件を無視してラヴィッシュの登録だけやるという特殊な実装にしないとラヴィッシュスクリプトを汎用化できない

                    if (script.script == "ravish") {
                        bi.lua.Call( handle, "do_command", casterBattler.luaInterface, target.luaInterface, script.arg_1, script.arg_2, script.arg_3, script.arg_4, regist, targetCount, canExec );
                    }
                    else if (canExec) {
                        bi.lua.Call( handle, "do_command", casterBattler.luaInterface, target.luaInterface, script.arg_1, script.arg_2, script.arg_3, script.arg_4, regist, targetCount );
                    }
                }

                // The move has to happen after all scripts have run and before the clear below.
                // Clearing first would drop the commands just produced.
                AddCommands( bi.commandContainer );

                // 発生したコマンドは一通りコンテナにAddする必要があるのでここでコンテナをクリア
                bi.commandContainer.ClearCommands();
            }

            public void AddCommands( BattleCommandContainer commandContainer )
            {
                commands.Append( commandContainer );
            }

            /// <summary>
            /// descs is never reset here, so each run appends to the descriptions already
            /// collected.
            /// </summary>
            public IEnumerator Reflection( BattleInstance bi )
            {
                yield return commands.Execute( bi, descs );
            }

            public override string ToString()
            {
                return commands.ToString();
            }
        }

        public bool showMultiHitDelay = false;
        
        public int usedSkillIndex;
        public BattlerPointer caster;
        public Executable[] commandExecutables;

        public class ResponseDescription
        {
            public int recieveSkillIndex;
            public bool showNumber = true; // 0ダメの足選に0と表示するかの
            public bool isHeal;
            public bool isMP;
            public int drainValue;
            public int resultValue;
            public bool counter;
            public bool avoid;
            public bool miss;
            public bool critical;
            public bool block;
            public bool isWeak; // クリティカル相当の表現に使われる
            public bool valueForMP;
            public string customSkillAnimationName; // スキルのスクリプトで都度動的にスキルアニメーションを指定したい場合使用する
            public BattlerPointer caster;
            public BattlerPointer target;
            /// <summary>
            /// Starts as a null pointer, so a description with no drain still has a receiver value
            /// to test.
            /// </summary>
            public BattlerPointer drainReciever = BattlerPointer.GetNull();
            public bool isPhysical = true;
        }
    }
}
