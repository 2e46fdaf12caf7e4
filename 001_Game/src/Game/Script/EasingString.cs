/*
 * Converts DOTween Ease values to and from their names, and caches every Ease name in the order
 * Enum.GetValues returns them, so that a name can be mapped to an array index.
 */
using System.Collections.Generic;
using System;
using DG.Tweening;

namespace Game.Script
{
    public class EasingString
    {
        private static string[] _list;
        /// <summary>
        /// 指定したイージング文字をDOTweenのイージングへ
        /// </summary>
        public static Ease Str2Ease(string src) {
            // Enum.Parse is case-sensitive here and throws on a null or unknown name.
            return (Ease)Enum.Parse(typeof(Ease), src);
        }

        /// <summary>
        /// DOTweenのイージングを文字列へ
        /// </summary>
        public static string Ease2Str(Ease ease) {
            return ease.ToString().Replace("Ease.", string.Empty);
        }

        /// <summary>
        /// イージングの配列を返します。
        /// </summary>
        public static string[] List() {
            // The array is built on the first call only. Later calls return the same shared array.
            if (_list == null) {
                List<string> list = new List<string>();
                foreach (var vthis in Enum.GetValues(typeof(Ease))) {
                    list.Add(vthis.ToString().Replace("Ease.", string.Empty));
                }
                _list = list.ToArray();
            }
            return _list;
        }

        /// <summary>
        /// 指定したイージングのインデックスを返します。
        /// </summary>
        public static int IndexOf(string ease) {
            string[] list = List();
            for (int i = 0; i < list.Length; ++i) {
                if (list[i] == ease)
                    return i;
            }
            // An unknown name falls back to index 0, the same result as the first listed easing.
            return 0;
        }
    }
}
