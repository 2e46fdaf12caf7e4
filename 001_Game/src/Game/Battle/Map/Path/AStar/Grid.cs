using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Assertions;
using Game.Battle.Utility;
namespace Game.Battle.Map.Path.AStar
{
	public class Grid
	{
		public Node[][] nodes;
		private int rows;
		private int columns;
		private List<Node> resetList;
		private int depth;
		public Grid(int rows, int columns)
		{
			this.rows = rows;
			this.columns = columns;
			this.nodes = new Node[rows][];
			for (int i = 0; i < rows; i++)
			{
				this.nodes[i] = new Node[columns];
				for (int j = 0; j < columns; j++)
				{
					this.nodes[i][j] = new Node();
				}
			}
			this.resetList = new List<Node>();
		}
		private float Manhattan(IntVector2 posistion0, IntVector2 posistion1)
		{
			return (float)(Mathf.Abs(posistion1.x - posistion0.x) + Mathf.Abs(posistion1.y - posistion0.y));
		}
		private bool InRange(int row, int column)
		{
			return row >= 0 && row < this.rows && column >= 0 && column < this.columns;
		}
		/// <summary>
		/// A horizontal step into the neighbour, charged with its costY; the name and the cost axis
		/// are crossed with _FindY.
		/// </summary>
		private void _FindX(IntVector2 neighborPosition, Node neighborNode, float cost, IntVector2 currentPosition, Node currentNode, CellBinaryHeap openHeap, IntVector2 end, ref IntVector2 closestPosition, ref Node closestNode, ref int sideOnly)
		{
			if (neighborNode.closed || cost == float.PositiveInfinity)
			{
				return;
			}
			// Charges the neighbour's costY, not the cost argument, which only gates entry.
			float num = currentNode.g + neighborNode.costY;
			if (neighborNode.visited && num >= neighborNode.g)
			{
				return;
			}
			neighborNode.parentPosition = currentPosition;
			neighborNode.parentNode = currentNode;
			neighborNode.g = num;
			if (!neighborNode.visited)
			{
				neighborNode.h = this.Manhattan(neighborPosition, end);
			}
			neighborNode.f = num + neighborNode.h;
			// Tracks the node nearest the end, with ties going to the lower g, so a partial path
			// exists when the end is unreachable.
			if (neighborNode.h < closestNode.h || (neighborNode.h == closestNode.h && neighborNode.g < closestNode.g))
			{
				closestPosition = neighborPosition;
				closestNode = neighborNode;
			}
			// Flag 1 means this node may later be left only along the x axis, because it is
			// blocked on y or cannot be stopped on.
			if (neighborNode.costY == float.PositiveInfinity || !neighborNode.canStop)
			{
				sideOnly = 1;
			}
			else
			{
				sideOnly = 0;
			}
			if (!neighborNode.visited)
			{
				neighborNode.visited = true;
				openHeap.Push(neighborPosition, neighborNode.f, sideOnly);
				this.resetList.Add(neighborNode);
			}
			else
			{
				openHeap.Dicrease(neighborPosition, neighborNode.f, sideOnly);
			}
		}
		private void _FindY(IntVector2 neighborPosition, Node neighborNode, float cost, IntVector2 currentPosition, Node currentNode, CellBinaryHeap openHeap, IntVector2 end, ref IntVector2 closestPosition, ref Node closestNode, ref int sideOnly)
		{
			if (neighborNode.closed || cost == float.PositiveInfinity)
			{
				return;
			}
			float num = currentNode.g + neighborNode.costX;
			if (neighborNode.visited && num >= neighborNode.g)
			{
				return;
			}
			neighborNode.parentPosition = currentPosition;
			neighborNode.parentNode = currentNode;
			neighborNode.g = num;
			if (!neighborNode.visited)
			{
				neighborNode.h = this.Manhattan(neighborPosition, end);
			}
			neighborNode.f = num + neighborNode.h;
			if (neighborNode.h < closestNode.h || (neighborNode.h == closestNode.h && neighborNode.g < closestNode.g))
			{
				closestPosition = neighborPosition;
				closestNode = neighborNode;
			}
			// Flag 2 means this node may later be left only along the y axis.
			if (neighborNode.costX == float.PositiveInfinity || !neighborNode.canStop)
			{
				sideOnly = 2;
			}
			else
			{
				sideOnly = 0;
			}
			if (!neighborNode.visited)
			{
				neighborNode.visited = true;
				openHeap.Push(neighborPosition, neighborNode.f, sideOnly);
				this.resetList.Add(neighborNode);
			}
			else
			{
				openHeap.Dicrease(neighborPosition, neighborNode.f, sideOnly);
			}
		}
		/// <summary>
		/// Nodes touched by the last search are reset first, so node state is reused across
		/// searches.
		/// </summary>
		public IntVector2[] Path(IntVector2 start, IntVector2 end)
		{
			for (int i = 0; i < this.resetList.Count; i++)
			{
				this.resetList[i].Reset();
			}
			this.resetList.Clear();
			IntVector2 intVector = start;
			Node node = this.nodes[start.x][start.y];
			CellBinaryHeap openHeap = new CellBinaryHeap();
			node.f = (node.h = this.Manhattan(start, end));
			openHeap.Push(start, node.f, 0);
			this.resetList.Add(node);
			int num = 0;
			this.depth = 0;
			IntVector2 intVector2 = intVector;
			Node node2 = null;
			while (openHeap.size > 0)
			{
				// Pop overwrites this value; the flag used is the one stored with the popped node.
				int sideOnly = num;
				IntVector2 intVector3 = openHeap.Pop(out sideOnly);
				Node node3 = this.nodes[intVector3.x][intVector3.y];
				Node node4 = null;
				if (intVector3.x == end.x && intVector3.y == end.y)
				{
					intVector2 = intVector3;
					node2 = node3;
					break;
				}
				node3.closed = true;
				int num2 = 0;
				int num3 = 0;
				// Flag 2 bars moves along x and flag 1 bars moves along y, so a node passed
				// through keeps moving straight.
				if (sideOnly != 2)
				{
					num2 = intVector3.x - 1;
					num3 = intVector3.y;
					if (this.InRange(num2, num3))
					{
						IntVector2 intVector4 = new IntVector2(num2, num3);
						node4 = this.nodes[intVector4.x][intVector4.y];
						this._FindX(intVector4, node4, node4.costX, intVector3, node3, openHeap, end, ref intVector, ref node, ref num);
					}
				}
				if (sideOnly != 1)
				{
					num2 = intVector3.x;
					num3 = intVector3.y + 1;
					if (this.InRange(num2, num3))
					{
						IntVector2 intVector5 = new IntVector2(num2, num3);
						node4 = this.nodes[intVector5.x][intVector5.y];
						this._FindY(intVector5, node4, node4.costY, intVector3, node3, openHeap, end, ref intVector, ref node, ref num);
					}
				}
				if (sideOnly != 2)
				{
					num2 = intVector3.x + 1;
					num3 = intVector3.y;
					if (this.InRange(num2, num3))
					{
						IntVector2 intVector6 = new IntVector2(num2, num3);
						node4 = this.nodes[intVector6.x][intVector6.y];
						this._FindX(intVector6, node4, node4.costX, intVector3, node3, openHeap, end, ref intVector, ref node, ref num);
					}
				}
				if (sideOnly != 1)
				{
					num2 = intVector3.x;
					num3 = intVector3.y - 1;
					if (this.InRange(num2, num3))
					{
						IntVector2 intVector7 = new IntVector2(num2, num3);
						node4 = this.nodes[intVector7.x][intVector7.y];
						this._FindY(intVector7, node4, node4.costY, intVector3, node3, openHeap, end, ref intVector, ref node, ref num);
					}
				}
				this.depth++;
			}
			// With the end unreachable, the path leads to the nearest node found, with the start
			// as the fallback.
			if (node2 == null)
			{
				intVector2 = intVector;
				node2 = node;
			}
			List<IntVector2> list = new List<IntVector2>
			{
				intVector2
			};
			Node node5 = node2;
			while (node5.parentNode != null)
			{
				list.Add(node5.parentPosition);
				node5 = node5.parentNode;
			}
			// Parents are collected from the end back to the start, so the list is reversed to run
			// from start to end, with the start included.
			list.Reverse();
			return list.ToArray();
		}
		private IntVector2[] Path(ref int max, IntVector2 start, IntVector2 end, float points)
		{
			IntVector2[] array = this.Path(start, end);
			if (array == null)
			{
				return null;
			}
			max = array.Length;
			return array;
		}
		public MovementPath FindPath(IntVector2 start, IntVector2 end, float points)
		{
			int max = 0;
			IntVector2[] list = this.Path(ref max, start, end, points);
			return new MovementPath(list, max);
		}
	}
}
