/*
 * A floating HP bar that follows a battler in screen space. Create loads and instantiates the
 * prefab, and Init stores the data, the owner transform and the per-frame callback, parents the
 * bar and draws the first status. Each Update moves the bar over the owner through Display, which
 * also cycles the continuous-state icon, and then calls the callback. UpdateStatus animates the
 * gauge from the value currently shown to the new HP, or sets it at once when immediate is true.
 * On death it fades every widget out over two seconds, and on revival it restores them. The HP
 * tween and the death fade share _tween, so starting one stops the other.
 */
using DG.Tweening;
using Engine.Common;
using Game.Battle.Battler;
using Game.Quest;
using Game.Studio;
using Master;
using Master.Entity;
using System;
using Test.Scene.UI.Battle;
using UnityEngine;

namespace Game.Scene.Battle
{
    /// <summary>
    /// 共通コンポーネント：HPBar
    /// </summary>
    public class HPBar : MonoBehaviour, IHPBar
    {
        [SerializeField] UISlider _hpGauge = default;
        [SerializeField] UILabel _hpValue = default;
        [SerializeField]
        private TargetIcon _targetIcon;
        [SerializeField] UILabel _autoSkillPlusCount = default;
        [SerializeField] UILabel _autoSkillMinusCount = default;
        [SerializeField] UISprite _spriteHPBar = default;
        [SerializeField] UISprite _autoSkillPlusIcon = default;
        [SerializeField] UISprite _autoSkillMinusIcon = default;
        [SerializeField] UISprite _iconBaff = default;
        [SerializeField] UISprite _iconDebaff = default;
        [SerializeField] UISprite _iconContinuousState = default;
        [SerializeField] UISprite _iconRole = default;
        [SerializeField] UILabel _name = default;
        [SerializeField] UILabel _debug = default;

        private UnitStatusCellData _data;
        private Transform _owner;
        private UIRoot _root;
        private Camera _camera;
        private Tweener _tween;
        int baff;
        int debaff;
        /// <summary>
        /// A world-space lift of 0.8 on Y, added to the owner's position before projection so the
        /// bar sits above the unit.
        /// </summary>
        private Vector3 _displayOffset = new Vector3(0f, 0.8f, 0f);

        public static IHPBar Create(
            UnitStatusCellData data,
            UnityEngine.Transform target,
            UnityEngine.Camera camera,
            UnityEngine.Transform parent,
            bool asSameTeam,
            Action<HPBar> onUpdate
            )
        {
            // Loads the prefab as a GameObject and instantiates its HPBar component.
            var resource = UnityEngine.Resources.Load("Scene/UI/HPBar") as GameObject;
            var comp = resource.GetComponent<HPBar>();
            var instance = UnityEngine.Object.Instantiate(comp);
            instance.Init(data, target, camera, parent, asSameTeam, onUpdate);
            return instance;
        }

        public Vector3 displlayOffset
        {
            get { return _displayOffset; }
            set { _displayOffset = value; }
        }

        public ITargetIcon targetIcon { get { return _targetIcon; } }

        /// <summary>
        /// Declared without new, this hides Object.name, so reading name through an HPBar reference
        /// returns the label text rather than the object name.
        /// </summary>
        public string name
        {
            get { return _name.text; }
            set { _name.text = value; }
        }

        private void Init(
            UnitStatusCellData data,
            Transform owner,
            UnityEngine.Camera camera,
            UnityEngine.Transform parent,
            bool asSameTeam,
            Action<HPBar> onUpdate)
        {
            // _data must be set before UpdateStatus below, because UpdateStatus reads the previous
            // data's hpMax. Here both are the same data, so the first call tweens from the prefab
            // gauge's value times hpMax.
            _data = data;
            _owner = owner;
            _camera = camera;
            // Update calls this callback without a null check, so onUpdate must not be null.
            _onUpdate = onUpdate;
            _hpValue.enabled = false;
            _debug.enabled = false;

            // Assigning parent keeps the world position, so scale is reset to one and Display
            // places the bar next.
            transform.parent = parent;
            transform.localScale = Vector3.one;

            SetActive(true);
            Display(_owner.localPosition);
            UpdateStatus(_data);
            _targetIcon.Init();

            // Team membership chooses between the two bar sprites.
            if (asSameTeam)
            {
                _spriteHPBar.spriteName = "gage_s_hp_bar1";
            }
            else
            {
                _spriteHPBar.spriteName = "gage_s_hp_bar2";
            }
            _iconDebaff.enabled = false;
            _iconBaff.enabled = false;
            _autoSkillPlusIcon.gameObject.SetActive(false);
            _autoSkillMinusIcon.gameObject.SetActive(false);
            _name.text = string.Empty;
        }

        void Start()
        {
        }

        // Update is called once per frame
        void Update()
        {
            // Stops tracking once the owner has been destroyed, because Unity's null check returns
            // true for destroyed objects.
            if (_owner == null) return;

            Display(_owner.transform.localPosition);
            _onUpdate(this);
        }

        public void SetActive(bool enable)
        {
            gameObject.SetActive(enable);
        }

