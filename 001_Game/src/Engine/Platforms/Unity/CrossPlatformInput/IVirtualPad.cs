/*
 * Declares an on-screen virtual pad with analog or digital modes, input thresholds, tap, press,
 * release and drag callbacks, and a current state. The second interface declares skill buttons
 * bound to a pad slot.
 */
using Engine.Common;
using System;
using UnityEngine;

namespace Engine.Platforms.Unity.CrossPlatformInput
{
    public interface IVirtualPad
    {
        //--セットアップ
        bool enable { get; set; }
        /// <summary>
        /// visible is write-only, so callers can show or hide the pad but cannot read that setting
        /// back.
        /// </summary>
        bool visible { set; }

        VirtualPadState state { get; }

        VirtualPadMode mode { get; set; }
        float padInputThreshold { get; set; }
        float actionInputThreshold { get; set; }

        SlotEnum type { get; }
        
        Vector2 position { get; }

        Action onTappedAction { get; set; }
        Action onPressedAction { get; set; }
        Action onReleasedAction { get; set; }
        Action<Vector2> onDragAction { get; set; }

    }

    public enum SlotEnum
    {
        /// <summary>
        /// Invalid is 0, so a SlotEnum field that is never assigned defaults to Invalid.
        /// </summary>
        Invalid = 0,
        Slot1 = 1,
        Slot2 = 2,
    }

    public enum VirtualPadMode
    {
        Analog = 0,
        DigitalArrow = 1,
        DigitalStick = 2,
    }

    public enum VirtualPadState
    {
        Disable = 0,
        Tapped = 1,
        Dragging = 2,
    }
}


namespace Engine.Platforms.Unity.CrossPlatformInput
{
    public interface IVirtualPadSkillButton
    {
        SlotEnum slot { get; }
        void Init(SlotEnum slot);
        void StartTween();
        void StopTween();
        bool GetAnimationState();
        bool CheckBound(Vector3 point);
        void Set(int cost, int mp, int skillType, bool isBan);
    }
}
