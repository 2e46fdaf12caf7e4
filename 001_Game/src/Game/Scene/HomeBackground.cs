/*
 * Singleton task that owns the home screen's 3D backdrop. It loads a ship prefab from Resources,
 * chosen by the "player_ship" preference, places one Actor per filled party slot under child
 * anchors, and drives the backdrop Animator through named transitions. Load must run first,
 * because LoadActor returns without a backdrop. Each frame Execute points the backdrop camera at
 * the offscreen buffers and ticks the actors' TaskExecutor. UpdateShipQuestFlag writes the
 * preference when certain quests are first cleared, and Destroy tears everything down so a later
 * Load can rebuild it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Engine.Common;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.Asset;
using Game.Model.Proxy;
using Game.Studio;
using Game.Studio.Voice;
using Master;
using Master.Entity;
using UnityEngine;

namespace Game.Scene
{
    /// <summary>
    /// ホーム背景
    /// </summary>
    public class HomeBackground : Singleton<HomeBackground>, ITask
    {
        string _path1 = "Home/HomeBg_commandship";
        string _path2 = "Home/HomeBg_silvernoa";

        /// <summary>
        /// Maps each TransitType to the Animator trigger name used by the Transit methods; the
        /// constructor fills an entry for all four values.
        /// </summary>
        Dictionary<TransitType, string> _animTable;
        Animator _animator;
        Camera _camera;
        
        GameObject _bg;
        GameObject[] _posList;
        Actor[] _actors;
        
        /// <summary>
        /// Per-frame task list for the loaded actors, ticked from Execute.
        /// </summary>
        TaskExecutor _tasks = new TaskExecutor();

        public enum TransitType : int
        {
            TitleLoop,      // タイトルループターゲットにワープさせる
            TitleToHome,    // タイトルからホームへ移動
            HomeLoop,       // ホームループターゲットにワープさせる
            HomeToWorld,    // ホームから飛ばす
        }

        /// <summary>
        /// Uniform actor scale, 200/120 ≈ 1.667, applied in both LoadActor and ResetActor.
        /// </summary>
        private float _modelScale = 200f / 120f;

        HomeBackground()
        {
            _animTable = new Dictionary<TransitType, string>();
            _animTable.Add(TransitType.TitleLoop,   "007");
            _animTable.Add(TransitType.TitleToHome, "006");
            _animTable.Add(TransitType.HomeLoop,    "001");
            _animTable.Add(TransitType.HomeToWorld, "002");
        }

        /// <summary>
        /// Only "silver_noah" selects the second prefab; any other value, including "command_ship"
        /// or an unset key, uses the first.
        /// </summary>
        string assetPath
        {
            get
            {
                if(isSilverNoah)
                {
                    return _path2;
                }
                return _path1;
            }
        }

        /// <summary>
        /// 最初の司令船がなくなったので、以下はもういらない（残しておくけど）
        /// </summary>
        /// <returns>The ship.</returns>
        public static bool isShip
        {
            get
            {
                // 船の情報は、保存する。
                // クエスト進めてアップデートした後でもそこにいるようにする。
                return !string.IsNullOrEmpty(Prefs.Get("player_ship", string.Empty));
            }
        }

        public static void UpdateToCommandShip()
        {
            // 司令船
            Prefs.Set("player_ship", "command_ship");
        }

        /// <summary>
        /// Only a first clear (clear_count == 1) changes the ship. The two fixed quest ids are
        /// checked first and the two master constants after, so when ids coincide the later write
        /// wins, with the SILVERNOAH constant last.
        /// </summary>
        public static void UpdateShipQuestFlag(QuestEndProxy quest)
        {
            // Leaves the preference unchanged until prefs are loaded and master constants are
            // present.
            if(!Prefs.loaded)
            {
                return;
            }

            // Master情報がダウンロードされていないと、アプリクラッシュする。
            if (Consts.List == null)
            {
                return;
            }

            // はじめて第一話クリア
            // ただ、ゲームサイト上、クエスト構成を入れ替えることができない。
            if (quest.userQuest.userQuest.clear_count == 1 && quest.questId == 10101040 )
            {
                // 司令船
                Prefs.Set("player_ship", "command_ship");
            }
            
            // はじめて命の選択クエストクリア
            // ただ、ゲームサイト上、クエスト構成を入れ替えることができない。
            if (quest.userQuest.userQuest.clear_count == 1 && quest.questId == 10207080 )
            {
                // Silver Noah
                Prefs.Set("player_ship", "silver_noah");
            }

            // クエスト情報は生き物なので、ちゃんと調整できるように、マスターでチェンジクエストID登録を可能にしておく
            Const commandShipChangeQuestIdConst = Consts.GetByName("COMMANDSHIP_CHANGE_QUEST_ID");
            // value_int is the quest id to match and value_str is stored as the preference
            // unchanged; a missing constant skips its check.
            if (commandShipChangeQuestIdConst != null)
            {
                if (quest.userQuest.userQuest.clear_count == 1 &&
                    quest.questId == commandShipChangeQuestIdConst.value_int)
                {
                    // 司令船
                    Prefs.Set("player_ship", commandShipChangeQuestIdConst.value_str);
                }
            }
            
            // クエスト情報は生き物なので、ちゃんと調整できるように、マスターでチェンジクエストID登録を可能にしておく
            Const silverNoahChangeQuestIdConst = Consts.GetByName("SILVERNOAH_CHANGE_QUEST_ID");
            if (silverNoahChangeQuestIdConst != null)
            {
                if (quest.userQuest.userQuest.clear_count == 1 &&
                    quest.questId == silverNoahChangeQuestIdConst.value_int)
                {
                    // Silver Noah
                    Prefs.Set("player_ship", silverNoahChangeQuestIdConst.value_str);
                }
            }
        }

        static bool isCommandShip
        {
            get
            {
                if(!Prefs.loaded)
                {
                    return false;
                }
                // Master情報がダウンロードされていないと、アプリクラッシュする。
                if (Consts.List == null)
                {
                    return false;
                }
                string commandShipString = Prefs.Get("player_ship", string.Empty);
                // commandShipの文字列取れたのが、そのままいれる。
                return commandShipString == "command_ship";
            }
        }

        static bool isSilverNoah
        {
            get
            {
                if(!Prefs.loaded)
                {
                    return false;
                }
                // Master情報がダウンロードされていないと、アプリクラッシュする。
                if (Consts.List == null)
                {
                    return false;
                }
                string commandShipString = Prefs.Get("player_ship", string.Empty);
                // silverNoahの文字列取れたのが、そのままいれる。
                return commandShipString == "silver_noah";
            }
        }

        /// <summary>
        /// Does nothing while a backdrop exists; otherwise it loads the prefab asynchronously,
        /// instantiates it and takes its Animator and child Camera. The camera gets the shared rect
        /// and depth -1, so it renders before cameras with higher depth; actors load only if a
        /// party is given.
        /// </summary>
        public IEnumerator Load(UserDeckProxy party = null)
        {
            if(null != _bg)
            {
                yield break;
            }

            var path = assetPath;
            if(string.IsNullOrEmpty(path))
            {
                yield break;
            }

            var req = Resources.LoadAsync(path);
            while(!req.isDone)
            {
                yield return null;
            }

            _bg = (UnityEngine.Object.Instantiate(req.asset) as GameObject);
            _animator = _bg.GetComponent<Animator>();
            _camera = _bg.GetComponentInChildren<Camera>();
            _camera.gameObject.AddComponent<CameraHook>();

            _camera.rect = CameraResource.GetCameraRect();
            
            _camera.depth = -1;
            
            if(null != party)
            {
                yield return LoadActor(party);
            }
        }

        /// <summary>
        /// Returns null before any LoadActor; slots the party left empty also hold null.
        /// </summary>
        public Actor GetActor(int index)
        {
            if(null == _actors)
            {
                return null;
            }
            return _actors[index];
        }
        
        /// <summary>
        /// The offset is scaled per axis by the actor's world scale before being added to its
        /// position, then projected to UI coordinates; e.g. offset (0,1,0) with a y scale of 1.667
        /// raises the point by about 1.667 units.
        /// </summary>
        public Vector3 GetActorUIPos(int index, Vector3 offset)
        {
            offset.x = offset.x * _actors[index].gameObject.transform.lossyScale.x;
            offset.y = offset.y * _actors[index].gameObject.transform.lossyScale.y;
            offset.z = offset.z * _actors[index].gameObject.transform.lossyScale.z;
            
            return CameraManipulator.WorldToUIPosition(
                _camera,
                _actors[index].gameObject.transform.position + offset);
        }
        
        // アクタの座標情報をリセットする
        public void ResetActor()
        {
            // Loops over the anchor count and indexes _actors; LoadActor gives both arrays the
            // same length, and both must have been created.
            for (int i = 0; i < _posList.Length; ++i)
            {
                if(null == _actors[i])
                {
                    continue;
                }
                
                // Returns each actor to a standing pose under its own anchor at the shared scale,
                // and shows it.
                _actors[i].ResetAnimationState();
                _actors[i].Motion(ActorMotion.STAND,true,0.0f,0.0f,null,1,false);

                _actors[i].gameObject.transform.parent        = _posList[i].transform;
                _actors[i].gameObject.transform.localPosition = Vector3.zero;
                _actors[i].gameObject.transform.localRotation = Quaternion.identity;
                _actors[i].gameObject.transform.localScale    = Vector3.one * _modelScale;
                _actors[i].Show();
            }
        }

        // 同じタイミングの Home ユニットを作り直す
        public IEnumerator ReloadActor()
        {
            ContentsManager.instance.EndProtect(1);
            ReleaseActor();
            
            yield return LoadActor(UserDataProxy.instance.currentDeck);
            ContentsManager.instance.Dispose();
            ContentsManager.instance.BeginProtect();
        }

        // アクターを解放する
        public void ReleaseActor()
        {
            if (null == _actors)
            {
                return;
            }

            // Actors are put back on their anchors before being handed to ContentsManager and
            // removed from the per-frame task list.
            ResetActor();
            
            foreach (var actor in _actors)
            {
                ContentsManager.instance.Release(actor);
                _tasks.RemoveTask(actor);
            }
        }

        public IEnumerator LoadActor(UserDeckProxy party)
        {
            if(null == _bg)
            {
                yield break;
            }

            // Anchors are found by child name, numbered from 1 and padded to three digits; e.g.
            // slot 0 looks up "p001", slot 2 "p003".
            _posList = new GameObject[Constants.partyMemberMax];
            for (int i = 0;i < _posList.Length;++i)
            {
                var name = "p" + (i + 1).ToString("000");
                _posList[i] = _bg.transform.FindChildRecursive(name).gameObject;
            }

            // A fresh array replaces any earlier one, so slots start as null until their actor is
            // built.
            _actors = new Actor[_posList.Length];

            // 利用アセット名を登録する
            var assetNames = new List<string>();
            // First pass collects the referenced asset names of all filled slots so everything
            // downloads in one batch before any actor is built.
            for (int i = 0; i < _posList.Length; ++i)
            {
                var character = party.characterList[i];
                if (character == null)
                {
                    continue;
                }

                var descripter = new UnitAssetDescripter(party.characterList[i].master);
                assetNames.AddRange(descripter.ReferencedAssetNameList());
            }

            // On a download error the installer's error handler runs and no actor is built,
            // leaving _actors all null.
            yield return DownloadView.Download(assetNames);
            if (AssetInstaller.instance.error)
            {
                AssetInstaller.instance.OnError();
                yield break;
            }
            ScreenLock.ShowLoading();

            for (int i = 0; i < _posList.Length; ++i)
            {
                var character = party.characterList[i];
                if(null == character)
                {
                    continue;
                }

                Actor actor = null;
                // BuildActorSafe hands the actor back through a callback; the loop waits frame by
                // frame until it has been set.
                yield return ContentsManager.instance.BuildActorSafe(character.modelName, obj =>
                {
                    actor = obj;
                });
                while (null == actor)
                {
                    yield return null;
                }

                actor.Reset();

                actor.gameObject.transform.parent        = _posList[i].transform;
                actor.gameObject.transform.localPosition = Vector3.zero;
                actor.gameObject.transform.localScale    = Vector3.one * _modelScale;
                actor.Show();

                actor.Weapon(false);
                actor.Motion(ActorMotion.STAND, true, 0.0f, 0.0f, null, 0, true);
                actor.Shadow(true, _posList[i].transform.position.y);
                actor.Execute();

                // Added to _tasks so Execute ticks it every frame, and stored at the same index as
                // its anchor.
                _tasks.AddTask(actor);
                
                _actors[i] = actor;
            }

            ScreenLock.Hide();
        }

        /// <summary>
        /// Destroys the backdrop, detaches and releases each live actor, then clears every
        /// reference and the task list, so status becomes Pause and the next Load rebuilds.
        /// </summary>
        public void Destroy()
        {
            if(null == _bg)
            {
                return;
            }

            UnityEngine.Object.Destroy(_bg);

            if(null != _actors)
            {
                foreach(var actor in _actors)
                {
                    if(null == actor || null == actor.gameObject)
                    {
                        continue;
                    }
                    
                    actor.gameObject.transform.parent = null;
                    actor.Reset();
                    actor.Hide();
                    
                    ContentsManager.instance.Release(actor);
                }
            }

            _bg         = null;
            _animator   = null;
            _camera     = null;
            _posList    = null;
            _actors     = null;
            _tasks.Clear();
        }

        /// <summary>
        /// Fires the trigger and returns at once; it does nothing without a backdrop.
        /// </summary>
        public void TransitInstant(TransitType type)
        {
            if(null == _bg)
            {
                return;
            }

            _animator.SetTrigger(_animTable[type]);
        }

        /// <summary>
        /// Waits one frame after the trigger so the Animator can enter the new state, then waits
        /// until layer 0's normalizedTime reaches 1, the end of that state's first play.
        /// </summary>
        public IEnumerator TransitWait(TransitType type)
        {
            if(null == _bg)
            {
                yield break;
            }

            _animator.SetTrigger(_animTable[type]);
            yield return null;
            
            while(_animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1)
            {
                yield return null;
            }
        }

        /// <summary>
        /// Loads the backdrop with the current deck if needed; waitPrevStateEnd lets the current
        /// loop finish first, and waitNextStateEnd waits one frame and then for the new state's
        /// loop, passing progress to onUpdate.
        /// </summary>
        public IEnumerator Transit(TransitType type, bool waitPrevStateEnd = false, bool waitNextStateEnd = true, Action<float, float> onUpdate = null)
        {
            if(null == _bg)
            {
                yield return Load(UserDataProxy.instance.currentDeck);
            }

            if(waitPrevStateEnd)
            {
                yield return WaitCurrentState();
            }

            _animator.SetTrigger(_animTable[type]);

            if(waitNextStateEnd)
            {
                yield return null;
                yield return WaitCurrentState(onUpdate);
            }
        }

        /// <summary>
        /// Waits until normalizedTime passes the next whole number after its start, the end of the
        /// current loop; e.g. starting at 2.4, cur is 2 and the wait ends at 3.0. At 2.5 with a
        /// 4-second clip, onUpdate gets (2.5-2)*4 = 2 seconds and 4.
        /// </summary>
        IEnumerator WaitCurrentState(Action<float, float> onUpdate = null)
        {
            var begin = _animator.GetCurrentAnimatorStateInfo(0);
            var cur = (int)begin.normalizedTime;

            while(_animator.GetCurrentAnimatorStateInfo(0).normalizedTime - cur < 1)
            {
                if(null != onUpdate)
                {
                    var info = _animator.GetCurrentAnimatorStateInfo(0);
                    onUpdate((info.normalizedTime - cur) * info.length, info.length);
                }
                yield return null;
            }
        }

        public int priority
        {
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// Each frame the backdrop camera is pointed at the offscreen holder's current color buffer
        /// and its depth buffer, then the actors are ticked.
        /// </summary>
        public void Execute()
        {
            if (null != _camera)
            {
                _camera.SetTargetBuffers(OffScreenHolder.instance.current.colorBuffer,
                    OffScreenHolder.instance.depth.depthBuffer);
            }

            _tasks.Execute();
        }

        /// <summary>
        /// Reports Execute while a backdrop is loaded and Pause otherwise.
        /// </summary>
        public TaskStatus status
        {
            get
            {
                if(null != _bg)
                {
                    return TaskStatus.Execute;
                }

                return TaskStatus.Pause;
            }
        }
    }
}
