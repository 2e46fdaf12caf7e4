/*
 * Records which cells of one awaking board a unit has opened, as a list of indexes. Awaked answers
 * whether a given board and index are among them.
 */
using System;
using UnityEngine;
using MsgPack;
using MsgPack.Serialization;
using Master.Entity;

namespace Network.Api
{
	[System.Serializable]
	public class UserUnitAwakingBoard
	{
		[MessagePackMember(0)]
		public long id;

		[MessagePackMember(1)]
		public long user_unit_id;

		[MessagePackMember(2)]
		public int awaking_board_id;

		[MessagePackMember(3)]
		public int[] open_indexes;

		static UserUnitAwakingBoard()
		{
			Network.Util.MsgPackManager.PrepareType<UserUnitAwakingBoard>();
		}

		public UserUnitAwakingBoard()
		{
		}

		public UserUnitAwakingBoard(long id, long user_unit_id, int awaking_board_id, int[] open_indexes) {
			this.id = id;
			this.user_unit_id = user_unit_id;
			this.awaking_board_id = awaking_board_id;
			this.open_indexes = open_indexes;
		}

		/// <summary> 該当の覚醒済みか </summary>
		public bool Awaked(int awaking_board_id, int index)
		{
			// A board id other than this record's own gives false at once. The parameter shadows
			// the field, hence this.awaking_board_id.
			if (awaking_board_id != this.awaking_board_id)
			{
				return false;
			}

			// Linear scan. With open_indexes {0, 3}, index 3 returns true, and index 1 falls
			// through to false. When the board ids match, a null array throws here.
			for (int i = 0; i < open_indexes.Length; i++)
			{
				if (open_indexes[i] == index)
				{
					return true;
				}
			}
			return false;
		}
	}
}
