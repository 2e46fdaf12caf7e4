using UnityEngine;
using Game.Battle.Utility;

namespace Game.Battle.Map.Path.AStar
{
    public class Node
    {
        /// <summary>
        /// f is expected to equal g plus h.
        /// </summary>
        public float f = 0;		// total cost/weight
        public float g = 0;		// current cost/weight
        public float h = 0;		// remaining cost/weight (estimated)
        public float costX = 0; // current cost (relite to the X axis of the grid)
        public float costY = 0; // current cost (relative to the Y axis of the grid)

        public bool visited = false;		// mark visited
        public bool closed = false;		// marks that processing is complete

        public IntVector2 parentPosition;	// parent cell in the grid
        public Node parentNode;        // parent tiles of the processed path

        // オブジェクトを踏める場合はtrue。
        // 踏めない場合はfalse。
        // trueの場合、オブジェクトを踏んでいるので、次のマスが塞がっている場合、進めない。
        // falseの場合、オブジェクトを踏んでいないので、次のマスにオブジェクトがいようと、次の次に進める可能性がある。
        // しかし、踏めない場合はムーバブルコストがマイナスになるのでやはりエントリー不可能。
        // 故に、!canStop&&!IsAllowEntry(type,false)の場合、エントリー不可能。
        public bool canStop = true;

        public Node()
        {

        }

        /// <summary>
        /// costX, costY, parentPosition and canStop are left unchanged by Reset.
        /// </summary>
        public void Reset()
        {
            f = 0;
            g = 0;
            h = 0;
            visited = false;
            closed = false;
            parentNode = null;
        }

    }
}
