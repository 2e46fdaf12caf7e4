/*
 * Holds a serializable list of gambit entries, each pairing a Lua "think" script name with a point
 * weight and an integer argument. Build turns an entry into a GambitUnit through the GambitFactory
 * singleton, and Evaluate stores that unit's score in the entry's result. Sort then orders entries
 * from the highest result to the lowest. Because unit and result are non-serialized, entries
 * restored from serialized data need ReBuild before they can be evaluated.
 */
using System.Collections.Generic;

namespace Game.Battle.Controller.Gambit
{
    [System.Serializable]
    public class GambitContainer
    {
        [UnityEngine.SerializeField]
        List<Data> _gambits = new List<Data>();

        public GambitContainer()
        {
        }

        public void Add( BattleInstance bi , Game.Battle.Battler.IBattler battler , string script , int point , int args  )
        {
            Data data = new Data( script , point , args );
            data.Build( bi , battler );
            _gambits.Add( data );
        }

        public void Add(Data data)
        {
            _gambits.Add(data);
        }

        public void Clear()
        {
            _gambits.Clear();
        }

        public void Sort()
        {
            // The comparator returns 1 when x scores lower, so higher results come first; results
            // 3, 7, 5 sort to 7, 5, 3. List.Sort is not stable, so entries with equal results may
            // change their relative order.
            _gambits.Sort((x,y)=>{
                var xi = x.result;
                var yi = y.result;
                if (xi < yi)
                {
                    return 1;
                }
                else if (xi > yi)
                {
                    return -1;
                }
                return 0;
            });
        }

        /// <summary>
        /// Gives every entry a fresh unit bound to the given instance and battler, replacing any
        /// unit built earlier.
        /// </summary>
        public void ReBuild( BattleInstance bi ,  Game.Battle.Battler.IBattler battler )
        {
            foreach( var d in _gambits )
            {
                d.Build( bi, battler );
            }
        }
        
        public int Count{ get{ return _gambits.Count; } }

        public Data this[int index] {
            get{
                return _gambits[index];
            }
        }

        [System.Serializable]
        public class Data
        {
            /// <summary>
            /// Scratch score written by Evaluate; it is not kept across serialization and starts at
            /// 0.
            /// </summary>
            [System.NonSerialized]
            public int result = 0;
            public string script;
            public int point;
            public int args;

            [System.NonSerialized]
            public GambitUnit unit;

            public Data(string script, int point, int args)
            {
                this.script = script;
                this.point = point;
                this.args = args;
            }

            /// <summary>
            /// Must run before Evaluate, which calls a method on unit and throws a
            /// NullReferenceException while unit is still null.
            /// </summary>
            public void Build(BattleInstance bi , Game.Battle.Battler.IBattler battler)
            {
                unit = Engine.Common.Singleton<GambitFactory>.instance.CreateGambit(
                    point,
                    new BattlerGambitScript(
                        bi,
                        battler,
                        new Game.Battle.Script.BattleLuaCore.LuaHandle( "think" , script),
                        args
                    )
                );
            }

            public void Evaluate()
            {
                result = unit.Evaluate();
            }
        }
    }
}
