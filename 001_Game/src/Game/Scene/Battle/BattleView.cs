/*
 * Holds the battle scene's shared UI: the header, the footer, a container that parents HP bars and
 * damage popups, and overlays that block input. Awake hides all of it and turns both blocks off.
 * Start creates a TaskExecutor and registers the invisible-button tracking step, and Update runs
 * that executor every frame. ShowMenu and HideMenu add their header transitions to the same
 * executor, so they depend on Start having run. Bars and popups are created under container, so
 * the bulk methods can find them with GetComponentsInChildren, inactive ones included.
 */
using Engine.Common;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI;
using Game.Quest;
using Game.Studio;
using SceneTree;
using System.Collections;
using System;
using UnityEngine;

namespace Game.Scene.Battle
{
    /// <summary>
    /// バトルシーン共通
    /// </summary>
    public class BattleView : BaseBehaviour
    {
        public BattleHeaderView headerView;
        public BattleFooterView footerView;
        public GameObject container;
        public OnScreenNotify onScreenNotify;
        public InteractionView buttonBattleStart;
        /// <summary>
        /// Full-screen blocker; its active state is the value of isAllInputBlocked.
        /// </summary>
        [SerializeField] private InteractionView allInputBlock = default;
        /// <summary>
        /// Blocker behind isUserInputBlocked; it blocks only taps, and running coroutines continue.
        /// </summary>
        [SerializeField] private InteractionView userInputBlock = default;
        [SerializeField] private InteractionView invisibleButton = default;
        private TaskExecutor _executor;
        private Vector3 _invisibleButtonConstraintPosition;
        private System.Action _onUpdateInvisibleButton;

        /// <summary>
        /// ユーザー操作全てブロック。いわゆるconnectingと同じ。
        /// </summary>
        public bool isAllInputBlocked
        {
            set
            {
                // The getter uses isActiveAndEnabled, so it reads false whenever the overlay or
                // any of its parents is inactive, even if the setter last received true.
                allInputBlock.SetActive(value);
            }
            get
            {
                return allInputBlock.isActiveAndEnabled;
            }
        }

        /// <summary>
        /// バトル中のみブロック　ユーザー操作だけ常時ブロック　BGMや演出のCoroutineは止まらない。
        /// </summary>
        public bool isUserInputBlocked
        {
            set
            {
                userInputBlock.SetActive(value);
            }
            get
            {
                return userInputBlock.isActiveAndEnabled;
            }
        }

        /// <summary>
        /// 背面タップ用の透過Buttonを有効にする
        /// </summary>
        public void SetEnableInvisibleButton(bool enable, System.Action onUpdateInvisibleButton)
        {
            // Each call replaces the callback. Passing null clears it, because the tracking step
            // checks for null before calling it.
            invisibleButton.SetActive(enable);
            _onUpdateInvisibleButton = onUpdateInvisibleButton;
        }

        /// <summary>
        /// 背面タップ用Buttonを拘束する位置
        /// </summary>
        public Vector3 invisibleButtonConstraintPosition
        {
            get { return _invisibleButtonConstraintPosition; }
            set { _invisibleButtonConstraintPosition = value; }
        }

        /// <summary>
        /// 背面タップ用ボタンの位置をしていする位置へ動かし続ける
        /// </summary>
        private bool UpdateInvisibleButtonConstraint()
        {
            // Runs every frame through the executor, but does work only while the invisible button
            // is active. It projects the stored world position into the parent UIRoot's
            // coordinates using the active camera, moves the button there, and then calls the
            // callback.
            if (invisibleButton.gameObject.activeSelf)
            {
                var resource = CameraResourceFactory.instance.FetchActiveCamera();
                Vector3 pos = CameraExtension.WorldToUIPosition(resource.camera, GetComponentInParent<UIRoot>(), invisibleButtonConstraintPosition);
                invisibleButton.transform.localPosition = pos;

                if (_onUpdateInvisibleButton != null)
                {
                    _onUpdateInvisibleButton();
                }
            }

            // Returns false on every call, whether or not the button was moved.
            return false;
        }

        public IHPBar CreateUnitHPBar(Game.Battle.Battler.IBattler battler, Camera mainCamera, bool asSameTeam, Action<HPBar> onUpdate)
        {
            // The bar tracks the battler's actor transform and is parented under container, which
            // puts it in reach of SetActiveAllUnitHPBar and DestroyAllUnitHPBar.
            IHPBar bar = HPBar.Create(battler.ToStatusData(),
                                             battler.controller.actor.transform,
                                             mainCamera,
                                             container.gameObject.transform,
                                             asSameTeam,
                                             onUpdate);
            return bar;
        }

        public void SetActiveAllUnitHPBar(bool enable)
        {
            // Passing true includes inactive bars, so bars that are hidden or faded are switched
            // as well.
            var bars = container.GetComponentsInChildren<HPBar>(true);
            foreach (var bar in bars)
            {
                bar.SetActive(enable);
            }
        }

        public void DestroyAllUnitHPBar()
        {
            var bars = container.GetComponentsInChildren<HPBar>(true);
            // Walks the fetched array from last to first; HPBar.Destroy removes each object at
            // once with DestroyImmediate.
            for (int i = bars.Length - 1; i >= 0; i--)
            {
                bars[i].Destroy();
            }
        }

        /// <summary>
        /// HP Damage表示
        /// </summary>
        public void ShowHPDamage(Camera camera, int damage, UnityEngine.Transform constraint, Vector3 offset)
        {
            // Every popup is drawn in white and parented under container, so DestroyAllDamage can
            // find it later.
            PopupDamage.CreateHPDamage(camera, damage, Color.white, constraint, offset, container.transform);
        }

