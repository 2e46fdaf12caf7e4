/*
 * Turns every EnemyCategoryType value into its label through GetLabel and returns a new list in
 * Enum.GetValues order, which sorts by underlying value.
 */
using System.Collections.Generic;
using Game;
using MsgPack.Serialization;
using UnityEngine;

namespace Master.Entity
{
    public static class EnemyCategoryTypeLabels
    {
        public static List<string> Labels()
        {
            List<string> list = new List<string>();

            foreach (EnemyCategoryType type in System.Enum.GetValues(typeof(EnemyCategoryType)))
            {
                list.Add(type.GetLabel());
            }

            return list;
        }
    }
}
