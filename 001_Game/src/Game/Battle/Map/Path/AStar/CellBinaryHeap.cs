using System;
using System.Collections.Generic;
using UnityEngine;
using Game.Battle.Utility;
namespace Game.Battle.Map.Path.AStar
{
	/// <summary>
	/// Min-heap on score kept as three parallel lists; the same index in each list is one entry, so
	/// every swap must move all three.
	/// </summary>
	public class CellBinaryHeap
	{
		private List<IntVector2> positions;
		private List<float> scores;
		private List<int> dirs;
		public CellBinaryHeap()
		{
			this.positions = new List<IntVector2>();
			this.scores = new List<float>();
			this.dirs = new List<int>();
		}
		public int size
		{
			get
			{
				return this.positions.Count;
			}
		}
		private void BubbleUp(int number)
		{
			IntVector2 item = this.positions[number];
			float item2 = this.scores[number];
			int item3 = this.dirs[number];
			while (number > 0)
			{
				// Parent index: (n+1)/2-1, e.g. n = 4 gives 1 and n = 5 gives 2.
				int num = Mathf.FloorToInt((float)((number + 1) / 2)) - 1;
				IntVector2 item4 = this.positions[num];
				float item5 = this.scores[num];
				int item6 = this.dirs[num];
				if (item2 < item5)
				{
					this.positions[num] = item;
					this.scores[num] = item2;
					this.dirs[num] = item3;
					this.positions[number] = item4;
					this.scores[number] = item5;
					this.dirs[number] = item6;
					number = num;
				}
				else
				{
					break;
				}
			}
		}
		private void SinkDown(int number)
		{
			IntVector2 item = this.positions[number];
			float item2 = this.scores[number];
			int item3 = this.dirs[number];
			while (true)
			{
				// Children of n are 2n+1 and 2n+2; the right child is taken only when it is
				// smaller than both the left child and the item.
				int num = (number + 1) * 2;
				int num2 = num - 1;
				bool flag = false;
				int num3 = 0;
				float num4 = 0f;
				if (num2 < this.positions.Count)
				{
					num4 = this.scores[num2];
					if (num4 < item2)
					{
						flag = true;
						num3 = num2;
					}
				}
				if (num < this.positions.Count)
				{
					float num5 = this.scores[num];
					if (num5 < (flag ? num4 : item2))
					{
						flag = true;
						num3 = num;
					}
				}
				if (!flag)
				{
					break;
				}
				this.positions[number] = this.positions[num3];
				this.scores[number] = this.scores[num3];
				this.dirs[number] = this.dirs[num3];
				this.positions[num3] = item;
				this.scores[num3] = item2;
				this.dirs[num3] = item3;
				number = num3;
			}
		}
		/// <summary>
		/// The heap must not be empty; the last entry replaces the root and sinks, unless it was
		/// the only entry.
		/// </summary>
		public IntVector2 Pop(out int dir)
		{
			IntVector2 result = this.positions[0];
			int num = this.dirs[0];
			int index = this.positions.Count - 1;
			IntVector2 item = this.positions[index];
			float item2 = this.scores[index];
			int item3 = this.dirs[index];
			this.positions.RemoveAt(index);
			this.scores.RemoveAt(index);
			this.dirs.RemoveAt(index);
			if (index - 1 >= 0)
			{
				this.positions[0] = item;
				this.scores[0] = item2;
				this.dirs[0] = item3;
				this.SinkDown(0);
			}
			dir = num;
			return result;
		}
		public void Push(IntVector2 position, float score, int dir)
		{
			this.positions.Add(position);
			this.scores.Add(score);
			this.dirs.Add(dir);
			this.BubbleUp(this.positions.Count - 1);
		}
		/// <summary>
		/// Only moves the entry up, so the new score must not exceed the old one; the position must
		/// already be in the heap, since IndexOf gives -1 otherwise.
		/// </summary>
		public void Dicrease(IntVector2 position, float score, int dir)
		{
			int index = this.positions.IndexOf(position);
			this.scores[index] = score;
			this.dirs[index] = dir;
			this.BubbleUp(index);
		}
	}
}