        /// <summary>
        /// HP 回復表示
        /// </summary>
        public void ShowHPHeal(Camera camera, int damage, UnityEngine.Transform constraint, Vector3 offset)
        {
            PopupDamage.CreateHPHeal(camera, damage, Color.white, constraint, offset, container.transform);
        }

        /// <summary>
        /// MPDamage表示
        /// </summary>
        /// <param name="damage"></param>
        public void ShowMPDamage(Camera camera, int damage, UnityEngine.Transform constraint, Vector3 offset)
        {
            PopupDamage.CreateMPDamage(camera, damage, Color.white, constraint, offset, container.transform);
        }

        /// <summary>
        /// MP 回復表示
        /// </summary>
        /// <param name="damage"></param>
        public void ShowMPHeal(Camera camera, int damage, UnityEngine.Transform constraint, Vector3 offset)
        {
            PopupDamage.CreateMPHeal(camera, damage, Color.white, constraint, offset, container.transform);
        }

        /// <summary>
        /// MISS表示
        /// </summary>
        /// <param name="constraint">表示に使う座標</param>
        public void ShowMiss(Camera camera, UnityEngine.Transform constraint, Vector3 offset, Vector3 offset2d)
        {
            PopupDamage.CreateMiss(camera, constraint, offset, offset2d, container.transform);
        }

        /// <summary>
        /// Critical表示
        /// </summary>
        /// <param name="constraint">表示に使う座標</param>
        public void ShowCritical(Camera camera, UnityEngine.Transform constraint, Vector3 offset, Vector3 offset2d)
        {
            PopupDamage.CreateCritical(camera, constraint, offset, offset2d, container.transform);
        }

        /// <summary>
        /// Weak表示
        /// </summary>
        /// <param name="constraint">表示に使う座標</param>
        public void ShowWeak(Camera camera, UnityEngine.Transform constraint, Vector3 offset, Vector3 offset2d)
        {
            PopupDamage.CreateWeak(camera, constraint, offset, offset2d, container.transform);
        }

        /// <summary>
        /// text表示
        /// </summary>
        /// <param name="constraint">表示に使う座標</param>
        public void ShowText(Camera camera, UnityEngine.Transform constraint, Vector3 offset, Vector3 offset2d, string text, Color color, Color outlineColor, float duration, float up = 0f)
        {
            // The caller supplies the text, both colors and the duration; up defaults to 0.
            PopupDamage.Create(camera, text, color, outlineColor, constraint, offset, offset2d, duration, container.transform, 50, up);
        }

        /// <summary>
        /// ダメージポップアップを削除する
        /// </summary>
        public void DestroyAllDamage()
        {
            // Uses the same inactive-inclusive search and backward walk as DestroyAllUnitHPBar,
            // here over popups.
            var bars = container.GetComponentsInChildren<PopupDamage>(true);
            for (int i = bars.Length - 1; i >= 0; i--)
            {
                bars[i].Destroy();
            }
        }


        public IEnumerator LoadAssets(string[] charaImages)
        {
            // キャラクタのアイコンを先に読み込む
            yield return footerView.unitStatusView.LoadAssets(charaImages);
        }


        /// <summary>
        /// UIを表示するとともにトランジションを開始する
        /// </summary>
        public void ShowMenu()
        {
            headerView.SetActive(true);
            footerView.SetActive(true);
            container.SetActive(true);
            // Depends on _executor, which Start creates. The header's show transition runs as a
            // coroutine task that Update advances each frame.
            _executor.AddTask(new CoroutineTask(headerView.ShowTransition(), 0));
        }

        /// <summary>
        /// UIを非表示にするトランジションを行う
        /// </summary>
        public void HideMenu()
        {
            // The footer and container disappear at once, but the header is deactivated only in
            // the callback at the end of its hide transition, so it stays visible while it
            // animates out.
            footerView.SetActive(false);
            container.SetActive(false);
            _executor.AddTask(new CoroutineTask(headerView.HideTransition(() => {
                headerView.SetActive(false);
            }), 0));
        }

        public void SetActive(bool active)
        {
            // Switches all three parts at once with no transition, unlike ShowMenu and HideMenu.
            footerView.SetActive(active);
            headerView.SetActive(active);
            container.SetActive(active);
        }

        public void SetStatusWindowPosition(bool down)
        {
            // Passing true sets the footer's offset flag and hides its end action; passing false
            // clears the flag and shows the end action.
            footerView.offsetDown = down;
            footerView.ShowEndAction(!down);
        }

        //------------------------------------------------
        // private
        private void Awake()
        {
            // Starts with the whole UI hidden, neither input block active, and the battle start
            // button hidden until something shows it.
            SetActive(false);
            isAllInputBlocked = false;
            isUserInputBlocked = false;

            buttonBattleStart.gameObject.SetActive(false);
        }

        private void Start()
        {
            // Created here rather than in Awake, so calling ShowMenu or HideMenu before Start
            // would reach a null executor.
            _executor = new TaskExecutor();
            _executor.AddTask(new Task(UpdateInvisibleButtonConstraint));
        }

        /// <summary>
        /// Update.
        /// </summary>
        private void Update()
        {
            // Advances every queued task once per frame, including the button-tracking step and
            // any header transitions.
            _executor.Execute();
        }

        /// <summary>
        /// 戻る操作で一つ上のシーンに戻る
        /// </summary>
        private void OnTapBack(InteractionView btn)
        {
            // Moves one level up in the scene tree.
            SingletonBehaviour<SceneProcessor>.instance.Goto("..");
        }
    }
}
