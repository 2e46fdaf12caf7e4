/*
 * Displays one character as a 3D model rendered to a UI texture, with name, role and rarity icons
 * and a button that opens a detail dialog. Init creates the TaskExecutor that Update advances each
 * frame. SetModel refreshes the label and icons at once and queues LoadCharacter, which builds the
 * actor through ContentsManager, swaps it in for the previous one and hands it to the texture
 * presenter. Clear releases the current actor and also runs on destroy. Init must run before
 * SetModel, which queues its load on _te.
 */
using System.Collections;
using Engine.Common;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI;
using Engine.Platforms.Unity.NGUI.Dialog;
using Game;
using Game.Model;
using Game.Model.Proxy;
using Game.Studio;
using Game.Scene.UI;
using UnityEngine;
using System.Collections.Generic;

namespace Game.Scene.Chara
{
    public class CharacterView : ContentsView
    {
        [SerializeField] private GameObject _nameBar;
        [SerializeField] private UILabel _name;
        [SerializeField] private Transform _roleAnchor;
        [SerializeField] private Transform _rarityAnchor;
        [SerializeField] private Transform _actorAnchor;
        [SerializeField] private UISprite _actorShadow;
        [SerializeField] private UI3DModelPresenter _actorTexture;
        [SerializeField] private InteractionView _buttonDetail;

        /// <summary>
        /// Last model passed to SetModel; the detail button fetches it again by userUnitId.
        /// </summary>
        private UserCharacterProxy _model;

        private RarityIconView _rarityIconView;
        private RoleIconView _roleIconView;

        /// <summary>
        /// Actor currently shown; LoadCharacter replaces it and Clear releases it.
        /// </summary>
        private Actor _actor;
        /// <summary>
        /// Created in Init and driven by Update; it carries both the load coroutine and the current
        /// actor as tasks.
        /// </summary>
        private TaskExecutor _te;

        /// <summary> キャラクター詳細 </summary>
        CharacterDetailView _characterDetailView;

        public UITexture actorTex
        {
            get { return _actorTexture.texture; }
        }

        /// <summary> 初期化. </summary>
        public void Init()
        {
            _te = new TaskExecutor();
            _buttonDetail.ClearAction();
            // Expects both _model and _actor to be set. The proxy is fetched again so the dialog
            // gets the shared proxy for that unit id.
            _buttonDetail.tappedAction += (_) =>
            {
                _model = Singleton<UserDataProxy>.instance.GetUserCharacterProxy(_model.userUnitId);
                _characterDetailView = CharacterDetailView.Create();
                _characterDetailView.Initialize(_model);
                SingletonBehaviour<DialogStack>.instance.PushInstance(
                    _characterDetailView, (res) =>
                    {
                        // When the dialog closes, it is popped and the actor is reactivated in its
                        // idle motion.
                        SingletonBehaviour<DialogStack>.instance.Pop();
                        _actor.gameObject.SetActive(true);
                        _actor.Motion(ActorMotion.IDLE, true);
                    });
            };

            System.Action initPresenter = () =>
            {
                _actorTexture.Init(0.7f);
            };
            initPresenter();
        }

        /// <summary> 表示の更新. </summary>
        public void SetModel(UserCharacterProxy model, System.Action onEnd = null)
        {
            // A null model is ignored, and the previous display and actor stay as they were.
            if (model == null)
            {
                return;
            }

            _model = model;

            // キャラ名
            _name.text = _model.name;  // キャラ名は初回ロードから表示

            // ロール
            {
                if (null != _roleAnchor)
                {
                    // Icons are created on the first call and updated in place after that, so
                    // repeated SetModel calls add no extra icons; a missing anchor skips that
                    // icon.
                    if (_roleIconView == null)
                    {
                        _roleIconView = RoleIconView.Create(_model, _roleAnchor, 166, 3f);
                    }
                    else
                    {
                        _roleIconView.UpdateIcon(_model);
                    }
                }
            }

            // レアリティ
            {
                if (null != _rarityAnchor)
                {
                    if (_rarityIconView == null)
                    {
                        _rarityIconView = RarityIconView.Create(_model.master, _rarityAnchor, 164, 1f, false);
                    }
                    else
                    {
                        _rarityIconView.UpdateRarity(_model.master);
                    }
                }
            }

            // Loading runs on _te, so it advances only while Update runs; onEnd fires once the
            // load step has finished.
            _te.AddTask(new Engine.Platforms.Unity.CoroutineTask(LoadCharacter(onEnd)));
        }

        #region 非同期ロードシステム

        IEnumerator LoadActor(System.Action<Game.Studio.Actor> onFinish = null)
        {
            Game.Studio.Actor actor = null;

            var isDone = false;
            // The callback hides the actor and sets the flag; the loop then waits one frame at a
            // time until the flag is set.
            var state = Singleton<ContentsManager>.instance.BuildActor(_model.modelName, (Game.Studio.Actor obj) => { actor = obj; actor.Hide(); isDone = true; });
            while (!isDone)
            {
                yield return null;
            }

            if (onFinish != null)
            {
                onFinish(actor);
            }
        }

        IEnumerator LoadCharacter(System.Action onEnd = null)
        {
            if (_model == null)
            {
                yield return null;
            }

            yield return LoadActor(newActor =>
            {
                // Unity's null check is true once this object has been destroyed, so the freshly
                // built actor is released rather than kept.
                if (null == gameObject)
                {
                    // 破壊済みは捨てる
                    Singleton<ContentsManager>.instance.Release(newActor);
                    return;
                }

                // When no actor was built, the old actor object is kept but detached and
                // deactivated.
                if (newActor == null)
                {
                    if (_actor != null)
                    {
                        _actor.transform.parent = null;
                        _actor.gameObject.SetActive(false);
                    }
                    return;
                }

                // The previous actor is released before the new one is attached, so only one is
                // held at a time.
                _te.RemoveTask(_actor);
                Clear();

                _actor = newActor;

                _actor.transform.ResetTo(_actorAnchor);

                _actor.gameObject.SetActive(true);
                _actor.Motion(ActorMotion.IDLE, true);
                _actor.Show();

                _te.AddTask(_actor);

                // Show後に取得すること（子Actorがいる場合に取得できないため）
                foreach (var t in _actor.gameObject.GetComponentsInChildren<Transform>())
                {
                    t.gameObject.layer = gameObject.layer;
                }

                // テクスチャ生成と格納
                _actorTexture.SetModel(_actor, Constants.viewTransitDuration);
            });

            // Runs after the callback whichever branch it took, including the one where no actor
            // was built.
            if (onEnd != null)
            {
                onEnd();
            }
        }

        public void Clear()
        {
            if (_actor != null)
            {
                // The actor is removed from the presenter and the task list before release, so
                // neither works on it afterwards.
                _actorTexture.RemoveModel(_actor);
                _te.RemoveTask(_actor);
                _actor.Hide();
                _actor.transform.parent = null;
                Singleton<ContentsManager>.instance.Release(_actor);
                Singleton<ContentsManager>.instance.Dispose();

                // Hide時にぜんぶのレイヤーを変えているために、戻す処理
                foreach (var t in _actor.gameObject.GetComponentsInChildren<Transform>())
                {
                    t.gameObject.layer = 0;
                }
                _actor = null;
            }
        }

        #endregion

        void Update()
        {
            if (_te != null)
            {
                _te.Execute();
            }
        }

        void OnDestroy()
        {
            Clear();
        }
    }
}
