/*
 * Min-heap of grid positions keyed by a float score, used as the A* open list, with an int
 * direction flag carried beside each position. Three parallel lists hold the position, score and
 * flag for each slot, and every move swaps all three together so they stay aligned. Push appends
 * an entry and bubbles it up. Pop removes the root and sinks the former last entry down from the
 * top. Dicrease lowers an existing entry's score in place.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Game.Battle.Utility;
namespace Game.Battle.Map.Path.AStar
{
	public class CellBinaryHeap
	{
		/// <summary>
		/// Index i of positions, scores and dirs describes the same entry, and slot 0 holds the
		/// lowest score.
		/// </summary>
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
		/// <summary>
		/// Moves the entry up only while its score is strictly lower than its parent's, so an entry
		/// with an equal score stays below.
		/// </summary>
		private void BubbleUp(int number)
		{
			IntVector2 position = this.positions[number];
			float score = this.scores[number];
			int dir = this.dirs[number];
			while (number > 0)
			{
				// Integer division makes this (number - 1) / 2: slot 4 gives 5 / 2 = 2, minus 1 =
				// slot 1, and slot 3 gives the same parent.
				int parent = Mathf.FloorToInt((float)((number + 1) / 2)) - 1;
				IntVector2 parentPosition = this.positions[parent];
				float parentScore = this.scores[parent];
				int parentDir = this.dirs[parent];
				if (score < parentScore)
				{
					this.positions[parent] = position;
					this.scores[parent] = score;
					this.dirs[parent] = dir;
					this.positions[number] = parentPosition;
					this.scores[number] = parentScore;
					this.dirs[number] = parentDir;
					number = parent;
				}
				else
				{
					break;
				}
			}
		}
		private void SinkDown(int number)
		{
			IntVector2 position = this.positions[number];
			float score = this.scores[number];
			int dir = this.dirs[number];
			while (true)
			{
				// Children of n are 2n+1 and 2n+2; the right child is taken only when it is
				// smaller than both the left child and the entry.
				int rightChild = (number + 1) * 2;
				int leftChild = rightChild - 1;
				bool swap = false;
				int swapIndex = 0;
				float leftScore = 0f;
				if (leftChild < this.positions.Count)
				{
					leftScore = this.scores[leftChild];
					if (leftScore < score)
					{
						swap = true;
						swapIndex = leftChild;
					}
				}
				if (rightChild < this.positions.Count)
				{
					float rightScore = this.scores[rightChild];
					if (rightScore < (swap ? leftScore : score))
					{
						swap = true;
						swapIndex = rightChild;
					}
				}
				if (!swap)
				{
					break;
				}
				this.positions[number] = this.positions[swapIndex];
				this.scores[number] = this.scores[swapIndex];
				this.dirs[number] = this.dirs[swapIndex];
				this.positions[swapIndex] = position;
				this.scores[swapIndex] = score;
				this.dirs[swapIndex] = dir;
				number = swapIndex;
			}
		}
		/// <summary>
		/// Callers must check size first, since reading slot 0 of an empty list throws. The last
		/// slot is removed, then written into slot 0 and sunk down if any entry remains; popping
		/// the only entry just removes it.
		/// </summary>
		public IntVector2 Pop(out int dir)
		{
			IntVector2 result = this.positions[0];
			int rootDir = this.dirs[0];
			int lastIndex = this.positions.Count - 1;
			IntVector2 lastPosition = this.positions[lastIndex];
			float lastScore = this.scores[lastIndex];
			int lastDir = this.dirs[lastIndex];
			this.positions.RemoveAt(lastIndex);
			this.scores.RemoveAt(lastIndex);
			this.dirs.RemoveAt(lastIndex);
			if (lastIndex - 1 >= 0)
			{
				this.positions[0] = lastPosition;
				this.scores[0] = lastScore;
				this.dirs[0] = lastDir;
				this.SinkDown(0);
			}
			dir = rootDir;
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
		/// Finds the entry by a linear IndexOf search, replaces its score and flag, and only
		/// bubbles it up, so the new score must not be higher than the old one.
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
