/*
 * Holds per-tile map state: movement costs, team, a floor attribute row and status flags kept in a
 * BitFieldStatus. Two bitmask stores are keyed by battler index, one for warnings and one per
 * active-skill slot for shootable areas. Passability comes from the floor row's walk and fly
 * permissions, and leaping also weighs the ban flag, zone of control and team. The entry checks
 * treat a negative path cost as a wall.
 */
using UnityEngine;
using Game.MasterLegacy;

namespace Game.Battle.Map
{
	public class Cell
	{
		Engine.Utility.BitFieldStatus<Status> _status;
		/// <summary>
		/// Masks are 64-bit, so only holder and battler indices 0 to 63 fit. Setters log an error
		/// and ignore larger indices, and queries report false for them.
		/// </summary>
		const int MAX_HOLDER_COUNT = 64;
		ulong _warningStatus;
		/// <summary>
		/// One mask per active-skill slot; skill must be 0, 1 or 2 or the array access throws.
		/// </summary>
		ulong[] _activeSkillShootableStatus = new ulong[3];

		public Cell()
		{
			isDirty = false;
			// teamIndex starts at -1, which differs from every non-negative team, so a ZoC cell
			// with no team bans leaping for all such teams.
			teamIndex = -1;
		}

		public int moveCost{ get; set; }
		public int costForPath{ get; set; }
		public int teamIndex{ get; set; }
		public FloorAttributesRow attr{ get; set; }
		public bool isDirty
		{ 
			get { 
				return _status.IsOn (Status.IsDirty);
			}
			set { 
				_status.Set( Status.IsDirty , value );
			}
		}


		// ここのキャラはアクティブスキルが当たる状態
		public bool isInActiveSkillRange
		{
			get
			{
				return _status.IsOn(Status.InActiveSkillRange);
			}
			set
			{
				_status.Set(Status.InActiveSkillRange, value);
			}
		}

		public void SetActiveSkillShootableArea(int skill, int battler )
		{
            if (battler >= MAX_HOLDER_COUNT)
            {
                Debug.LogError("64キャラ以上は登録できない");
                return;
            }
			// ORing keeps other battlers' bits; battler 3 in skill 1 sets the bit of value 8 in
			// mask 1.
			_activeSkillShootableStatus[ skill ] |= ((ulong)1) << battler ;
		}

		public bool IsActiveSkillShootableArea(int skill, int battler = -1 )
		{
            if (battler >= MAX_HOLDER_COUNT)
            {
                return false;
            }

			// A negative battler asks whether any battler can shoot here with that skill.
			if( battler < 0 )
            {
                return _activeSkillShootableStatus[skill] != 0;
			}

			return ( _activeSkillShootableStatus[ skill ] & (((ulong)1) << battler ) ) != ((ulong)0);
		}

		public void ClearActiveSkillShootableArea()
        {
			for( int i=0;i< _activeSkillShootableStatus.Length;i++ )
            {
				_activeSkillShootableStatus[ i ] = 0;
			}
        }

		public void SetObjectOn( bool on )
		{
			_status.Set( Status.ObjectOn , on );
		}

		/// <summary>
		/// Only Walk and Fly are checked against the floor; any other move type can always pass.
		/// </summary>
		public bool canPass(global::Master.UnitMoveTypes.MoveType moveType)
		{
			if (moveType == global::Master.UnitMoveTypes.MoveType.Walk)
			{
				if (!canPassByWalk)
				{
					return false;
				}
			}
			if (moveType == global::Master.UnitMoveTypes.MoveType.Fly)
			{
				if (!canPassByFly)
				{
					return false;
				}
			}
			return true;
		}

		public bool canNotPassAnyone()
		{
			if (!canPassByWalk && !canPassByFly)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// このセルにいるかを問わず、ここに何かがあります
		/// </summary>
		public bool IsObjectOn(global::Master.UnitMoveTypes.MoveType moveType)
		{
			// A cell the move type cannot pass is treated as occupied even without ObjectOn.
			if (!canPass(moveType))
			{
				return true;
			}
			return _status.IsOn(Status.ObjectOn);
		}

		public bool isInZoC
        {
			get {
				return _status.IsOn(Status.InZoC);
			}
            set {
				this._status.Set(Status.InZoC, value);
            }
        }

		public bool canPassByWalk { 
			get { 
				return attr.can_pass_by_walk > 0;
			} 
		}
		public bool canPassByFly { 
			get { 
				return attr.can_pass_by_fly > 0;
			} 
		}
		public bool banLeap( int team )
		{
			// Leaping is banned by the BanLeap flag or a floor can_leap of 0 or less. It is also
			// banned when the cell is in a zone of control and its teamIndex differs from the
			// asking team.
			if( _status.IsOn( Status.BanLeap ) || attr.can_leap <= 0 )
			{
				return true;
			}
			if( isInZoC && teamIndex != team )
			{
				return true;
			}
			return false;
		}

		public void SetBanLeap( bool ban )
        {
			_status.Set(Status.BanLeap, ban);
        }

		/// <summary>
		/// セルにいても、超えれるか
		/// </summary>
		public bool IsAllowEntry(global::Master.UnitMoveTypes.MoveType moveType, bool checkObject = true)
		{
			// checkObject false ignores ObjectOn, so an occupied cell still counts as enterable. A
			// negative costForPath such as -1 returns false in both branches.
			if (checkObject)
			{
				//移動力が-1は壁
				return !IsObjectOn(moveType) && !(costForPath < 0);
			}
			else
			{
				//移動力が-1は壁
				return canPass(moveType) && !(costForPath < 0);
			}
		}

		public void SetWarning(int holder, bool flg)
		{
			if( holder >= MAX_HOLDER_COUNT )
            {
				Debug.LogError("64キャラ以上は登録できない");
				return;
            }
			if (flg)
			{
				_warningStatus |= ((ulong)1) << holder;
			}
			else
			{
				// ANDing with the inverted bit clears only this holder's warning.
				_warningStatus &= ~(((ulong)1) << holder);
			}
		}

		/// <summary>
		/// 誰かとして判定をとる
		/// </summary>
		/// <param name="holder">负数為任意</param>
		/// <returns></returns>
		public bool IsWarning( int holder )
		{
			// Indices at or above MAX_HOLDER_COUNT are never set.
			if( holder >= MAX_HOLDER_COUNT )
            {
				// A negative holder asks whether any holder has a warning on this cell.
				return false;
            }

			if (holder < 0)
			{
				return _warningStatus != 0;
			}
			// Holder 2 is on only if the bit of value 4 is set.
			return ( _warningStatus & ( ((ulong)1) << holder ) ) != ((ulong)0);
		}

		public enum Status
		{
			IsDirty = 1<<0,
			InMovementRange = 1<<1,
			InActiveSkillRange = 1 << 2,
			ObjectOn = 1 <<3,
			InZoC = 1<<5,
			BanLeap = 1 << 6,
		}
	}
}
