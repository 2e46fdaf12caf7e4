/*
 * Describes a range as an array of cell offsets. IRangeSource is a base with no points of its own,
 * and its CheckInRange always answers true. RangeSource stores the offsets shifted by an optional
 * origin and keeps a second array turned for its current facing. It tests whether a target cell,
 * or any cell of another range placed at that target, lands on one of those offsets. When
 * CheckInRange is given a direction, it turns the range for the check and then restores the
 * previous facing, changing the object's fields during the call.
 */
namespace Game.Battle.Controller
{
    [System.Serializable]
    public class IRangeSource
    {
        public IRangeSource()
        {
        }

        /// <summary>
        /// A getter-only auto-property with no initializer, so on the base class it always returns
        /// null; RangeSource overrides it.
        /// </summary>
        public virtual Game.Battle.Utility.IntVector2[] points
        {
            get;
        }

        public virtual void SetDirection( Game.Battle.Battler.BattlerProperty.Direction dir )
        {
        }

        public virtual bool CheckInRange( Game.Battle.Utility.IntVector2 offset , int x , int y , IRangeSource collision = null , Game.Battle.Battler.BattlerProperty.Direction dir = Game.Battle.Battler.BattlerProperty.Direction.NA )
        {
            return true;
        }
    }

    public class RangeSource : IRangeSource
    {
        /// <summary>
        /// _range holds the offsets as they face Up. _directionalRange is the array for _currentDir
        /// and is the very same array as _range while facing Up.
        /// </summary>
        private Game.Battle.Utility.IntVector2[] _range;
        private Game.Battle.Utility.IntVector2[] _directionalRange;
        private Game.Battle.Battler.BattlerProperty.Direction _currentDir;

        //右と左とで対象が被ったらまずい

        public RangeSource( Game.Battle.Utility.IntVector2[] pos )
        {
            //オフセットゼロ化する
            _Create(Game.Battle.Utility.IntVector2.zero , pos);
        }

        /// <summary>
        /// The parameterless-offset constructor calls _Create with IntVector2.zero, so its points
        /// are kept exactly as given.
        /// </summary>
        public RangeSource(Game.Battle.Utility.IntVector2 ofs , Game.Battle.Utility.IntVector2[] pos)
        {
            _Create(ofs, pos);
        }

        /// <summary>
        /// Every point is shifted by ofs once here, and later turns transform the shifted points,
        /// so the offset turns with them. With ofs (0,1), point (1,0) is stored as (1,1).
        /// </summary>
        private void _Create( Game.Battle.Utility.IntVector2 ofs , Game.Battle.Utility.IntVector2[] pos )
        {
            _range = new Game.Battle.Utility.IntVector2[ pos.Length ];
            for( int i=0;i<pos.Length;i++)
            {
                // The ref local writes straight into the new array element.
                ref Game.Battle.Utility.IntVector2 p = ref _range[ i ];
                p = pos[ i ] + ofs;
            }
            _directionalRange = _range;
            _currentDir = Game.Battle.Battler.BattlerProperty.Direction.Up;
        }

        public override void SetDirection( Game.Battle.Battler.BattlerProperty.Direction dir )
        {
            // Only Up, Right, Down and Left rebuild the array; any other value, such as NA,
            // updates _currentDir and keeps the previous _directionalRange.
            _currentDir = dir;
            if (dir == Game.Battle.Battler.BattlerProperty.Direction.Up)
            {
                _directionalRange = _range;
            }else if( dir == Game.Battle.Battler.BattlerProperty.Direction.Right)
            {
                // Right swaps the axes: (1,2) becomes (2,1). Each call allocates a new array,
                // leaving _range untouched.
                _directionalRange = new Game.Battle.Utility.IntVector2[_range.Length];
                for( int i = 0; i < _directionalRange.Length; i++ )
                {
                    var r = _range[ i ];
                    _directionalRange[ i ].x = r.y;
                    _directionalRange[ i ].y = r.x;
                }
            }
            else if( dir == Game.Battle.Battler.BattlerProperty.Direction.Down )
            {
                // Down negates both axes: (1,2) becomes (-1,-2).
                _directionalRange = new Game.Battle.Utility.IntVector2[_range.Length];
                for (int i = 0; i < _directionalRange.Length; i++)
                {
                    var r = _range[i];
                    _directionalRange[i].x = -r.x;
                    _directionalRange[i].y = -r.y;
                }
            }
            else if( dir == Game.Battle.Battler.BattlerProperty.Direction.Left )
            {
                // Left swaps and negates: (1,2) becomes (-2,-1).
                _directionalRange = new Game.Battle.Utility.IntVector2[_range.Length];
                for (int i = 0; i < _directionalRange.Length; i++)
                {
                    var r = _range[i];
                    _directionalRange[i].x = -r.y;
                    _directionalRange[i].y = -r.x;
                }
            }
        }

        public override Game.Battle.Utility.IntVector2[] points
        {
            get
            {
                return _directionalRange;
            }
        }

        /// <summary>
        /// With no collision range, the result is true when offset plus some point equals (x,y).
        /// Otherwise it is true when some cell of this range placed at offset meets some cell of
        /// the collision range placed at (x,y). With offset (0,0), point (1,0), collision point
        /// (0,0) and target (1,0), the cells meet.
        /// </summary>
        private bool _CheckInRange(Game.Battle.Utility.IntVector2 offset, int x, int y , IRangeSource collision)
        {
            for (int i = 0; i < points.Length; i++)
            {
                var ofs = offset + points[i];
                if (collision == null)
                {
                    if (ofs.x == x && ofs.y == y)
                    {
                        return true;
                    }
                }
                else
                {
                    // The collision range's points are read at that object's own current facing;
                    // the dir argument only turns this range.
                    for (int j = 0; j < collision.points.Length; j++)
                    {
                        // IntVector2 is a struct, since it is used as a nullable value, so range
                        // is a copy and adding x and y never changes the collision's array.
                        var range = collision.points[j];
                        range.x = range.x + x;
                        range.y = range.y + y;
                        if (ofs.x == range.x && ofs.y == range.y)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        public override bool CheckInRange(Game.Battle.Utility.IntVector2 offset, int x, int y, IRangeSource collision , Game.Battle.Battler.BattlerProperty.Direction dir )
        {
            //向きを指定しているかどうか
            if (dir == Game.Battle.Battler.BattlerProperty.Direction.NA)
            {
                return _CheckInRange(offset, x, y, collision);
            }
            else
            {
                //向きを指定していれば
                var originDir = _currentDir;
                // The facing is restored afterwards so that later calls passing NA still use the
                // facing set by SetDirection.
                SetDirection( dir );
                var ret = _CheckInRange( offset , x , y , collision );
                //元に戻す
                SetDirection( originDir );
                return ret;
            }
            
        }
    }
}
