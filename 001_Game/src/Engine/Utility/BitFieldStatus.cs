/*
 * Keeps a set of enum flags in one serializable int, treating each member of T as a bit mask:
 * SetOn ORs it in, SetOff clears it, and IsOn tests for any shared bit. The mask is the member's
 * GetHashCode, which for an int-based enum is its numeric value, so distinct flags need distinct
 * bits. Since this is a struct, a call on a copy changes only that copy.
 */
using System;
using UnityEngine;

namespace Engine.Utility
{
    /// <summary>
    /// ビットフィールドを使って複数データを管理するような構造体
    /// </summary>
    [Serializable]
    public struct BitFieldStatus<T> where T : struct, IComparable, IFormattable, IConvertible
    {
        /// <summary>
        /// 状態
        /// </summary>
        public int status;

        /// <summary>
        /// ビットをOnもしくはOffにするセット
        /// </summary>
        /// <param name="flg"></param>
        /// <param name="enable"></param>
        public void Set(T flg, bool enable)
        {
            if (enable)
            {
                SetOn(flg);
            }
            else
            {
                SetOff(flg);
            }
        }

        /// <summary>
        /// ビットをOnに
        /// </summary>
        /// <param name="flg"></param>
        public void SetOn(T flg)
        {
            var type = typeof(T);
            if (type.IsEnum)
            {
                // Example: with members 1 and 4, turning both on gives status 5.
                status |= flg.GetHashCode();
            }
            else
            {
                // For a non-enum T, status stays as it was.
                Debug.LogError("T is not enum");
            }
        }

        /// <summary>
        /// ビットをOffに
        /// </summary>
        /// <param name="flg"></param>
        public void SetOff(T flg)
        {
            var type = typeof(T);
            if (type.IsEnum)
            {
                // Clears every bit of the mask and leaves the rest; from status 5, turning off
                // member 1 leaves 4.
                status &= ~flg.GetHashCode();
            }
            else
            {
                Debug.LogError("T is not enum");
            }
        }

        /// <summary>
        /// Onになっているか判定してくれる
        /// </summary>
        /// <returns><c>true</c>, ビットが立ってたらtrue<c>false</c>, otherwise.</returns>
        /// <param name="flg">flg.</param>
        public bool IsOn(T flg)
        {
            var type = typeof(T);
            if (type.IsEnum)
            {
                // A mask with several bits counts as on when any one of them is set.
                return ((status & flg.GetHashCode()) > 0) ? true : false;
            }

            Debug.LogError("T is not enum");
            return false;
        }

        public override string ToString()
        {
            // Hexadecimal without prefix, e.g. status 26 prints as "1a".
            return status.ToString("x");
        }
    }
}
