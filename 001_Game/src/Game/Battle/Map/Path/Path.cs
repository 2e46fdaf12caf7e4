/*
 * Holds a path as an array of integer pairs.
 */
using System.Collections.Generic;
using Game.Battle.Map;
using Game.Battle.Utility;
using UnityEngine;

namespace Game.Battle.Map.Path
{
    public class Path
    {
        public KeyValuePair<int, int>[] indices;
    }
}
