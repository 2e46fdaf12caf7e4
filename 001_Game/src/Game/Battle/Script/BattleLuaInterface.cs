/*
 * Exposes battle queries and commands to Lua scripts as plain methods over one BattleInstance.
 * Battler queries walk teams, parties and battlers and write each match's BattlerLuaInterface into
 * a LuaTable the caller supplies, starting at key 1. Action, ActionToTarget and MoveToTarget check
 * the scheduler's current battler, resolve a destination cell and send the result as a request
 * through the IBattleRpcFunction, falling back to Stay when they can't go on. Timed work such as
 * waits, cinemas, added enemies and tutorial prompts is built as a coroutine and registered on the
 * instance's current fiber when there is one, otherwise queued as a task on the player's event
 * task. Several methods write static BattleRuler or BattleCamera fields, so their effect lasts
 * beyond this object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Engine;
using Engine.Common;
using Engine.Platforms.Unity;
using Engine.Utility;
using DG.Tweening;
using Game.Model;
using Game.Model.Proxy;
using Game.MasterLegacy;
using Game.Scene;
using Game.Scene.Battle;
using Game.Scene.Tutorial;
using Game.Utility;
using Game.Studio;
using Game.Battle.Battler;
using Game.Battle.Controller;
using Game.Battle.Map;
using Game.Battle.Skill;
using Game.Battle.Utility;
using Game.Battle;
using Game.Battle.Script;
using NLua;
using Engine.Sound;
using DialogStack = Engine.Platforms.Unity.NGUI.Dialog.DialogStack;
using DialogResult = Engine.Platforms.Unity.NGUI.Dialog.DialogResult;

namespace Game.Battle.Script
{
    public class BattleLuaInterface
    {
        /// <summary>
        /// Battle state that every query and command reads or changes.
        /// </summary>
        BattleInstance _instance;
        /// <summary>
        /// Every turn action ends in a request sent through this, never in a direct change to the
        /// battler.
        /// </summary>
        IBattleRpcFunction _rpc;

        public BattleLuaInterface(BattleInstance instance, IBattleRpcFunction rpc)
        {
            _instance = instance;
            _rpc = rpc;
        }


        /// <summary>
        /// The new rotation also becomes the static default, so it carries over to later camera
        /// resets; the root rotation is applied with zero duration, so it takes effect at once.
        /// </summary>
        public void SetCameraRotation(double x, double y, double z)
        {
            BattleCamera.defaultRotationX = (float)x;
            BattleCamera.defaultRotationY = (float)y;
            BattleCamera.defaultRotationZ = (float)z;
            _instance.camera.currentRotation = new Vector3((float)x, (float)y, (float)z);
            _instance.camera.manipurator.RootRotate(_instance.camera.currentRotation, 0.0f, DG.Tweening.Ease.Linear);
        }


        /// <summary>
        /// The distance is stored negated, e.g. dist 10 becomes a default of -10; the zoom then
        /// tweens to it over 0.5 seconds with InOutSine.
        /// </summary>
        public void SetCameraDistance(double dist)
        {
            BattleCamera.defaultDistance = (float)-dist;
            _instance.camera.currentDistance = BattleCamera.defaultDistance;
            _instance.camera.manipurator.ZoomAbsolute(_instance.camera.currentDistance, 0.5f, DG.Tweening.Ease.InOutSine);
        }


        /// <summary>
        /// Pause mode stops the camera's automatic framing, so the cell and move calls below
        /// control it.
        /// </summary>
        public void SetCameraModeManual()
        {
            _instance.camera.mode = BattleCamera.CameraMode.Pause;
        }


        public void SetCameraModeAuto()
        {
            _instance.camera.mode = BattleCamera.CameraMode.Constraint;
        }


        /// <summary>
        /// Cell indexes are turned into a world position by the map, and the camera jumps there
        /// without a tween.
        /// </summary>
        public void SetCameraCellPosition(int x, int y)
        {
            _instance.camera.manipurator.CameraPos(_instance.mapInstance.CalculateMapIndexToPosition(new IntVector2(x, y)));
        }


        /// <summary>
        /// Same conversion as SetCameraCellPosition, but the camera dollies linearly over duration
        /// seconds.
        /// </summary>
        public void MoveCamera(int x, int y, float duration)
        {
            _instance.camera.manipurator.Dolly(_instance.mapInstance.CalculateMapIndexToPosition(new IntVector2(x, y)), duration, DG.Tweening.Ease.Linear);
        }


        public void ShakeCamera(float power, float duration)
        {
            // The shake amplitude scales a fixed base, e.g. power 2 gives (0.2, 0.4, 0.2); the
            // second vector is fixed at 150 on each axis.
            _instance.camera.manipurator.InstantShake(new Vector3(0.1f, 0.2f, 0.1f) * power, Vector3.one * 150, duration);
        }


        /// <summary>
        /// The fade colour is opaque RGB; how far the screen fades is set by the separate alpha
        /// argument, animated over duration.
        /// </summary>
        public void FadeColor(float r, float g, float b, float alpha, float duration)
        {
            Singleton<ImageEffectScreenColor>.instance.fadeColor = new Color(r, g, b);
            Singleton<ImageEffectScreenColor>.instance.StartAnimation(alpha,duration);
        }


        public int GetTeamCount()
        {
            return _instance.teams.Length;
        }


        /// <summary>
        /// Team, party and battler indexes here are zero-based list indexes, unlike the 1-based Lua
        /// tables filled below.
        /// </summary>
        public int GetPartyCount(int team)
        {
            return _instance.teams[team].parties.Count;
        }


        public int GetBattlerCount(int team, int party)
        {
            return _instance.teams[team].parties[party].battlers.Count;
        }


        /// <summary>
        /// Returns null when the battler index is at or past the party's count, e.g. 3 battlers and
        /// index 3 gives null.
        /// </summary>
        public BattlerLuaInterface GetBattler(int team, int party, int battler)
        {
            if(battler >= _instance.teams[team].parties[party].battlers.Count)
            {
                return null;
            }
            return _instance.teams[team].parties[party].battlers[battler].luaInterface;
        }


        /// <summary>
        /// Passes false in the slot that the team and battler-type queries fill from containDead.
        /// Matches are written at keys 1, 2, 3 in visiting order; keys past the match count are
        /// left as they were.
        /// </summary>
        public void GetBattlersByVariation(LuaTable table, int variation)
        {
            int index = 1;
            _instance.ForEachBattlers(
                (battler, t, p, b) =>
                {
                    if(battler.battleUnit.variation == variation)
                    {
                        table[index++] = battler.luaInterface;
                    }
                }
                , false);
        }


        /// <summary>
        /// typeIndex 2, 3 and 4 compare type2, type3 and type4; 1 and any other value, such as 7,
        /// fall through to type1.
        /// </summary>
        public void GetBattlersByType(LuaTable table, int typeIndex, int typeId)
        {
            int index = 1;
            _instance.ForEachBattlers(
                (battler, t, p, b) =>
                {
                    switch (typeIndex)
                    {
                        case 2:
                            {
                                if (battler.battleUnit.type2 == typeId)
                                {
                                    table[index++] = battler.luaInterface;
                                }
                                break;
                            }
                        case 3:
                            {
                                if (battler.battleUnit.type3 == typeId)
                                {
                                    table[index++] = battler.luaInterface;
                                }
                                break;
                            }
                        case 4:
                            {
                                if (battler.battleUnit.type4 == typeId)
                                {
                                    table[index++] = battler.luaInterface;
                                }
                                break;
                            }
                        case 1:
                        default:
                            {
                                if (battler.battleUnit.type1 == typeId)
                                {
                                    table[index++] = battler.luaInterface;
                                }
                                break;
                            }
                    }
                }
                , false);
        }


        /// <summary>
        /// Compares the unit's sex_id, not a field of battleUnit as the variation and type queries
        /// do.
        /// </summary>
        public void GetBattlersBySex(LuaTable table, int sexId)
        {
            int index = 1;
            _instance.ForEachBattlers(
                (battler, t, p, b) =>
                {
                    if(battler.unit.sex_id == sexId)
                    {
                        table[index++] = battler.luaInterface;
                    }
                }
                , false);
        }


        /// <summary>
        /// Unlike the previous queries, the caller decides through containDead whether battlers the
        /// instance treats as dead are included.
        /// </summary>
        public void GetBattlersByTeam(LuaTable table, int team, bool containDead)
        {
            int index = 1;
            _instance.ForEachBattlers(
                (battler, t, p, b) =>
                {
                    if(t == team)
                    {
                        table[index++] = battler.luaInterface;
                    }
                }
                , containDead);
        }


        public void GetBattlersByBattlerType(LuaTable table, int battlerType, bool containDead)
        {
            int index = 1;
            _instance.ForEachBattlers(
                (battler, t, p, b) =>
                {
                    // battlerType is compared with the battler's type enum cast to int.
                    if ((int)battler.type == battlerType)
                    {
                        table[index++] = battler.luaInterface;
                    }
                }
                , containDead);
        }


        /// <summary>
        /// Party membership is decided by the instance from the source's owning battler; the table
        /// gets those battlers in the order returned.
        /// </summary>
        public void GetPartyBattlers(LuaTable table, BattlerLuaInterface source)
        {
            var battlers = _instance.GetPartyBattlers(source.owner);
            int index = 1;
            foreach(var battler in battlers)
            {
                table[index++] = battler.luaInterface;
            }
        }


        /// <summary>
        /// Same as GetPartyBattlers but with the instance's enemy list for the source.
        /// </summary>
        public void GetEnemyBattlers(LuaTable table, BattlerLuaInterface source)
        {
            var battlers = _instance.GetEnemyBattlers(source.owner);
            int index = 1;
            foreach(var battler in battlers)
            {
                table[index++] = battler.luaInterface;
            }
        }


        /// <summary>
        /// Any Lua value is accepted and shown through ToString, in white with a black outline
        /// colour, for BattleRuler.stateTextWait.
        /// </summary>
        public void ShowStateText(BattlerLuaInterface battler, object text)
        {
            _instance.player.battleMenu.ShowText(_instance.camera.cameraResource.camera, battler.owner.controller.actor.transform, Vector3.zero, Vector3.zero, text.ToString(), Color.white, Color.black, BattleRuler.stateTextWait, 0.0f);
        }


        /// <summary>
        /// The four number popups share one pattern: the battle camera, the battler's actor
        /// transform and its effectOffset.
        /// </summary>
        public void ShowHPDamage(BattlerLuaInterface battler, int damage)
        {
            _instance.player.battleMenu.ShowHPDamage(_instance.camera.cameraResource.camera, damage, battler.owner.controller.actor.transform, battler.owner.effectOffset);
        }


        public void ShowHPHeal(BattlerLuaInterface battler, int heal)
        {
            _instance.player.battleMenu.ShowHPHeal(_instance.camera.cameraResource.camera, heal, battler.owner.controller.actor.transform, battler.owner.effectOffset);
        }


        public void ShowMPDamage(BattlerLuaInterface battler, int damage)
        {
            _instance.player.battleMenu.ShowMPDamage(_instance.camera.cameraResource.camera, damage, battler.owner.controller.actor.transform, battler.owner.effectOffset);
        }


        public void ShowMPHeal(BattlerLuaInterface battler, int heal)
        {
            _instance.player.battleMenu.ShowMPHeal(_instance.camera.cameraResource.camera, heal, battler.owner.controller.actor.transform, battler.owner.effectOffset);
        }


        /// <summary>
        /// findType is cast to BattleAiFindType, and a battler flag of 0 is passed; a failed search
        /// gives null instead of throwing.
        /// </summary>
        public BattlerLuaInterface FindBattler(BattlerLuaInterface source, int findType, bool findEnemy)
        {
            var result = _instance.aiUtility.FindBattler(source.owner, (BattleAiFindType)findType, findEnemy, 0);
            if (result == null)
                return null;

            return result.luaInterface;
        }


        /// <summary>
        /// Same search as FindBattler with a caller-chosen battler flag.
        /// </summary>
        public BattlerLuaInterface FindBattlerWithFlag(BattlerLuaInterface source, int findType, bool findEnemy, int battlerFlag)
        {
            var result = _instance.aiUtility.FindBattler(source.owner, (BattleAiFindType)findType, findEnemy, battlerFlag);
            if (result == null)
                return null;

            return result.luaInterface;
        }


        /// <summary>
        /// Adds a copy of the source battler on team 1, party 0 at the revivable point nearest to
        /// (x, y). Before the search, each living battler's controller is updated at its current
        /// cell. The setup callback gives the copy the source's gambit containers, revives it at
        /// that point, turns it the source's way and marks it as copied. rx and ry are captured by
        /// the callback, so the search must run first.
        /// </summary>
        public void AddEnemy(BattlerLuaInterface source, int x, int y)
        {
            _instance.ForEachBattlers(
                (battler, t, p, b) => battler.controller.UpdateCellPos(battler.controller.cellPos, null)
                , false);
            int rx, ry;
            _instance.mapInstance.FindNearestRevivablePoint(source.owner.moveType, x, y, out rx, out ry);
            var corou = _instance.AddBattler(1, 0, source.owner.placementIndex, source.owner.battleUnit, (battler) =>
            {
                battler.property.gambitContainers = source.owner.property.gambitContainers;
                battler.Revive(rx, ry);
                battler.controller.SetActorDirection(source.owner.controller.currentDir);
                battler.property.isCopied = true;
            });

            // Scheduling rule shared with PlayCinema, Wait and the tutorial helpers: join the
            // fiber the instance is currently running if there is one, otherwise queue a new
            // pooled coroutine task on the player's event task.
            if (_instance.currentFiber != null)
                _instance.currentFiber.RegistCoroutine(corou);
            else
                _instance.player.eventTask.AddTask(TaskPool.instance.CreateCoroutine(corou));

        }


        /// <summary>
        /// Reads the isInActiveSkillRange flag from the movement range map, so the answer depends
        /// on the last time that map was filled.
        /// </summary>
        public bool IsTargetInActiveSkillRange(BattlerLuaInterface target)
        {
            if (target == null)
                return false;

            var targetCell = _instance.movementRange.map.GetCellSafe(target.owner.controller.cellPos.x, target.owner.controller.cellPos.y);
            if (targetCell.isInActiveSkillRange)
                return true;
            return false;
        }


        /// <summary>
        /// skillIndex indexes the source's activeSkills directly; each target pointer the range
        /// search returns is turned back into a battler through PointerToBattler.
        /// </summary>
        public void GetTargetsInActiveSkillRange(LuaTable table, BattlerLuaInterface source, int skillIndex)
        {
            var targets = _instance.GetTargetsInRangeSource(source.owner, source.owner.activeSkills[skillIndex].range, source.owner.activeSkills[skillIndex].targetType);
            int index = 1;
            foreach(var target in targets)
            {
                table[index++] = _instance.PointerToBattler(target).luaInterface;
            }
        }


        /// <summary>
        /// Only the first auto skill in the slot is used; its target id is cast to the master
        /// target enum to match the active-skill search.
        /// </summary>
        public void GetTargetsInAutoSkillRange(LuaTable table, BattlerLuaInterface source, int slot)
        {
            if (source.owner.autoSkills[slot][0] == null)
                return;

            var targets = _instance.GetTargetsInRangeSource(source.owner, source.owner.autoSkills[slot][0].range, (global::Master.UnitSkillTargets.Target)source.owner.autoSkills[slot][0].target.id);
            int index = 1;
            foreach(var target in targets)
            {
                table[index++] = _instance.PointerToBattler(target).luaInterface;
            }
        }


        /// <summary>
        /// Collects the cells inside the auto skill's range that the active skill at
        /// activeSkillIndex can shoot from. The table gets the points themselves, not battler
        /// interfaces. Nothing is written when the slot or its first skill is null.
        /// </summary>
        public void GetShootablePointsInAutoSkillRange(LuaTable table, BattlerLuaInterface source, int activeSkillIndex, int autoSkillIndex)
        {
            if (source.owner.autoSkills[autoSkillIndex] == null || source.owner.autoSkills[autoSkillIndex][0] == null)
                return;

            var targets = _instance.GetPointInRangeSource(source.owner, source.owner.autoSkills[autoSkillIndex][0].range, (cell) =>
            {
                if (cell.IsActiveSkillShootableArea(activeSkillIndex))
                    return true;
                return false;
            });
            int index = 1;
            foreach(var target in targets)
            {
                table[index++] = target;
            }
        }


        public void GetTargetsInSearchRange(LuaTable table, BattlerLuaInterface source)
        {
            // The true argument is passed through to the instance's search-range query as given.
            var targets = _instance.GetTargetsInSearchRange(source.owner, true);
            int index = 1;
            foreach(var target in targets)
            {
                table[index++] = _instance.PointerToBattler(target).luaInterface;
            }
        }


        /// <summary>
        /// Acts for the scheduler's current battler. A skill that ReserveActiveSkill accepts is not
        /// fired now: its warning area is filled and the battler stays. Otherwise, when the MP cost
        /// scaled by magicPointUseRatio exceeds current MP, skill 0 is sent instead, e.g. cost 30
        /// against 20 MP falls back to skill 0.
        /// </summary>
        public void Action(int skillIndex)
        {
            var battler = _instance.scheduler.currentBattler;

            if (battler.ReserveActiveSkill(skillIndex))
            {
                _instance.FillActiveSkillWarningArea(battler, _instance.BattlerToPointer(battler).battlerIndex, skillIndex, true);
                Stay();
                return;
            }

            if(battler.activeSkills[skillIndex].GetMPCost(battler.property.combatParameters.magicPointUseRatio) > battler.property.mp)
            {
                skillIndex = 0;
                Debug.Log("has not enough mp for skill " + skillIndex);
            }

            _rpc.RpcSendRequest(BattlePlayer.RpcMethod.Skill, battler, skillIndex);
        }


        /// <summary>
        /// A null target or a child battler (hasParent) makes the current battler stay. Reservation
        /// and the MP fallback work as in Action.
        /// </summary>
        public void ActionToTarget(BattlerLuaInterface target, int skillIndex)
        {
            if (target == null)
            {
                Stay();
                return;
            }
            var battler = _instance.scheduler.currentBattler;
            if (battler.hasParent)
            {
                Debug.LogWarning("child could not call ActionToTarget");
                Stay();
                return;
            }

            if(battler.ReserveActiveSkill(skillIndex))
            {
                _instance.FillActiveSkillWarningArea(battler, _instance.BattlerToPointer(battler).battlerIndex, skillIndex, true);
                Stay();
                return;
            }

            if (battler.activeSkills[skillIndex].GetMPCost(battler.property.combatParameters.magicPointUseRatio) > battler.property.mp)
            {
                skillIndex = 0;
                Debug.Log("has not enough mp for skill " + skillIndex);
            }

            int x, y;
            // First looks for a cell near the target from which skillIndex can be used; when x or
            // y comes back negative, searches again with -1 for any reachable cell near the
            // target.
            _instance.mapInstance.FindNearestMovablePoint(battler, target.owner, target.owner.controller.cellPos, _instance.movementRange, skillIndex, out x, out y);
            if (x < 0 || y < 0)
            {
                _instance.mapInstance.FindNearestMovablePoint(battler, target.owner, target.owner.controller.cellPos, _instance.movementRange, -1, out x, out y);
            }
            else
            {
                Debug.Log(string.Format("in skill area:{0},{1}", x, y));
            }

            // Negative coordinates after both searches mean no path; the battler stays so the turn
            // still ends.
            if (x < 0 || y < 0)
            {
                Debug.LogError(battler.name + " can't found movement path to " + target.name);
                Stay();
                return;
            }

            var localTarget = _instance.BattlerToPointer(target.owner);
            // The move request carries the chosen cell, the skill and the target's team, party and
            // battler indexes, so the skill can be aimed after the move.
            _rpc.RpcSendRequest(BattlePlayer.RpcMethod.MoveByPath, x, y, skillIndex, localTarget.teamIndex, localTarget.partyIndex, localTarget.battlerIndex, true);
        }


        /// <summary>
        /// Same path search as the fallback in ActionToTarget, always with -1, and the request
        /// always carries skill 0.
        /// </summary>
        public void MoveToTarget(BattlerLuaInterface target)
        {
            var battler = _instance.scheduler.currentBattler;
            if (battler.hasParent)
            {
                Debug.LogWarning("child could not call MoveToTarget");
                Stay();
                return;
            }

            int x, y;
            _instance.mapInstance.FindNearestMovablePoint(battler, target.owner, target.owner.controller.cellPos, _instance.movementRange, -1, out x, out y);
            if (x < 0 || y < 0)
            {
                Debug.LogError(battler.name + " can't found movement path to " + target.name);
                Stay();
                return;
            }

            var localTarget = _instance.BattlerToPointer(target.owner);
            _rpc.RpcSendRequest(BattlePlayer.RpcMethod.MoveByPath, x, y, 0, localTarget.teamIndex, localTarget.partyIndex, localTarget.battlerIndex, true);
        }


        /// <summary>
        /// The search gets a null target and -1, and the request passes -1 for team, party and
        /// battler indexes in place of a target; skillIndex goes into the request as given.
        /// </summary>
        public void MoveToPoint(IntVector2 point, int skillIndex)
        {
            int x, y;
            _instance.mapInstance.FindNearestMovablePoint(_instance.scheduler.currentBattler, null, point, _instance.movementRange, -1, out x, out y);
            Debug.Log(point);

            _rpc.RpcSendRequest(BattlePlayer.RpcMethod.MoveByPath, x, y, skillIndex, -1, -1, -1, true);
        }


        /// <summary>
        /// Sends the given cell directly with no path search, naming the battler to move by its
        /// team, party and battler indexes.
        /// </summary>
        public void MoveDirect(BattlerLuaInterface target, int x, int y)
        {
            var localTarget = _instance.BattlerToPointer(target.owner);
            _rpc.RpcSendRequest(true, BattlePlayer.RpcMethod.MoveDirect, x, y, localTarget.teamIndex, localTarget.partyIndex, localTarget.battlerIndex);
        }


        public void SetBackgroundOffsetY(float offsetY)
        {
            _instance.SetBackgroundOffsetY(offsetY);
        }


        /// <summary>
        /// Ends the current battler's action without moving or using a skill; the action methods
        /// above fall back to it.
        /// </summary>
        public void Stay()
        {
            _rpc.RpcSendRequest(BattlePlayer.RpcMethod.Stay, _instance.scheduler.currentBattler);
        }


        /// <summary>
        /// Grid (Manhattan) distance between cells, e.g. (2, 5) and (4, 1) gives 2 + 4 = 6. A null
        /// battler gives int.MaxValue, so it ranks farthest in any nearest-first comparison.
        /// </summary>
        public int GetDistance(BattlerLuaInterface b1, BattlerLuaInterface b2)
        {
            if (b1 == null || b2 == null)
                return int.MaxValue;
            var val = b1.owner.controller.cellPos - b2.owner.controller.cellPos;
            return Mathf.Abs(val.x) + Mathf.Abs(val.y);
        }


        /// <summary>
        /// Same grid distance, from the source's cell to (x, y).
        /// </summary>
        public int GetDistanceToPoint(BattlerLuaInterface source, int x, int y)
        {
            if (source == null)
                return int.MaxValue;
            var val = new IntVector2(x - source.owner.controller.cellPos.x, y - source.owner.controller.cellPos.y);
            return Mathf.Abs(val.x) + Mathf.Abs(val.y);
        }


        /// <summary>
        /// Unity's integer Range excludes the upper bound, so GetRandom(1, 4) returns 1, 2 or 3.
        /// </summary>
        public int GetRandom(int a, int b)
        {
            return UnityEngine.Random.Range(a, b);
        }


        public int TurnCount
        {
            get { return _instance.scheduler.currentTurnCount; }
        }


        public void ChangeFloorAttribute(int floorId, int x, int y)
        {
            // Replaces the cell's floor attribute with the master row whose id is floorId.
            var cell = _instance.mapInstance.GetCellSafe(x, y);
            cell.attr = MasterHolder.instance.floorAttributes.GetRowById(floorId);
        }


        public void ForceWin()
        {
            // Sets the static quit flag to 1; ForceLose sets it to 2. Read elsewhere, it outlasts
            // this battle object.
            BattleRuler.forceBattleQuit = 1;
        }


        public void ForceLose()
        {
            BattleRuler.forceBattleQuit = 2;
        }


        public void PropShow(string propId)
        {
            _instance.background.PropShow(propId);
        }


        public void PropHide(string propId)
        {
            _instance.background.PropHide(propId);
        }


        /// <summary>
        /// Users with no lock flags loaded count as in the tutorial. Otherwise the result is true
        /// only when the tutorial-end unlock is missing and this battle's setup is not cleared.
        /// </summary>
        public bool IsTutorial()
        {
            if (!Singleton<UserDataProxy>.instance.hasUserLockFlags)
                return true;
            return !Singleton<UserDataProxy>.instance.GetGameUnlocked(global::Master.Entity.LockType.TutorialEnd) &&
                   !_instance.player.setup.hasCleared;
        }


        public void SetShowUnitReplace(bool show)
        {
            _instance.player.showUnitReplace = show;
        }


        public void Dump(NLua.LuaTable dump)
        {
        }


        /// <summary>
        /// Integer and float variables live in the instance's vars store under string keys; float
        /// values come in and go out as double to match Lua numbers.
        /// </summary>
        public void SetVar(string key, int val)
        {
            _instance.vars.set_var_int(key, val);
        }


        public int GetVar(string key)
        {
            return _instance.vars.get_var_int(key);
        }


        public void AddVar(string key, int val)
        {
            _instance.vars.add_var_int(key, val);
        }


        public void SetVarF(string key, double val)
        {
            _instance.vars.set_var_float(key, val);
        }


        public double GetVarF(string key)
        {
            return _instance.vars.get_var_float(key);
        }


        public bool HasVar(string key)
        {
            return _instance.vars.has_var(key);
        }


        /// <summary>
        /// Hides by default by passing true to the two-argument overload.
        /// </summary>
        public void PlayCinema(string cinemaName)
        {
            PlayCinema(cinemaName, true);
        }


        public void PlayCinema(string cinemaName, bool hide)
        {
            // A new cinema player is built for each call, and its completion callback does
            // nothing, so the cinema's end is observed only through the fiber or task it runs on.
            var cinema = new BattleCinemaPlayer(_instance);
            Debug.Log("play cinema : " + cinemaName);
            var corou = cinema.PlayEventCinema(cinemaName, hide, () =>
            {
            });

            if (_instance.currentFiber != null)
                _instance.currentFiber.RegistCoroutine(corou);
            else
                _instance.player.eventTask.AddTask(TaskPool.instance.CreateCoroutine(corou));
        }


        public IntVector2 GetEventAreaPosRandom(int areaId)
        {
            return _instance.eventArea.GetRandomAreaPosition(areaId);
        }


        public bool IsTargetInEventArea(int areaId, BattlerLuaInterface target)
        {
            if (target == null)
                return false;
            // Tests the target's current cell against the event area; a null target counts as
            // outside.
            return _instance.eventArea.IsIn(areaId, target.owner.controller.cellPos);
        }


        public void ShowEventArea(int areaId, int showType)
        {
            // showType is cast straight to the area renderer's AreaType.
            _instance.eventArea.Show(_instance, areaId, (Game.Battle.Utility.AreaRenderer.AreaType)showType);
        }


        public void HideEventArea(int areaId)
        {
            _instance.eventArea.Hide(_instance, areaId);
        }


        public IntVector2 FindNearestEventAreaPos(BattlerLuaInterface source, int areaId)
        {
            return _instance.eventArea.FindNearestPoint(_instance,source.owner, areaId);
        }


        public bool CheckTerminated(int type)
        {
            // type is cast to BattlerType and passed to the ruler's termination check.
            return _instance.player.ruler.condition.IsTeminate((BattlerType)type);
        }


        IEnumerator _Wait(double sec)
        {
            yield return new SleepCoroutine((float)sec);
        }


        /// <summary>
        /// Returns at once; the sleep happens when the fiber or event task runs the coroutine, so
        /// only work queued behind it is delayed.
        /// </summary>
        public void Wait(double sec)
        {
            var corou = _Wait(sec);
            if (_instance.currentFiber != null)
                _instance.currentFiber.RegistCoroutine(corou);
            else
                _instance.player.eventTask.AddTask( TaskPool.instance.CreateCoroutine(corou));
        }


        /// <summary>
        /// Roles 1 to 5 set the attacker, healer, buffer, debuffer and tank bonuses, which are
        /// static. Any other role only logs an error and changes nothing.
        /// </summary>
        public void SetMPBonus(int role, int bonus)
        {
            switch (role)
            {
                case 1:
                    BattleRuler.mpBonusAttacker = bonus;
                    break;
                case 2:
                    BattleRuler.mpBonusHealer = bonus;
                    break;
                case 3:
                    BattleRuler.mpBonusBuffer = bonus;
                    break;
                case 4:
                    BattleRuler.mpBonusDebuffer = bonus;
                    break;
                case 5:
                    BattleRuler.mpBonusTank = bonus;
                    break;
                default:
                    Debug.LogError("ロール=" + role + "を識別できません");
                    break;
            }
        }


        /// <summary>
        /// Either the dialog's own callback or the stack result callback pops one dialog and clears
        /// show. The loop polls once per frame until then, and only after that is the all-input
        /// block lifted.
        /// </summary>
        IEnumerator _ShowTutorialDialog(string title, string description, string imageName)
        {
            bool show = true;

            var dialog = BattleTutorialDialogView.Create();
            dialog.Set(title, description, imageName, (view) =>
            {
                DialogStack.instance.Pop(1);
                show = false;
            });
            DialogStack.instance.PushInstance(dialog, (result) =>
            {
                DialogStack.instance.Pop(1);
                show = false;
            });
            while(show)
            {
                yield return null;
            }
            _instance.player.battleMenu.isAllInputBlocked = false;
        }


        /// <summary>
        /// All input is blocked before the coroutine is scheduled, so it is blocked from this call
        /// onward rather than from when the dialog opens.
        /// </summary>
        public void ShowTutorialDialog(string title, string description)
        {
            _instance.player.battleMenu.isAllInputBlocked = true;
            Debug.Log(title + ":" + description);
            var corou = _ShowTutorialDialog(title, description, null);
            if (_instance.currentFiber != null)
                _instance.currentFiber.RegistCoroutine(corou);
            else
                _instance.player.eventTask.AddTask(TaskPool.instance.CreateCoroutine(corou));
        }


        /// <summary>
        /// Same as ShowTutorialDialog with an image name passed to the dialog, and without the log
        /// line.
        /// </summary>
        public void ShowTutorialDialogImage(string title, string description, string imageName)
        {
            _instance.player.battleMenu.isAllInputBlocked = true;
            var corou = _ShowTutorialDialog(title, description, imageName);
            if (_instance.currentFiber != null)
                _instance.currentFiber.RegistCoroutine(corou);
            else
                _instance.player.eventTask.AddTask(TaskPool.instance.CreateCoroutine(corou));
        }


        public void SetMovementCameraDistance(float scale)
        {
            BattleRuler.movementCameraDistanceScale = scale;
        }


        /// <summary>
        /// Waits frame by frame until the tap tutorial view reports finished, hides it, then runs
        /// onEnd once.
        /// </summary>
        IEnumerator _TutorialSequence(string key, string title, string body, bool upper, Action onEnd)
        {
            TapTutorialView.SetupBattleTutorial(key, title, body, upper);
            while (!TapTutorialView.instance.isFinished)
            {
                yield return null;
            }

            TapTutorialView.instance.Hide();

            if (onEnd != null)
            {
                onEnd();
                onEnd = null;
            }
        }


        /// <summary>
        /// Shared by the tap tutorial methods; onEnd is optional and runs after the view closes.
        /// </summary>
        void _SetTutorial(string key, string title, string body, bool upper, Action onEnd = null)
        {
            var corou = _TutorialSequence(key, title, body, upper, onEnd);
            if (_instance.currentFiber != null)
                _instance.currentFiber.RegistCoroutine(corou);
            else
                _instance.player.eventTask.AddTask(TaskPool.instance.CreateCoroutine(corou));
        }


        /// <summary>
        /// The key string tells the tap tutorial view what to point at; these four methods differ
        /// only in that key.
        /// </summary>
        public void SetTutorialTapDoAction(string title, string body, bool upper)
        {
            _SetTutorial("DoAction", title, body, upper);
        }


        public void SetTutorialTapEndAction(string title, string body, bool upper)
        {
            _SetTutorial("EndAction", title, body, upper);
        }


        public void SetTutorialTapActiveSkill1(string title, string body, bool upper)
        {
            _SetTutorial("ActiveSkill1", title, body, upper);
        }


        public void SetTutorialTapActiveSkill2(string title, string body, bool upper)
        {
            _SetTutorial("ActiveSkill2", title, body, upper);
        }


        /// <summary>
        /// Places an invisible button at the cell's world position with a no-op callback, and shows
        /// the tutorial on key Invisible. When the tutorial finishes, the button is disabled, all
        /// input is blocked, and a tap move to (x, y) runs; input is unblocked only when that
        /// move's callback fires.
        /// </summary>
        public void SetTutorialTapCell(int x, int y, string title, string body, bool upper)
        {
            var ppos = _instance.mapInstance.CalculateMapIndexToPosition(new IntVector2(x, y));
            _instance.player.battleMenu.invisibleButtonConstraintPosition = ppos;
            _instance.player.battleMenu.SetEnableInvisibleButton(true, () =>
            {
            });

            _SetTutorial("Invisible", title, body, upper, () =>
            {
                _instance.player.battleMenu.SetEnableInvisibleButton(false, null);
                _instance.player.battleMenu.isAllInputBlocked = true;
                _instance.player.ruler.TapMove(x, y, () =>
                {
                    _instance.player.battleMenu.isAllInputBlocked = false;
                });
            });
        }


        public void SetInputBlock(bool block)
        {
            // Sets the user-input flag, separate from the all-input flag the tutorial dialogs set
            // and clear.
            _instance.player.battleMenu.isUserInputBlocked = block;
        }


        public void StabilizeDamage(bool enable)
        {
            _instance.stabilizeDamageValue = enable;
        }


        /// <summary>
        /// Writes the string to the Unity log at warning level.
        /// </summary>
        public void Dump(string dump)
        {
            Debug.LogWarning(dump);
        }
    }
}
