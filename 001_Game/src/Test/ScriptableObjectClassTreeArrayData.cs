/*
 * A ScriptableObject asset holding a serializable list of Param rows, each with an id, a name and
 * an integer array.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace Test
{
    public class ScriptableObjectClassTreeArrayData : ScriptableObject
    {
        public List<Param> list = new List<Param>();

        [Serializable]
        public class Param
        {
            public int id;
            public string ArrName;
            public int[] intArr;
        }
    }
}
