/*
 * Finds a chain of targets from the starting target to a target on the basis battler's cell, where
 * each link is a target on a neighbouring cell (left, right, up or down). The result is the
 * penetration resistance summed along the chain. A depth-first search records the first chain it
 * finds in a static total, and once that total is set every pending branch stops.
 * CheckPenetrationRegist returns -1 when no chain is found within the depth limit.
 */
using Game.Battle.Battler;
using Game.Battle.Utility;

namespace Game.Battle.Controller
{
    public class BattlePenetrationChecker
    {
        /// <summary>
        /// Shared by the recursion. It is reset to -1 at the start of each check, and a value of 0
        /// or more means a chain was found.
        /// </summary>
        static private int _penetrationRegistTotal;

        public BattlePenetrationChecker()
        {
        }

        /// <summary>
        /// Returns the index of the first target on cell (x,y), or -1 if there is none.
        /// </summary>
        static private int _FindPenetrationNeighbor(BattleInstance bi, BattlerPointer[] targets, int x, int y)
        {
            int found = -1;
            for (int n = 0; n < targets.Length; ++n)
            {
                IBattler neighborIBattler = bi.PointerToBattler(targets[n]);
                if (neighborIBattler.controller.cellPos.x == x
                    && neighborIBattler.controller.cellPos.y == y)
                {
                    found = n;
                    break;
                }
            }

            return found;
        }

        static private void _CalculatePenetrationDepth(BattleInstance bi, IBattler basis, BattlerPointer[] targets, int targetIndex, int regist, int[] dirty, int depth)
        {
            // Stops chains longer than 33 steps.
            if (32 < depth)
            {
                return;
            }

            // Once any branch has found a chain, all remaining branches return.
            if (0 <= _penetrationRegistTotal)
            {
                return;
            }

            if (targetIndex < 0)
            {
                return;
            }

            BattlerPointer targetPointer = targets[targetIndex];

            // Marks targets on the current chain so that the search cannot loop back onto them.
            if (1 == dirty[targetIndex])
            {
                return;
            }

            dirty[targetIndex] = 1;

            IBattler target = bi.PointerToBattler(targetPointer);
            regist += target.unit.param_penetration_regist_rate;

            // Trace: the start target has rate 5, so regist starts at -5 and becomes 0 here. A
            // neighbour B with rate 3 is entered with 0 + 1 and reaches 4; if B stands on the
            // basis cell, the total is 4.
            if (target.controller.cellPos == basis.controller.cellPos)
            {
                _penetrationRegistTotal = regist;
            }
            else
            {
                // The neighbours are tried in the order x-1, x+1, y-1, y+1, and each step adds 1
                // to the sum.
                _CalculatePenetrationDepth(bi, basis
                    , targets, _FindPenetrationNeighbor(bi, targets, target.controller.cellPos.x - 1, target.controller.cellPos.y), regist + 1, dirty, depth + 1);
                _CalculatePenetrationDepth(bi, basis
                    , targets, _FindPenetrationNeighbor(bi, targets, target.controller.cellPos.x + 1, target.controller.cellPos.y), regist + 1, dirty, depth + 1);
                _CalculatePenetrationDepth(bi, basis
                    , targets, _FindPenetrationNeighbor(bi, targets, target.controller.cellPos.x, target.controller.cellPos.y - 1), regist + 1, dirty, depth + 1);
                _CalculatePenetrationDepth(bi, basis
                    , targets, _FindPenetrationNeighbor(bi, targets, target.controller.cellPos.x, target.controller.cellPos.y + 1), regist + 1, dirty, depth + 1);
            }

            // The mark is removed on the way back, so another chain may pass through this target.
            dirty[targetIndex] = 0;
        }

        static public int CheckPenetrationRegist(BattleInstance bi, IBattler basis, BattlerPointer[] targets, int targetIndex)
        {
            int[] dirty = new int[targets.Length];
            for (int n = 0; n < targets.Length; ++n)
            {
                dirty[n] = 0;
            }

            _penetrationRegistTotal = -1;
            int depth = 0;
            // The starting target's own rate is passed as a negative, so it cancels when that
            // target is first visited.
            _CalculatePenetrationDepth(bi, basis, targets, targetIndex, -bi.PointerToBattler(targets[targetIndex]).unit.param_penetration_regist_rate, dirty, depth);
            return _penetrationRegistTotal;
        }
    }
}
