/*
 * Identifies a battler by team, party and slot index, as a value type that can be serialized,
 * compared field by field and printed.
 */
using UnityEngine;


namespace Game.Battle
{
    [System.Serializable]
    public struct BattlerPointer
    {
        // Serialize/Deserializeを考えて、publicメンバ
        public int teamIndex;
        public int partyIndex;
        public int battlerIndex;

        public BattlerPointer(int t, int p, int b)
        {
            teamIndex = t;
            partyIndex = p;
            battlerIndex = b;
        }

        /// <summary>
        /// Shared (-1, -1, -1) value returned by GetNull.
        /// </summary>
        private static BattlerPointer _null = new BattlerPointer(-1, -1, -1);
        public static BattlerPointer GetNull()
        {
            return _null;
        }
        /// <summary>
        /// True when any index is negative, so (0, -1, 2) counts as null even though it does not
        /// equal GetNull(); test with isNull rather than ==.
        /// </summary>
        public bool isNull()
        {
            return (teamIndex < 0 || partyIndex < 0 || battlerIndex < 0);
        }

        public override bool Equals(System.Object obj)
        {
            if(obj is BattlerPointer)
            {
                var p = (BattlerPointer) obj;
                return Equals(p);
            }
            return false;
        }
        public bool Equals(BattlerPointer p)
        {
            return (teamIndex == p.teamIndex && partyIndex == p.partyIndex && battlerIndex == p.battlerIndex);
        }
        public override int GetHashCode()
        {
            // XOR of the three indices. Equal pointers hash equally, but distinct ones can
            // collide; for example, (1, 2, 3) and (0, 0, 0) both give 0.
            return teamIndex ^ partyIndex ^ battlerIndex;
        }

        public static bool operator ==(BattlerPointer lhs, BattlerPointer rhs)
        {
            return lhs.Equals(rhs);
        }
        public static bool operator !=(BattlerPointer lhs, BattlerPointer rhs)
        {
            return !lhs.Equals(rhs);
        }

        public override string ToString()
        {
            // Dotted form; for example, (0, 1, 2) prints as 0.1.2.
            return teamIndex + "." + partyIndex + "." + battlerIndex;
        }
    }
}
