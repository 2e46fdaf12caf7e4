/*
 * Loads the battle's effect assets and plays them: hit, heal and other unit effects bound to
 * actors, buff and debuff effects and lines between two battlers, drop-item particle bursts and
 * target markers. LoadRegident is a coroutine that must run to completion before Play, because
 * Play only works with types whose units it stored in _effDict. Each Play call creates an
 * EffectUnitHandler that Update then drives every frame with the active camera until the handler
 * reports it has finished. Destroy tears down the buff effects, releases the stored units and
 * destroys the handlers still running.
 */
using Engine.Common;
using Game.Battle.Battler;
using static Game.Battle.Script.BattleLuaCore;
using Game.MasterLegacy;
using Game.Battle.Sound;
using Game.Battle.Utility;
using Game.Studio;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Game.Studio.Effect;

namespace Game.Battle.Controller
{
    /// <summary>
    /// A singleton with a private constructor, so it is reached through
    /// Singleton&lt;BattleEffectController&gt;.instance.
    /// </summary>
    public class BattleEffectController : Singleton<BattleEffectController>
    {
        /// <summary>
        /// Keys of _effDict. LoadRegident maps each value to one effect unit name, and Play is
        /// called with one of them.
        /// </summary>
        public enum EffectType
        {
            HitPhysical,
            HitMagical,
            SkillHitPhysical,
            SkillHitMagical,
            Block,
            Heal,
            PowerCharge,
            Dead,
        }

        /// <summary>
        /// Drained by Destroy. Each buff effect created here is given a callback that removes it
        /// from this list.
        /// </summary>
        private List<BuffEffect> buffEffects = new List<BuffEffect>();

        private GameObject _buffEffect;
        private GameObject _debuffEffect;
        private GameObject _buffEffectLarge;
        private GameObject _debuffEffectLarge;
        private GameObject _bufline;
        private GameObject _debufline;
        private GameObject _dropItem;
        private GameObject _target;

        /// <summary>
        /// Indexed by (int)BattlerDropItemType. Only the NORMAL, RARE and TREASURE_1..5 slots are
        /// filled, and the other slots stay null.
        /// </summary>
        private Texture[] _dropItemTextures;
        private Material _diffuseMat;

        public Material outlineEnemy;
        public Material outlineFrind;

        private EffectMotionTimings _timingMasters;

        /// <summary>
        /// Holds at most one unit per type, because AddDict keeps the first unit added. The units
        /// are shared by every handler Play creates.
        /// </summary>
        private Dictionary<EffectType, EffectUnit> _effDict = new Dictionary<EffectType, EffectUnit>();
        /// <summary>
        /// Handlers started by Play and not yet finished. Update removes an entry once its Execute
        /// returns true.
        /// </summary>
        private List<EffectUnitHandler> _effectUnitHandlers = new List<EffectUnitHandler>();

        private BattleEffectController()
        {
        }

