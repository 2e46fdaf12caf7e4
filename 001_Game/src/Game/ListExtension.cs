// Stands in for the game's missing list helpers: stable multi-key sort in place, null-safe add, emptiness test.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Game
{
    public static class ListExtension
    {
        public static List<T> Sort<T>(this List<T> list, bool ascending, params Func<T, int>[] keys)
        {
            return SortBy(list, ascending, keys);
        }

        public static List<T> Sort<T>(this List<T> list, bool ascending, params Func<T, object>[] keys)
        {
            return SortBy(list, ascending, keys);
        }

        static List<T> SortBy<T, K>(List<T> list, bool ascending, Func<T, K>[] keys)
        {
            // A null list, or a call with no keys, is returned unchanged.
            if (list == null || keys.Length == 0)
                return list;
            // OrderBy and ThenBy are stable, so items with equal keys keep their list order. The
            // ascending flag applies to every key.
            IOrderedEnumerable<T> sorted = ascending ? list.OrderBy(keys[0]) : list.OrderByDescending(keys[0]);
            for (int i = 1; i < keys.Length; i++)
                sorted = ascending ? sorted.ThenBy(keys[i]) : sorted.ThenByDescending(keys[i]);
            // The query reads the list lazily, so it must be materialized before Clear. Clearing
            // first would sort an empty list.
            var result = sorted.ToList();
            list.Clear();
            list.AddRange(result);
            return list;
        }

        public static bool IsNullOrEmpty<T>(this IEnumerable<T> source)
        {
            return source == null || !source.Any();
        }

        public static void AddSafe<T>(this List<T> list, T item)
        {
            if (item != null)
                list.Add(item);
        }

        /// <summary>
        /// Contains is a linear scan, so adding n items this way costs O(n²).
        /// </summary>
        public static void AddUnique<T>(this List<T> list, T item)
        {
            if (!list.Contains(item))
                list.Add(item);
        }
    }
}
