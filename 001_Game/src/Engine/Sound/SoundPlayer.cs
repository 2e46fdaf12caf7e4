/*
 * Plays background music, sound effects and voices through the CriLoader and CriPlayer singletons.
 * It turns enum names into cue sheet and cue names through a sound master table read from a CSV
 * resource. Initialize has to finish first, since it loads the cue sheets, parses that table and
 * creates the handler lists that every play and stop call reads. BGM requests are wrapped in
 * enumerators and passed to CriPlayer.EnqueueBgmCommand, and those enumerators share one BGM
 * handler, one DOTween fade and the current track description. Sound effects and voices start at
 * once, and their handlers are kept in two lists so later stop, volume and pause calls can find
 * them by cue sheet and cue name.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Engine.Common;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.CRI;
using System;
using DG.Tweening;

namespace Engine.Sound
{
    public class SoundPlayer : Singleton<SoundPlayer>, ISoundPlayer
    {
        /// <summary>
        /// PlayBgm(BgmType) looks up the member's ToString text among the master table's BGM rows,
        /// so a member needs a row of exactly that name, or the call only logs and does nothing.
        /// </summary>
        public enum BgmType
        {
            bgm_title,
        }

        /// <summary>
        /// SEタイプ
        /// ※D_SOUNDまたはV_SOUNDのCueIndexと同じ定義にしてください。
        /// </summary>
        public enum SeType
        {
            /// <summary>
            /// Lookups use the member name, not this number: PlaySe and StopSe pass type.ToString()
            /// to the master table with DataType.Se.
            /// </summary>
            bt0201_0101 = 0,		//左タブ切りかえ
            bt0201_0401 = 1,		//期間イベント
            bt0201_0701 = 2,		//ガチャボタン
            bt0201_0801 = 3,		//共通開始ボタン
            bt0210_0101 = 4,		//ガチャ確認ボタン
            bt0210_0201 = 5,		//ガチャ再確認
            bt0301_0101 = 6,		//隊員
            bt0311_0101 = 7,		//所属非選択
            bt0311_0201 = 8,		//所属選択
            bt0311_0301 = 9,		//所属未設定
            bt0312_0101 = 10,		//獲得 ランク音
            bt0312_0201 = 11,		//レベル
            bt0312_0301 = 12,		//スキルレベル
            bt0312_0302 = 13,		//スキルレベル　
            bt0312_0351 = 14,		//覚醒可能
            bt0312_0352 = 15,		//覚醒可能
            bt0322_0101 = 16,		//カテゴリ選択
            bt0322_0102 = 17,		//ソート選択
            bt0323_0101 = 18,		//編成ジャンプ
            bt0323_0102 = 19,		//編成編集
            bt0323_0103 = 20,		//基地スタッフ編成移行
            bt0323_0104 = 21,		//属性
            bt0323_0105 = 22,		//ジャンル
            bt0323_0201 = 23,		//編成大戦略ボタン
            bt0323_0301 = 24,		//○課移行
            bt0323_0302 = 25,		//移行後編成せず戻る
            bt0323_0303 = 26,		//隊員
            bt0323_0304 = 27,		//空欄
            bt0323_0305 = 28,		//編成完了
            bt0323_0401 = 29,		//編成会社表示
            bt0323_0501 = 30,		//編成クリア or 外す
            bt0323_0601 = 31,		//編成画面 戻るボタン
            bt0331_0101 = 32,		//エラーメッセージ　基地スタッフ
            bt0331_0201 = 33,		//エラーメッセージ　通常-1
            bt0331_0202 = 34,		//エラーメッセージ　通常-2
            bt0331_0203 = 35,		//エラーメッセージ　通常-3
            bt0331_0204 = 36,		//エラーメッセージ　通常-4
            bt0331_0205 = 37,		//エラーメッセージ　その他
            bt0351_0201 = 38,		//情報取得
            bt0371_0104 = 39,		//ガチャ等の処理を行い待機させるための専用SE
            bt0371_0201 = 40,		//A連続タップ
            bt0371_0301 = 41,		//B連続タップ

            se_touch = 1001,    //全デバイスタッチ音
            se_ok_s = 1002,
            se_ok_m = 1003,
            se_ok_l = 1004,
            se_back = 1005,
            se_ng = 1006,
            se_detail = 1007,
            se_paging = 1008,
            se_title = 1009,
            se_battle_win = 1010,
            se_bar_gain = 1011,         //経験値やゴールドがバーに加算されていくとき
            se_bar_overflow = 1012,     //経験値やゴールドの加算中のカンストしたとき
            se_levelup = 1013,      //経験値やゴールドバーが上がるとき
            se_shop_buy = 1014,
            se_swipe = 1015,    // スワイプ音

            se_area_open = 1101,
            se_chara_awake = 1102,
            se_chara_enhance = 1103,
            se_chara_evolve = 1104,
            se_chara_enhance_levelup = 1105,

            se_message_close1 = 1201,	// しゃべるよメーターをタップして閉じる音
            se_message_close2 = 1202,	// スキップダイアログで閉じる音
            se_message_close3 = 1203,	// メーター経由以外で閉じる音

            /// <summary>
            /// Only PlaySe returns early for this member; StopSe(SeType) looks up its name like any
            /// other and logs when no row exists.
            /// </summary>
            se_null = -1, //何もおとをでならい
        }

        /// <summary>
        /// These levels run from 0 to 100, whereas the play and volume methods and the master
        /// volume properties here take values from 0 to 1.
        /// </summary>
        public enum VolumeLevel
        {
            Mute = 0, //無音
            Low = 25, //小
            Medium = 50, //中
            Loud = 75, //大
            Max = 100, //最大値
        }

        /// <summary>
        /// Maps names to cue sheet and cue pairs; it stays null until Initialize has parsed the
        /// CSV.
        /// </summary>
        SoundMasters _master = null;
        /// <summary>
        /// Sound effect entries in start order; Cleanup drops those whose handler reports
        /// completed, and the name-based lookups return the first remaining match.
        /// </summary>
        List<SeDesc> _seHandler = null;
        List<SeDesc> _voiceHandler = null;
        /// <summary>
        /// The one current BGM, null when nothing plays; its name is compared with the requested
        /// cue name to tell whether a request is for the track already playing.
        /// </summary>
        ISoundHandler _bgmHandler = null;
        /// <summary>
        /// The BGM fade in progress; every BGM command kills it before touching the volume, so two
        /// tweens never drive the handler at once.
        /// </summary>
        Tweener _bgmTween = null;
        /// <summary>
        /// Held apart from the handler so currentBgmDesc can report the requested cue names, volume
        /// and seek.
        /// </summary>
        BgmDesc _currentBgm = null;

        private SoundPlayer()
        {
        }

        /// <summary>
        /// Resources path of the TextAsset that Initialize parses into _master.
        /// </summary>
        private static string localMasterPath { get { return "sound_masters"; } }


        /// <summary>
        /// Read from Prefs on every PlaySe call with a default of 0.75, so a new value applies to
        /// sound effects started afterwards.
        /// </summary>
        public float MasterVolumeSe
        {
            get { return (float)Engine.Platforms.Unity.Prefs.Get("master_volume_se", 0.75); }
            set { Engine.Platforms.Unity.Prefs.Set("master_volume_se", value); }
        }

        /// <summary>
        /// Default 0.5; unlike the SE and voice setters, this one also pushes the value into the
        /// playing BGM handler so the change is heard at once.
        /// </summary>
        public float MasterVolumeBgm
        {
            get { return (float)Engine.Platforms.Unity.Prefs.Get("master_volume_bgm", 0.5); }
            set
            {
                if (this._bgmHandler != null)
                {
                    this._bgmHandler.SetMasterVolume(value);
                }

                Engine.Platforms.Unity.Prefs.Set("master_volume_bgm", value);
            }
        }

        /// <summary>
        /// Default 0.75; read at each PlayVoice call, so it applies to voices started afterwards.
        /// </summary>
        public float MasterVolumeVoice
        {
            get { return (float)Engine.Platforms.Unity.Prefs.Get("master_volume_voice", 0.75); }
            set { Engine.Platforms.Unity.Prefs.Set("master_volume_voice", value); }
        }

        // 再生中のbgmの情報
        public BgmDesc currentBgmDesc { get { return _currentBgm; } }


        /// <summary>
        /// Runs as a coroutine: the local load finishes before cue sheets load, and the sheets load
        /// one after another. Only then are the master table and lists created, so a play call made
        /// before it ends meets null fields.
        /// </summary>
        public IEnumerator Initialize()
        {
            yield return Singleton<CriLoader>.instance.LocalLoad();

            // CueSheetのロード
            List<string> cueSheetList = Singleton<CriLoader>.instance.SheetList();
            foreach (var sheet in cueSheetList)
            {
                yield return Singleton<CriLoader>.instance.LoadCueSheet(sheet);
            }

            string csv = Resources.Load<TextAsset>(localMasterPath).text;
            _master = new SoundMasters();
            _master.Parse(csv);

            _seHandler = new List<SeDesc>();
            _voiceHandler = new List<SeDesc>();
        }

        /// <summary>
        /// A missing row logs and returns before anything is queued.
        /// </summary>
        public void PlayBgm(BgmType type, float volume01 = 1.0f, float seek = 0f)
        {
            SoundMastersRow row = _master.GetByName(type.ToString(), SoundMasters.DataType.Bgm);
            if (row == null)
            {
                Debug.Log("BgmTypeに対応するSoundMasterRowが未定義 : " + type);
                return;
            }

            PlayBgm(row.cueSheetName, row.cueName, volume01, seek);
        }

        public void PlayBgm(string bgm_cuesheet_name, string bgm_cue_name, float volume01 = 1.0f, float seek = 0)
        {
            // Calling _PlayBgm here only creates the enumerator; none of its body runs until
            // CriPlayer iterates it, so the BGM fields are unchanged when this returns.
            SingletonBehaviour<CriPlayer>.instance.EnqueueBgmCommand(_PlayBgm(bgm_cuesheet_name, bgm_cue_name, volume01, seek));
        }

        IEnumerator _PlayBgm(string bgm_cuesheet_name, string bgm_cue_name, float volume01 = 1.0f, float seek = 0)
        {
            bgm_cuesheet_name = bgm_cue_name;

            // 既に同じ音楽の場合は音量だけ変更する
            if (_bgmHandler != null && (_bgmHandler.name == bgm_cue_name))
            {
                // Killing the fade here also cancels a pending StopBgm fade, whose OnComplete
                // would otherwise clear the handler that is being kept.
                if (_bgmTween != null)
                {
                    _bgmTween.Kill();
                    _bgmTween = null;
                }
                // For the same track, seek is ignored and playback continues where it is; only the
                // handler's volume changes.
                _bgmHandler.volume = volume01;
                yield break;
            }

            if (_bgmTween != null)
            {
                _bgmTween.Kill();
                _bgmTween = null;
            }

            if (_bgmHandler != null)
            {
                // The previous track's cue sheet is released under the handler's name, which is
                // the name the request was compared against above.
                Singleton<CriLoader>.instance.UnloadCueSheet(_bgmHandler.name, true);
            }

            // 再生
            _currentBgm = new BgmDesc(bgm_cuesheet_name, bgm_cue_name, volume01, seek);
            // _currentBgm is set before this yield, so currentBgmDesc already reports the new
            // track while its cue sheet is still loading.
            yield return Singleton<CriLoader>.instance.LoadCueSheet(bgm_cue_name);
            // MasterVolumeBgm is read when this step runs, not when PlayBgm was called, so a
            // setter call in between is picked up.
            _bgmHandler = SingletonBehaviour<CriPlayer>.instance.Bgm(bgm_cuesheet_name, bgm_cue_name, MasterVolumeBgm, volume01, seek);
        }

        public void StopBgm(float duration = 0f)
        {
            SingletonBehaviour<CriPlayer>.instance.EnqueueBgmCommand(_StopBgm(duration));
        }

        IEnumerator _StopBgm(float duration = 0f)
        {
            if (_bgmHandler == null)
            {
                yield break;
            }

            if (_bgmTween != null)
            {
                _bgmTween.Kill();
                _bgmTween = null;
            }

            // Approximately treats any duration within float tolerance of zero as an instant stop.
            if (Mathf.Approximately(duration, 0))
            {
                // Instant stop: the cue sheet is unloaded, the handler stopped and both the
                // handler and the track description cleared.
                Singleton<CriLoader>.instance.UnloadCueSheet(_bgmHandler.name, true);
                _bgmHandler.Stop();
                _bgmHandler = null;
                _currentBgm = null;
            }
            else
            {
                // Fades from the current volume to 0 over duration, e.g. from 0.8 to 0 over 2
                // seconds. The cue sheet is unloaded and the state cleared only when the fade
                // completes, so until then a new BGM command can kill the fade and keep the track.
                _bgmTween = DOTween.To((newValue) => _bgmHandler.volume = newValue, _bgmHandler.volume, 0, duration)
                    .OnComplete(() =>
                    {
                        Singleton<CriLoader>.instance.UnloadCueSheet(_bgmHandler.name, true);
                        _bgmTween = null;
                        _bgmHandler = null;
                        _currentBgm = null;
                    });
            }

        }

        public void VolumeBgm(float volume01, float duration = 0f)
        {
            SingletonBehaviour<CriPlayer>.instance.EnqueueBgmCommand(_VolumeBgm(volume01, duration));
        }

        IEnumerator _VolumeBgm(float volume01, float duration = 0f)
        {
            if (_bgmHandler == null)
            {
                yield break;
            }

            if (_bgmTween != null)
            {
                _bgmTween.Kill();
                _bgmTween = null;
            }

            if (Mathf.Approximately(duration, 0))
            {
                // The instant change also updates currentBgmDesc, so it reports the level set
                // here.
                _bgmHandler.volume = volume01;

                if (_currentBgm != null)
                {
                    _currentBgm.volume01 = volume01;
                }
            }
            else
            {
                // Each tween step writes the handler and currentBgmDesc together, so a fade killed
                // midway leaves both at the same intermediate value.
                _bgmTween = DOTween.To((newValue) =>
                    {
                        _bgmHandler.volume = newValue;

                        if (_currentBgm != null)
                        {
                            _currentBgm.volume01 = newValue;
                        }

                    }, _bgmHandler.volume, volume01, duration).OnComplete(() => _bgmTween = null);
            }
        }

        public void PauseBgm(bool pause)
        {
            SingletonBehaviour<CriPlayer>.instance.EnqueueBgmCommand(_PauseBgm(pause));
        }

        IEnumerator _PauseBgm(bool pause)
        {
            // Does nothing when no BGM is loaded; a running fade is left alone.
            if (_bgmHandler == null)
            {
                yield break;
            }

            if (pause)
            {
                _bgmHandler.Pause();
            }
            else
            {
                _bgmHandler.Resume();
            }
        }

        public void PlaySe(SeType type, float volume01 = 1.0f)
        {
            // se_null means play nothing, so it returns before any lookup or logging.
            if (type == SeType.se_null)
            {
                return;
            }

            SoundMastersRow row = _master.GetByName(type.ToString(), SoundMasters.DataType.Se);
            if (row == null)
            {
                Debug.Log("SeTypeに対応するSoundMasterRowが未定義 : " + type);
                return;
            }

            PlaySe(row.cueSheetName, row.cueName, volume01);

        }

        public void PlaySe(string cuesheet_name, string cue_name, float volume01 = 1.0f)
        {
            // Pruning first keeps the list from growing with finished sounds.
            Cleanup();
            var handler = SingletonBehaviour<CriPlayer>.instance.Se(cuesheet_name, cue_name, MasterVolumeSe, volume01);
            // Entries are added even when the same cue is already playing, so one cue name can
            // appear several times.
            _seHandler.Add(new SeDesc(cuesheet_name, cue_name, handler));
        }

        public void StopSe(float duration = 0f)
        {
            Cleanup();
            if (Mathf.Approximately(duration, 0))
            {
                // Stops every sound effect still listed; voices live in their own list and are not
                // touched.
                foreach (var desc in _seHandler)
                {
                    desc.handler.Stop();
                }
            }
            else
            {
                // Each tween starts from that handler's own current volume and ends at 0 over the
                // same duration.
                foreach (var desc in _seHandler)
                {
                    DOTween.To((newValue) => desc.handler.volume = newValue, desc.handler.volume, 0, duration);
                }
            }
        }

        public void StopSe(SeType type, float duration = 0f)
        {
            SoundMastersRow row = _master.GetByName(type.ToString(), SoundMasters.DataType.Se);
            if (row == null)
            {
                Debug.Log("SeTypeに対応するSoundMasterRowが未定義 : " + type);
                return;
            }

            StopSe(row.cueSheetName, row.cueName, duration);
        }

        public void StopSe(string cuesheet_name, string cue_name, float duration = 0f)
        {
            Cleanup();
            // Find returns the first match, so when one cue plays twice, only the earliest
            // still-listed instance is stopped.
            var find = _seHandler.Find(obj => obj.cueName == cue_name && obj.cueSheetName == cuesheet_name);
            if (find == null)
            {
                return;
            }

            if (Mathf.Approximately(duration, 0))
            {
                find.handler.Stop();
            }
            else
            {
                // The fade stops the handler once its volume has reached 0.
                DOTween.To((newValue) => find.handler.volume = newValue, find.handler.volume, 0, duration)
                    .OnComplete(() => { find.handler.Stop(); });
            }
        }

        public void VolumeSe(string cuesheet_name, string cue_name, float volume01 = 1.0f, float duration = 0f)
        {
            Cleanup();
            // Same first-match rule as StopSe; later copies of the cue keep their volume.
            var find = _seHandler.Find(obj => obj.cueName == cue_name && obj.cueSheetName == cuesheet_name);
            if (find == null)
            {
                return;
            }

            if (Mathf.Approximately(duration, 0))
            {
                find.handler.volume = volume01;
            }
            else
            {
                DOTween.To((newValue) => find.handler.volume = newValue, find.handler.volume, volume01, duration);
            }
        }

        public void PauseSe(bool pause)
        {
            Cleanup();
            if (pause)
            {
                // Applies only to the SE list; voices keep playing.
                foreach (var desc in _seHandler)
                {
                    desc.handler.Pause();
                }
            }
            else
            {
                foreach (var desc in _seHandler)
                {
                    desc.handler.Resume();
                }
            }
        }

        public void PlayVoice(string cuesheet_name, string cue_name, float volume01 = 1.0f, System.Action on_complete = null)
        {
            // A null or empty name returns before anything plays or the callback is set up.
            if (string.IsNullOrEmpty(cuesheet_name) || string.IsNullOrEmpty(cue_name))
            {
                return;
            }

            Cleanup();

            // Voices start through the same CriPlayer.Se call as sound effects but with the voice
            // master volume. They are stored in _voiceHandler, so StopSe and StopVoice reach
            // separate sets.
            var handler = SingletonBehaviour<CriPlayer>.instance.Se(cuesheet_name, cue_name, MasterVolumeVoice, volume01);
            _voiceHandler.Add(new SeDesc(cuesheet_name, cue_name, handler));

            if (on_complete != null)
            {
                // The watcher coroutine is started on the CriPlayer behaviour, and on_complete is
                // called from it.
                SingletonBehaviour<CriPlayer>.instance.StartCoroutine(VoiceCompleteObserve(handler, on_complete));
            }
        }

        IEnumerator VoiceCompleteObserve(ISoundHandler handler, System.Action on_complete)
        {
            // Polls once per frame; the callback fires on the first frame in which completed is
            // true, and only once.
            while (!handler.completed)
            {
                yield return null;
            }

            on_complete();
        }

        public void StopVoice()
        {
            Cleanup();
            // Stops every voice recorded, including finished ones, since Cleanup prunes only the
            // SE list.
            foreach (var desc in _voiceHandler)
            {
                desc.handler.Stop();
            }
        }

        void Cleanup()
        {
            // Keeps only entries whose handler has not completed, so name lookups and the all-SE
            // loops skip finished sounds.
            _seHandler.RemoveAll(obj => obj.handler.completed == true);
        }

        /// <summary>
        /// Pairs a started handler with the names it was played under, so stop and volume calls can
        /// find it by name.
        /// </summary>
        class SeDesc
        {
            public string cueSheetName;
            public string cueName;
            public ISoundHandler handler;
            public SeDesc(string cueSheetName, string cueName, ISoundHandler handler)
            {
                this.cueSheetName = cueSheetName;
                this.cueName = cueName;
                this.handler = handler;
            }
        }

        /// <summary>
        /// Describes the current track as requested; VolumeBgm keeps volume01 in step, and the
        /// class is serializable so the description can be stored.
        /// </summary>
        [Serializable]
        public class BgmDesc
        {
            public string cuesheetName;
            public string cueName;
            public float volume01;
            public float seek;
            public BgmDesc(string bgm_cuesheet_name, string bgm_cue_name, float volume01, float seek)
            {
                cuesheetName = bgm_cuesheet_name;
                cueName = bgm_cue_name;
                this.volume01 = volume01;
                this.seek = seek;
            }
        }
    }
}