        /// <summary>
        /// The prefabs, textures and materials are loaded synchronously with Resources.Load. The
        /// effect units are then built one at a time: each BuildEffectUnit request is polled once
        /// per frame until its callback fires. If a build returns null, that type is skipped, and a
        /// later Play for it logs an error and plays nothing.
        /// </summary>
        public IEnumerator LoadRegident()
        {
            //やっつけで固定
            string prefabPath = "Battle/Prefabs/";
            string texturePath = "Battle/Textures/";
            string materialPath = "Battle/Materials/";
            this._buffEffect = Resources.Load(prefabPath + "BuffEffect") as GameObject;
            this._debuffEffect = Resources.Load(prefabPath + "DeBuffEffect") as GameObject;
            this._buffEffectLarge = Resources.Load(prefabPath + "BuffEffectLarge") as GameObject;
            this._debuffEffectLarge = Resources.Load(prefabPath + "DeBuffEffectLarge") as GameObject;
            this._bufline = Resources.Load(prefabPath + "bufline") as GameObject;
            this._debufline = Resources.Load(prefabPath + "debufline") as GameObject;
            this._dropItem = Resources.Load(prefabPath + "ItemGet") as GameObject;

            // The size 7 must cover the largest BattlerDropItemType index stored below, or the
            // assignment throws.
            _dropItemTextures = new Texture[7];
            _dropItemTextures[(int)BattlerDropItemType.NORMAL] = Resources.Load(texturePath + "dummy_drop_item_normal") as Texture;
            _dropItemTextures[(int)BattlerDropItemType.RARE] = Resources.Load(texturePath + "dummy_drop_item_rare") as Texture;

            _dropItemTextures[(int)BattlerDropItemType.TREASURE_1] = Resources.Load(texturePath + "tresure_box_wood") as Texture;
            _dropItemTextures[(int)BattlerDropItemType.TREASURE_2] = Resources.Load(texturePath + "tresure_box_iron") as Texture;
            _dropItemTextures[(int)BattlerDropItemType.TREASURE_3] = Resources.Load(texturePath + "tresure_box_bronze") as Texture;
            _dropItemTextures[(int)BattlerDropItemType.TREASURE_4] = Resources.Load(texturePath + "tresure_box_silver") as Texture;
            _dropItemTextures[(int)BattlerDropItemType.TREASURE_5] = Resources.Load(texturePath + "tresure_box_gold") as Texture;

            this._target = Resources.Load(prefabPath + "Target") as GameObject;

            this._diffuseMat = Resources.Load(materialPath + "diffusion") as Material;
            this.outlineFrind = Resources.Load(materialPath + "OutlineUnitFriend") as Material;
            this.outlineEnemy = Resources.Load(materialPath + "OutlineUnitEnemy") as Material;

            var pathes = new Dictionary<EffectType, string>();
            pathes.Add(EffectType.HitPhysical, "effectunit_bt_cmn_hit_ph_001");
            pathes.Add(EffectType.HitMagical, "effectunit_bt_cmn_hit_mg_001");
            pathes.Add(EffectType.SkillHitPhysical, "effectunit_bt_cmn_hit_ph_003");
            pathes.Add(EffectType.SkillHitMagical, "effectunit_bt_cmn_hit_mg_003");
            pathes.Add(EffectType.Block, "effectunit_bt_cmn_hit_blo_ph_001");
            pathes.Add(EffectType.Heal, "effectunit_bt_cmn_hit_aus_cu_001");
            pathes.Add(EffectType.PowerCharge, "effectunit_bt_cmn_powercharge");
            pathes.Add(EffectType.Dead, "effectunit_bt_cmn_sta_dead");

            foreach (KeyValuePair<EffectType, string> path in pathes)
            {
                // A fresh flag for each iteration, captured by the callback. The wait below
                // therefore works whether the callback runs inside BuildEffectUnit or on a later
                // frame.
                var finish = false;
                Singleton<ContentsManager>.instance.BuildEffectUnit(path.Value, (eff) =>
                {
                    if (null == eff)
                    {
                        finish = true;
                        return;
                    }

                    // The dictionary stores this instantiated copy rather than the unit the
                    // callback delivered.
                    EffectUnit unit = UnityEngine.Object.Instantiate(eff);
                    if (null == unit)
                    {
                        Debug.LogError("not found effect : " + path.Value);
                    }
                    AddDict(path.Key, unit);
                    finish = true;
                });

                // Waiting here makes the next type's build start only after this one has finished.
                while (!finish)
                {
                    yield return null;
                }
            }
        }

        /// <summary>
        /// Runs in three steps: buff effects first, then the shared units are handed back to
        /// ContentsManager, then the running handlers are destroyed. Both collections are cleared
        /// at the end, so LoadRegident can fill them again.
        /// </summary>
        public void Destroy()
        {
            while (0 < buffEffects.Count)
            {
                // The loop ends only if each BuffEffect.Destroy removes its own entry from
                // buffEffects, for example through the removal callback passed to its constructor.
                buffEffects[buffEffects.Count - 1].Destroy();
            }

            foreach (var eff in _effDict.Values)
            {
                Singleton<ContentsManager>.instance.Release(eff);
            }

            for (int i = 0; i < _effectUnitHandlers.Count; ++i)
            {
                _effectUnitHandlers[i].DestroyEffect();
            }

            _effectUnitHandlers.Clear();
            _effDict.Clear();
        }

        /// <summary>
        /// The first unit registered for a type wins, and later calls for the same type are
        /// ignored.
        /// </summary>
        public void AddDict(EffectType type, EffectUnit unit)
        {
            if (_effDict.ContainsKey(type))
            {
                return;
            }
            _effDict.Add(type, unit);
        }

        /// <summary>
        /// An unknown type logs an error and returns. Otherwise a handler is built from the actor's
        /// anchors, bound to the actor and the shared unit, started with the offset and timings,
        /// and tracked for Update.
        /// </summary>
        public void Play(EffectType type, Actor actor, Vector3 offset, List<EffectMotionTimingsRow> timings)
        {
            if (!_effDict.ContainsKey(type))
            {
                Debug.LogError(type + "がないよ");
                return;
            }
            EffectUnitHandler c = new EffectUnitHandler(actor.anchors);
            c.SetChara(actor.gameObject);
            c.SetUnit(_effDict[type]);
            c.Play(actor.gameObject, offset, timings);
            _effectUnitHandlers.Add(c);
        }

