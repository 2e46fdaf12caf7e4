/*
 * Singleton for battle audio. It plays sound effects through the shared SoundPlayer, always at
 * volume 1f. It also keeps a list of voice players, each tagged with an id and an ally or enemy
 * flag. AddVoiceUnit creates and loads a voice player once per id and reuses it after that. The
 * random getters pick a voice from a party's living battlers or from the list, and UnloadVoices
 * unloads every registered player and empties the list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Engine.Common;
using Engine.Sound;
using Game.Battle.Battler;
using Game.Studio.Voice;

namespace Game.Battle.Sound
{
    // SE/VoicePlayer管理
    public class BattleSoundPlayer : Singleton<BattleSoundPlayer>
    {
        /// <summary>
        /// Registry entry pairing a voice id and side flag with its loaded player.
        /// </summary>
        private class VoiceDesc
        {
            public string id;
            public bool enemy;
            public VoicePlayer player;

            public VoiceDesc(string id, bool enemy, VoicePlayer player)
            {
                this.id = id;
                this.enemy = enemy;
                this.player = player;
            }
        }

        private ISoundPlayer _soundPlayer;
        private List<VoiceDesc> _voicePlayers;

        /// <summary>
        /// Linear search returning the first entry with a matching id, or null when none matches.
        /// </summary>
        public VoicePlayer GetVoicePlayer(string id)
        {
            VoiceDesc playerDesc = null;

            for (int i = 0; i < _voicePlayers.Count; i++)
            {
                VoiceDesc desc = _voicePlayers[i];
                if (desc.id == id)
                {
                    playerDesc = desc;
                    break;
                }
            }

            if (playerDesc != null)
            {
                return playerDesc.player;
            }
            return null;
        }

        /// <summary>
        /// Makes two passes: it counts entries on the requested side, draws rand in [0, qty), then
        /// walks again to the rand-th match. For example, with three enemy entries rand is 0 to 2,
        /// and 1 returns the second enemy entry. With no matches, Range(0, 0) returns 0, the second
        /// loop finds nothing, and null is returned.
        /// </summary>
        public VoicePlayer GetVoicePlayerRandom(bool enemy)
        {
            int qty = 0;
            for (int i = 0; i < _voicePlayers.Count; i++)
            {
                VoiceDesc desc = _voicePlayers[i];
                if (enemy && desc.enemy)
                {
                    qty++;
                }
                else if (!enemy && !desc.enemy)
                {
                    qty++;
                }
            }

            int rand = UnityEngine.Random.Range(0, qty);

            qty = 0;
            for (int i = 0; i < _voicePlayers.Count; i++)
            {
                VoiceDesc desc = _voicePlayers[i];
                if (enemy && desc.enemy)
                {
                    if (rand == qty)
                    {
                        return desc.player;
                    }
                    qty++;
                }
                else if (!enemy && !desc.enemy)
                {
                    if (rand == qty)
                    {
                        return desc.player;
                    }
                    qty++;
                }
            }
            return null;
        }

        /// <summary>
        /// Uses the same count-then-pick approach over the party's living battlers and returns that
        /// battler's own voicePlayer. The enemy flag is only used when there are no living
        /// battlers, in which case the pick falls back to the registry.
        /// </summary>
        public VoicePlayer GetVoicePlayerRandom(BattleParty party, bool enemy)
        {
            bool find = false;
            int qty = 0;

            foreach (var battler in party.battlers)
            {
                if (battler.property.isDead)
                {
                    continue;
                }

                ++qty;
                find = true;
            }

            if (find)
            {
                int rand = UnityEngine.Random.Range(0, qty);

                qty = 0;
                foreach (var battler in party.battlers)
                {
                    if (battler.property.isDead)
                    {
                        continue;
                    }
                    if (rand == qty)
                    {
                        return battler.voicePlayer;
                    }
                    qty++;
                }
            }

            return GetVoicePlayerRandom(enemy);
        }

        /// <summary>
        /// Coroutine that registers the entry before waiting on Load. A second call with the same
        /// id made during loading finds the entry and gets the same player at once, possibly before
        /// its loading has finished.
        /// </summary>
        public IEnumerator AddVoiceUnit(string id, bool isEnemy, Action<VoicePlayer> onSuccess)
        {
            VoicePlayer player = GetVoicePlayer(id);

            if (player == null)
            {
                player = new VoicePlayer(id);

                _voicePlayers.Add(new VoiceDesc(id, isEnemy, player));

                yield return player.Load();
            }

            onSuccess(player);
        }

        /// <summary>
        /// Unloads every player before clearing the list. After this, GetVoicePlayer returns null
        /// until voices are added again.
        /// </summary>
        public void UnloadVoices()
        {
            for (int i = 0; i < _voicePlayers.Count; i++)
            {
                _voicePlayers[i].player.Unload();
            }

            _voicePlayers.Clear();
        }

        /// <summary>
        /// Private so the instance comes only from Singleton; it captures the shared SoundPlayer
        /// once.
        /// </summary>
        private BattleSoundPlayer()
        {
            _soundPlayer = Singleton<SoundPlayer>.instance;

            _voicePlayers = new List<VoiceDesc>();
        }

        public void PlaySE_BattleStart()
        {
        }

        /// <summary>
        /// Each named method below plays one fixed SE type at full volume through the shared
        /// player.
        /// </summary>
        public void PlaySE_TurnStart()
        {
            _soundPlayer.PlaySe(SoundPlayer.SeType.bt0201_0101, 1f);
        }

        public void PlaySE_Win()
        {
            _soundPlayer.PlaySe(SoundPlayer.SeType.bt0201_0701, 1f);
        }

        public void PlaySE_Lose()
        {
            _soundPlayer.PlaySe(SoundPlayer.SeType.bt0201_0801, 1f);
        }

        public void PlaySE_AutoBattleOn()
        {
            _soundPlayer.PlaySe(SoundPlayer.SeType.se_paging, 1f);
        }

        public void PlaySE_AutoBattleOff()
        {
            _soundPlayer.PlaySe(SoundPlayer.SeType.se_ng, 1f);
        }

        public void PlaySE_PlayerControllable()
        {
            _soundPlayer.PlaySe(SoundPlayer.SeType.bt0311_0101, 1f);
        }

        public void PlaySE_ActiveSkillStart()
        {
            _soundPlayer.PlaySe(SoundPlayer.SeType.bt0331_0101, 1f);
        }

        public void PlaySE_Jump()
        {
            _soundPlayer.PlaySe(SoundPlayer.SeType.bt0312_0201, 1f);
        }

        public void PlaySE_Buf()
        {
            _soundPlayer.PlaySe(SoundPlayer.SeType.bt0312_0301, 1f);
        }
        public void PlaySE_Debuf()
        {
            _soundPlayer.PlaySe(SoundPlayer.SeType.bt0312_0302, 1f);
        }

        public void PlaySE_LargeBuf()
        {
            _soundPlayer.PlaySe(SoundPlayer.SeType.bt0312_0351, 1f);
        }

        public void PlaySE_LargeDebuf()
        {
            _soundPlayer.PlaySe(SoundPlayer.SeType.bt0312_0352, 1f);
        }

        public void PlaySE_GetDropNormal()
        {
            _soundPlayer.PlaySe(SoundPlayer.SeType.bt0371_0104, 1f);
        }

        public void PlaySE_GetDropRare()
        {
            _soundPlayer.PlaySe(SoundPlayer.SeType.bt0371_0104, 1f);
        }

        public void PlaySE_GetDropSuperRare()
        {
            _soundPlayer.PlaySe(SoundPlayer.SeType.bt0371_0104, 1f);
        }

        public void PlaySE_StopRun()
        {
            _soundPlayer.PlaySe(SoundPlayer.SeType.bt0312_0101, 1f);
        }

        public void PlaySE_OpenMenu()
        {
            PlaySE(SoundPlayer.SeType.se_ok_m);
        }

        public void PlaySE_TimelineArrow()
        {
            PlaySE(SoundPlayer.SeType.se_paging);
        }

        public void PlaySE_TimelineSelect()
        {
            PlaySE(SoundPlayer.SeType.se_ok_s);
        }

        public void PlaySE_SelectActiveSkill()
        {
            PlaySE(SoundPlayer.SeType.se_ok_s);
        }

        public void PlaySE_UnSelectActiveSkill()
        {
            PlaySE(SoundPlayer.SeType.se_back);
        }

        public void PlaySE_Action()
        {
            PlaySE(SoundPlayer.SeType.bt0301_0101);
        }

        public void PlaySE_EndAction()
        {
            PlaySE(SoundPlayer.SeType.se_ok_s);
        }

        public void PlaySE_ShowDialog()
        {
            PlaySE(SoundPlayer.SeType.se_ok_m);
        }

        public void PlaySE_SelectUnit()
        {
            PlaySE(SoundPlayer.SeType.se_ok_s);
        }

        public void PlaySE_ReplaceUnit()
        {
            PlaySE(SoundPlayer.SeType.se_ok_m);
        }

        /// <summary>
        /// Common path for callers that pick the SE type themselves; the volume is fixed at 1f.
        /// </summary>
        public void PlaySE(SoundPlayer.SeType type)
        {
            _soundPlayer.PlaySe(type, 1f);
        }
    }
}
