/*
 * Holds two skill buttons as Slot1 and Slot2, forwards cost and MP to them, rotates the group to a
 * facing direction, and through SetAnim keeps at most one button's tween playing. After each tween
 * change a callback receives both buttons' animation states. Init must run before Set, SetAnim,
 * StopAnimAll or CheckBound, since they use the cached buttons.
 */
namespace Engine.Platforms.Unity.CrossPlatformInput
{
    using Game.Battle.Battler;
    using UnityEngine;
    using System;

    public class VirtualPadSkillButtonContainer : MonoBehaviour
    {
        [SerializeField]
        private VirtualPadSkillButton[] _buttons = null;

        private IVirtualPadSkillButton _skill1;
        private IVirtualPadSkillButton _skill2;

        private Action<SlotEnum> _onSelectSkill;
        private Action<bool, bool> _onChanegAnimationState;
        private BattlerProperty.Direction _dir;

        /// <summary>
        /// Needs at least two entries: index 0 becomes Slot1 and index 1 Slot2, and later entries
        /// are ignored; stopping the tweens makes both start idle.
        /// </summary>
        public void Init()
        {
            _skill1 = _buttons[0];
            _skill2 = _buttons[1];

            _skill1.Init(SlotEnum.Slot1);
            _skill2.Init(SlotEnum.Slot2);

            _skill1.StopTween();
            _skill2.StopTween();
        }

        private void Update()
        {
        }

        /// <summary>
        /// Both buttons get the same MP and seal flag, and the new callbacks replace the old ones.
        /// </summary>
        public void Set(Action<SlotEnum> onSelectSkill, Action<bool, bool> onChangeAnim, BattlerProperty.Direction dir, int mp,
            int skill1Cost, int skill1Type, int skill2Cost, int skill2Type, bool isBan)
        {

            _onSelectSkill = onSelectSkill;
            _onChanegAnimationState = onChangeAnim;
            _dir = dir;


            _skill1.Set(skill1Cost, mp, skill1Type, isBan);
            _skill2.Set(skill2Cost, mp, skill2Type, isBan);
        }

        public void OnSelectSkill(SlotEnum type)
        {
            if (_onSelectSkill != null)
            {
                _onSelectSkill(type);
            }
        }

        public void SetActive(bool enable)
        {
            gameObject.SetActive(enable);
        }

        /// <summary>
        /// Resetting to identity first means any direction other than the four leaves the group
        /// unrotated; clockwise order puts Right at -90° about z, Down at 180° and Left at 90°.
        /// </summary>
        public void SetDirection(BattlerProperty.Direction dir)
        {
            transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));

            // 時計回りに再配置する
            if (dir == BattlerProperty.Direction.Up)
            {
                transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
            }
            else if (dir == BattlerProperty.Direction.Right)
            {
                transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, -90f));
            }
            else if (dir == BattlerProperty.Direction.Down)
            {
                transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 180f));
            }
            else if (dir == BattlerProperty.Direction.Left)
            {
                transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 90f));
            }
        }

        /// <summary>
        /// Playing one slot stops the other, while stopping affects only the named slot; any other
        /// SlotEnum changes nothing but still notifies.
        /// </summary>
        public void SetAnim(SlotEnum type, bool play)
        {
            switch (type)
            {
                // こちらはスロット1に設定されているので、もう一方は反対にしなければいけない

                case SlotEnum.Slot1:
                    if (play)
                    {
                        _skill1.StartTween();
                        _skill2.StopTween();
                    }
                    else
                    {
                        _skill1.StopTween();
                    }
                    break;

                case SlotEnum.Slot2:
                    if (play)
                    {
                        _skill2.StartTween();
                        _skill1.StopTween();
                    }
                    else
                    {
                        _skill2.StopTween();
                    }
                    break;
            }

            NotifyAnimationState();
        }

        public void StopAnimAll()
        {
            _skill1.StopTween();
            _skill2.StopTween();

            NotifyAnimationState();
        }

        /// <summary>
        /// Sends (slot1, slot2), each read from its button's first tween; nothing is sent when no
        /// callback is set.
        /// </summary>
        private void NotifyAnimationState()
        {
            if (_onChanegAnimationState != null)
            {
                var skill1State = _skill1.GetAnimationState();
                var skill2State = _skill2.GetAnimationState();

                _onChanegAnimationState(skill1State, skill2State);
            }
        }

        /// <summary>
        /// Slots other than Slot1 and Slot2 always report false.
        /// </summary>
        public bool CheckBound(SlotEnum type, Vector3 point)
        {
            bool ret = false;

            switch (type)
            {
                case SlotEnum.Slot1:
                    ret = _skill1.CheckBound(point);
                    break;
                case SlotEnum.Slot2:
                    ret = _skill2.CheckBound(point);
                    break;
            }

            return ret;
        }
    }
}