        public void PlayBuffEffect(IBattler caster, IBattler target, Vector3 curveOffset)
        {
            // The small variants use a fixed 0.6 duration and pass false as the fifth argument,
            // while the large variants pass true with a caller-given duration.
            new BuffEffect(_buffEffect, caster, target, curveOffset, false, 0.6f, delegate(BuffEffect eff) { buffEffects.Remove(eff); });
        }

        public void PlayDeBuffEffect(IBattler caster, IBattler target, Vector3 curveOffset)
        {
            new BuffEffect(_debuffEffect, caster, target, curveOffset, false, 0.6f, delegate(BuffEffect eff) { buffEffects.Remove(eff); });
        }

        /// <summary>
        /// The returned BuffLine is not tracked here, so the caller owns it and must remove it.
        /// </summary>
        public BuffLine GenerateBuffLine(IBattler caster, IBattler target, Vector3 curveOffset)
        {
            Singleton<BattleSoundPlayer>.instance.PlaySE_Buf();
            return new BuffLine(_bufline, caster, target, curveOffset, true);
        }

        public BuffLine GenerateDeBuffLine(IBattler caster, IBattler target, Vector3 curveOffset)
        {
            Singleton<BattleSoundPlayer>.instance.PlaySE_Debuf();
            return new BuffLine(_debufline, caster, target, curveOffset, true);
        }

        public void PlayBuffEffectLarge(IBattler caster, IBattler target, float duration)
        {
            Singleton<BattleSoundPlayer>.instance.PlaySE_LargeBuf();
            // The caller's curve offset is replaced by a fixed offset of two units upward.
            new BuffEffect(_buffEffectLarge, caster, target, Vector3.up * 2f, true, duration, delegate(BuffEffect eff) { buffEffects.Remove(eff); });
        }

        public void PlayDeBuffEffectLarge(IBattler caster, IBattler target, float duration)
        {
            Singleton<BattleSoundPlayer>.instance.PlaySE_LargeDebuf();
            new BuffEffect(_debuffEffectLarge, caster, target, Vector3.up * 2f, true, duration, delegate(BuffEffect eff) { buffEffects.Remove(eff); });
        }

        /// <summary>
        /// NONE returns without spawning anything. Any other value creates a particle object
        /// textured from _dropItemTextures and placed at pos. That object is destroyed after one
        /// main duration of its system, and the sound depends on the type.
        /// </summary>
        public void ShowDropItem(Vector3 pos, BattlerDropItemType dropItemType)
        {
            if (dropItemType == BattlerDropItemType.NONE)
            {
                return;
            }

            ParticleSystem ps = GameObject.Instantiate<GameObject>(_dropItem).GetComponent<ParticleSystem>();
            // Reading Renderer.material creates a material instance for this renderer, so the
            // texture change does not affect other objects using the prefab.
            ps.gameObject.GetComponent<Renderer>().material.mainTexture = _dropItemTextures[(int)dropItemType];
            ps.gameObject.transform.position = pos;
            ps.Play();
            GameObject.Destroy(ps.gameObject, ps.main.duration);

            switch (dropItemType)
            {
                case BattlerDropItemType.NORMAL:
                    Singleton<BattleSoundPlayer>.instance.PlaySE_GetDropNormal();
                    break;
                case BattlerDropItemType.RARE:
                    Singleton<BattleSoundPlayer>.instance.PlaySE_GetDropRare();
                    break;
                // All five treasure types share the super-rare sound. Any other type plays no
                // sound.
                case BattlerDropItemType.TREASURE_1:
                case BattlerDropItemType.TREASURE_2:
                case BattlerDropItemType.TREASURE_3:
                case BattlerDropItemType.TREASURE_4:
                case BattlerDropItemType.TREASURE_5:
                    Singleton<BattleSoundPlayer>.instance.PlaySE_GetDropSuperRare();
                    break;
            }
        }

        /// <summary>
        /// The marker is rotated -90 degrees about X and scaled uniformly. The caller owns the
        /// returned object and must destroy it.
        /// </summary>
        public GameObject CreateTargetEffect(Vector3 pos, float scale)
        {
            GameObject obj = GameObject.Instantiate(_target, pos, Quaternion.Euler(-90, 0, 0));
            obj.transform.localScale = Vector3.one * scale;
            return obj;
        }

        public bool Update()
        {
            Camera cam = CameraResourceFactory.instance.FetchActiveCamera().camera;
            // The loop walks backward so that RemoveAt(i) does not shift handlers that have not
            // yet been executed this frame. The camera is fetched once and shared by all handlers.
            for (int i = _effectUnitHandlers.Count - 1; 0 <= i; --i)
            {
                EffectUnitHandler c = _effectUnitHandlers[i];
                if (c.Execute(cam))
                {
                    _effectUnitHandlers.RemoveAt(i);
                }
            }

            // Always returns false.
            return false;
        }
    }
}
