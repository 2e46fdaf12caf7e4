/*
 * Declares a handler for an NGUI list of cached item views. Each On...Action call registers a
 * callback and returns the handler, so registrations can be chained. Other members reorder items
 * from initializer data, scroll by ratio, position or item index, and report the top and bottom
 * edge of an item.
 */
using System;
using System.Collections.Generic;

namespace Engine.Platforms.Unity.NGUI
{
    using Vector2 = UnityEngine.Vector2;

    /// <summary>
    /// INITIALIZER is the per-item data type, passed to each item callback together with that
    /// item's view.
    /// </summary>
    public interface ICachedListHandler<INITIALIZER>
    {
        ICachedListHandler<INITIALIZER> OnAddAction(Action<InteractionView, INITIALIZER> action);
        ICachedListHandler<INITIALIZER> OnPressAction(Action<InteractionView, INITIALIZER> action);
        ICachedListHandler<INITIALIZER> OnTapAction(Action<InteractionView, INITIALIZER> action);
        ICachedListHandler<INITIALIZER> OnLongTapAction(Action<InteractionView, INITIALIZER> action);
        ICachedListHandler<INITIALIZER> OnReleaseAction(Action<InteractionView, INITIALIZER> action);
        ICachedListHandler<INITIALIZER> OnRemoveAction(Action<InteractionView, INITIALIZER> action);
        ICachedListHandler<INITIALIZER> OnScrollAction(Action<float> action);

        void Dispose();
        void Reorder(List<INITIALIZER> initializer);

        float positionRatio { get; }
        void ScrollByRatio(float ratio);
        void ScrollToDefault();
        float position { get;}
        void ScrollByPosition(float pos);
        void ScrollByItemIndex(int index);

        List<InteractionView> SortedItemList();

        void ModifyHeight(int height);

        float ItemTop(int index);
        float ItemBottom(int index);

    }
}
