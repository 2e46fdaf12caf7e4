// The game's own input overlay: while any overlay is pushed, UI input is off.
using System.Collections.Generic;

namespace Engine.Platforms.Unity.NGUI.Animation
{
    public static class OverlayStack
    {
        private static readonly Stack<int> _depths = new Stack<int>();

        public static void Push(int depth)
        {
            _depths.Push(depth);
            UICameraSet.EnableUI(false);
        }

        public static void Pop()
        {
            if (0 < _depths.Count)
            {
                _depths.Pop();
                UICameraSet.EnableUI(true);
            }
        }
    }
}
