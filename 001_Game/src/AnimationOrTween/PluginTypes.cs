/*
 * Declares shared enums and a delegate that carry no behavior of their own. They cover toolbar and
 * transition-edge positions for a web view and, under AnimationOrTween, playback direction, enable
 * and disable conditions, and UI event triggers.
 */
using UnityEngine;

public delegate void SROptionsPropertyChanged(object sender, string propertyName);

public enum UniWebViewToolbarPosition
{
    Top = 0,
    Bottom = 1,
}

public enum UniWebViewTransitionEdge
{
    None = 0,
    Top = 1,
    Left = 2,
    Bottom = 3,
    Right = 4,
}

namespace AnimationOrTween
{
    public enum Direction
    {
        Reverse = -1,
        Toggle = 0,
        Forward = 1,
    }

    public enum EnableCondition
    {
        DoNothing = 0,
        EnableThenPlay,
        IgnoreDisabledState,
    }

    public enum DisableCondition
    {
        /// <summary>
        /// These values mirror Direction: -1 pairs with Reverse, 1 with Forward, and 0 with
        /// neither.
        /// </summary>
        DisableAfterReverse = -1,
        DoNotDisable = 0,
        DisableAfterForward = 1,
    }

    public enum Trigger
    {
        OnClick,
        OnHover,
        OnPress,
        OnHoverTrue,
        OnHoverFalse,
        OnPressTrue,
        OnPressFalse,
        OnActivate,
        OnActivateTrue,
        OnActivateFalse,
        OnDoubleClick,
        OnSelect,
        OnSelectTrue,
        OnSelectFalse,
    }
}
