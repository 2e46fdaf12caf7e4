/*
 * Shows one skill slot's button: whether it is usable from cost and MP, a sealed state, a hit test
 * against its box collider, and tween animations for a selected look. Init must run first, since
 * it caches the collider and tweens; Set rebuilds the look from scratch on each call.
 */
namespace Engine.Platforms.Unity.CrossPlatformInput
{
    using System;
    using Engine.Platforms.Unity.NGUI;
    using UnityEngine;

    public class VirtualPadSkillButton : MonoBehaviour, IVirtualPadSkillButton
    {
        [SerializeField]
        private UILabel _labelCoolingTime = null;

        [SerializeField]
        private GameObject _iconActive = null;

        [SerializeField]
        private GameObject _iconCoolingTime = null;

        [SerializeField]
        private UISprite _imgSkillType = null;

        // 所属する場所のタイプ
        private SlotEnum _slot;
        public SlotEnum slot
        {
            get
            {
                return _slot;
            }
        }

        // 当たり判定
        private BoxCollider _collider;

        // スキルボタンを選択するために必要なTweenアニメーション
        private UITweener[] _skillTween;

        private int _cost;
        private int _mp;

        private void Start()
        {
        }

        private void Update()
        {
        }

        /// <summary>
        /// Tweens come from the collider's own object and its active children.
        /// </summary>
        public void Init(SlotEnum slot)
        {
            _slot = slot;
            _collider = gameObject.GetComponent<BoxCollider>();
            _skillTween = _collider.gameObject.GetComponentsInChildren<UITweener>();
        }

        /// <summary>
        /// Only tweens that are not already active and enabled restart, so a playing one is not
        /// reset; each restarts from the beginning, playing forward.
        /// </summary>
        public void StartTween()
        {
            foreach (var tween in _skillTween)
            {
                if (!tween.isActiveAndEnabled)
                {
                    tween.enabled = false;
                    tween.ResetToBeginning();
                    tween.Play(true);
                }
            }
        }

        public void StopTween()
        {
            foreach (var tween in _skillTween)
            {
                tween.ResetToBeginning();
                tween.enabled = false;
            }
        }

        /// <summary>
        /// Reports only the first tween; it is false when there are none.
        /// </summary>
        public bool GetAnimationState()
        {
            return _skillTween.Length > 0 && _skillTween[0].isActiveAndEnabled;
        }

        // 指定したPointが当たっているかどうかを判定
        public bool CheckBound(Vector3 point)
        {
            bool ret = false;
            if (_collider.bounds.Contains(point))
            {
                ret = true;
            }
            return ret;
        }

        // スキルの発動条件を設定する
        // 条件によってボタンの見た目を変更するため
        public void Set(int cost, int mp, int skillType, bool isBan)
        {
            this._cost = cost;
            this._mp = mp;

            _iconActive.SetActive(false);
            _iconCoolingTime.SetActive(false);

            _collider.enabled = false;

            if (isBan)
            {
                _iconCoolingTime.SetActive(true);
                _labelCoolingTime.text = "封印";
            }
            else if (this._cost <= this._mp)
            {
                switch (skillType)
                {
                    case 1:
                        this._imgSkillType.spriteName = "vpad_pp_sk2_on2";
                        break;

                    default:
                        this._imgSkillType.spriteName = "vpad_pp_sk2_on1";
                        break;
                }
                _collider.enabled = true;
                _labelCoolingTime.text = string.Empty;
                _iconActive.SetActive(true);
            }
            else
            {
                _iconCoolingTime.SetActive(true);
                _labelCoolingTime.text = this._mp + "/" + this._cost;
            }
        }
    }
}