        /// <summary>
        ///　対象の位置に合わせて場所を動かして表示を継続する
        /// </summary>
        public void Display(Vector3 position)
        {
            // The UIRoot is looked up on the first Display, after Init has parented the bar, and
            // then cached.
            if (_root == null)
            {
                _root = GetComponentInParent<UIRoot>();
            }
            var resource = CameraResourceFactory.instance.FetchActiveCamera();
            transform.localPosition = CameraExtension.WorldToUIPosition(resource.camera, _root, position + _displayOffset);
            UpdateContinuousStateIcon();
        }


        private int _continuousIconIndex;
        private float _continuousIconChangeWait;
        private const float CONTINUOUS_ICON_CHANGE_TIME = 1.0f;
        private Action<HPBar> _onUpdate;

        /// <summary>
        /// The cycling interval is CONTINUOUS_ICON_CHANGE_TIME. For example, with two states and
        /// the timer starting at 0, icon 0 appears on the first frame, icon 1 after one second,
        /// then icon 0 again.
        /// </summary>
        private void UpdateContinuousStateIcon()
        {
            if (_data == null)
            {
                return;
            }
            _iconContinuousState.enabled = _data.continuousStateList.Length > 0;
            if (_iconContinuousState.enabled)
            {
                _continuousIconChangeWait -= Time.deltaTime;
                if (_continuousIconChangeWait <= 0f)
                {
                    _continuousIconChangeWait = CONTINUOUS_ICON_CHANGE_TIME;

                    // Wraps before indexing, which covers both the step past the last icon and a
                    // list that has become shorter.
                    if (_continuousIconIndex >= _data.continuousStateList.Length)
                    {
                        _continuousIconIndex = 0;
                    }
                    _iconContinuousState.spriteName = _data.continuousStateList[_continuousIconIndex++].state.iconName;
                }
            }
            else
            {
                _continuousIconChangeWait = 0f;
                _continuousIconIndex = 0;
            }
        }

        public void UpdateStatus(UnitStatusCellData data, bool immediate = false)
        {
            // The starting value comes from the gauge fraction on screen times the old hpMax. For
            // example, a gauge at 0.5 with hpMax 200 gives 100; a new hp of 60 then tweens from
            // 100 to 60 over 0.333 s.
            float hpold = _hpGauge.value * _data.hpMax;
            _data = data;
            _iconRole.spriteName = _data.roleIconName;
            if (immediate)
            {
                if (_tween != null)
                {
                    // Kill(true) finishes the running tween and runs its OnComplete before the
                    // values are set directly.
                    _tween.Kill(true);
                    _tween = null;
                }
                _hpGauge.value = Mathf.Clamp01((float)_data.hp / (float)_data.hpMax);
                _hpValue.text = _data.hp + "/" + _data.hpMax;
            }
            else
            {
                if (_tween != null)
                {
                    // Kill(false) stops the previous tween without completing it, so the new tween
                    // continues from the value shown now.
                    _tween.Kill(false);
                    _tween = null;
                }
                _tween = DOTween.To(pNewValue =>
                    {
                        _hpGauge.value = Mathf.Clamp01(pNewValue / _data.hpMax);
                        // The label truncates the tweened value to an integer, so 99.7 shows as
                        // 99.
                        _hpValue.text = ((int)pNewValue) + "/" + _data.hpMax;
                    }, hpold, _data.hp, 0.333f).OnComplete(() =>
                    {
                        _hpGauge.value = Mathf.Clamp01((float)_data.hp / (float)_data.hpMax);
                        _hpValue.text = _data.hp + "/" + _data.hpMax;
                    });
            }

            // The bar is deactivated first, and then OnDead completes the HP tween that was just
            // started and begins the fade.
            if (_data.isDead)
            {
                SetActive(false);
                OnDead();
            }
            else
            {
                // Revives only a bar that is inactive while its unit is alive.
                if (gameObject.activeSelf == false)
                {
                    OnRevive();
                }
            }
            _debug.text = string.Empty;
        }


        /// <summary>
        /// BAFF、DEBAFFアニメーション
        /// </summary>
        public void ShowBuffAnim(bool isAdd, bool isDebaff, float delay, string iconName)
        {
        }

        /// <summary>
        /// 向き補正したFIGUREの回転処理
        /// </summary>
        public void ShowRotateArrow(bool show)
        {
        }

        public void Destroy()
        {
            // Removes the object immediately instead of at the end of the frame.
            UnityEngine.Object.DestroyImmediate(gameObject);
        }

        // 死亡時にHPBarをフェードアウトする
        private void OnDead()
        {
            if (_tween != null)
            {
                _tween.Kill(true);
                _tween = null;
            }
            // Fades the alpha of every UIWidget, inactive ones included, from 1 to 0 over 2 s
            // while keeping each color's RGB, and then deactivates the object.
            _tween = DOTween.To(pNewValue =>
            {
                foreach (var item in GetComponentsInChildren<UIWidget>(true))
                {
                    item.color = new Color(item.color.r, item.color.g, item.color.b, Mathf.Clamp01(pNewValue));
                }
            }, Color.white.a, 0f, 2f)
            .OnComplete(() =>
            {
                gameObject.SetActive(false);
            });
        }

        private void OnRevive()
        {
            SetActive(true);
            // Sets every widget back to full alpha after a fade.
            foreach (var item in GetComponentsInChildren<UIWidget>(true))
            {
                item.color = new Color(item.color.r, item.color.g, item.color.b, 1f);
            }
        }
    }
}
