/*
 * Grid-based A* over a rows × columns array of nodes with four-way steps; the caller fills in each
 * node's costs and stop flag before each search. Path resets only the nodes the previous search
 * touched, then expands the open heap in order of f = g + Manhattan h. A node that cannot be
 * stopped on, or is blocked on the other axis, is expanded only along the axis it was entered on.
 * When end is unreachable, the path ends at the reached node nearest to end.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Assertions;
using Game.Battle.Utility;
namespace Game.Battle.Map.Path.AStar
{
	public class Grid
	{
		/// <summary>
		/// Indexed [x][y], with x below rows and y below columns.
		/// </summary>
		public Node[][] nodes;
		private int rows;
		private int columns;
		/// <summary>
		/// Every node a search changes is added here, so the next Path call resets just those nodes
		/// instead of the whole grid.
		/// </summary>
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
		/// <summary>
		/// Heuristic h: for example, (1, 2) to (4, 0) gives 3 + 2 = 5.
		/// </summary>
		private float Manhattan(IntVector2 posistion0, IntVector2 posistion1)
		{
			return (float)(Mathf.Abs(posistion1.x - posistion0.x) + Mathf.Abs(posistion1.y - posistion0.y));
		}
		private bool InRange(int row, int column)
		{
			return row >= 0 && row < this.rows && column >= 0 && column < this.columns;
		}
		/// <summary>
		/// Handles a step along x, to x-1 or x+1. The cost argument only decides whether the step
		/// is allowed, while g grows by the neighbour's costY. A neighbour that is already open is
		/// updated only when the new g is strictly lower, and h is computed once, on first visit.
		/// </summary>
		private void _FindX(IntVector2 neighborPosition, Node neighborNode, float cost, IntVector2 currentPosition, Node currentNode, CellBinaryHeap openHeap, IntVector2 end, ref IntVector2 closestPosition, ref Node closestNode, ref int sideOnly)
		{
			if (neighborNode.closed || cost == float.PositiveInfinity)
			{
				return;
			}
			float tentativeG = currentNode.g + neighborNode.costY;
			if (neighborNode.visited && tentativeG >= neighborNode.g)
			{
				return;
			}
			neighborNode.parentPosition = currentPosition;
			neighborNode.parentNode = currentNode;
			neighborNode.g = tentativeG;
			if (!neighborNode.visited)
			{
				neighborNode.h = this.Manhattan(neighborPosition, end);
			}
			neighborNode.f = tentativeG + neighborNode.h;
			// Tracks the fallback end: the lowest h, and on equal h the lower g.
			if (neighborNode.h < closestNode.h || (neighborNode.h == closestNode.h && neighborNode.g < closestNode.g))
			{
				closestPosition = neighborPosition;
				closestNode = neighborNode;
			}
			// Flag 1 makes the neighbour, once popped, expand only to x-1 and x+1, because it
			// cannot be stopped on or is blocked along y. The flag goes into the shared ref
			// variable and is pushed with the neighbour.
			if (neighborNode.costY == float.PositiveInfinity || !neighborNode.canStop)
			{
				sideOnly = 1;
			}
			else
			{
				sideOnly = 0;
			}
			// New nodes are pushed and recorded for reset; nodes already open get their lower f
			// through Dicrease, which also replaces their flag.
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
		/// Same as _FindX for a step along y, to y-1 or y+1, with the cost fields swapped, and flag
		/// 2 limiting later expansion to y-1 and y+1.
		/// </summary>
		private void _FindY(IntVector2 neighborPosition, Node neighborNode, float cost, IntVector2 currentPosition, Node currentNode, CellBinaryHeap openHeap, IntVector2 end, ref IntVector2 closestPosition, ref Node closestNode, ref int sideOnly)
		{
			if (neighborNode.closed || cost == float.PositiveInfinity)
			{
				return;
			}
			float tentativeG = currentNode.g + neighborNode.costX;
			if (neighborNode.visited && tentativeG >= neighborNode.g)
			{
				return;
			}
			neighborNode.parentPosition = currentPosition;
			neighborNode.parentNode = currentNode;
			neighborNode.g = tentativeG;
			if (!neighborNode.visited)
			{
				neighborNode.h = this.Manhattan(neighborPosition, end);
			}
			neighborNode.f = tentativeG + neighborNode.h;
			if (neighborNode.h < closestNode.h || (neighborNode.h == closestNode.h && neighborNode.g < closestNode.g))
			{
				closestPosition = neighborPosition;
				closestNode = neighborNode;
			}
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
		/// Returns the cells from start to end inclusive, or to the closest reached cell. The
		/// search stops as soon as end comes off the heap, not when it is first pushed.
		/// </summary>
		public IntVector2[] Path(IntVector2 start, IntVector2 end)
		{
			for (int i = 0; i < this.resetList.Count; i++)
			{
				this.resetList[i].Reset();
			}
			this.resetList.Clear();
			IntVector2 closestPosition = start;
			Node closestNode = this.nodes[start.x][start.y];
			CellBinaryHeap openHeap = new CellBinaryHeap();
			// The start node's h and f both get the Manhattan distance to end, and it enters with
			// flag 0, so all four directions are tried from it.
			closestNode.f = (closestNode.h = this.Manhattan(start, end));
			openHeap.Push(start, closestNode.f, 0);
			this.resetList.Add(closestNode);
			int neighborSideOnly = 0;
			this.depth = 0;
			IntVector2 pathEndPosition = closestPosition;
			Node pathEndNode = null;
			while (openHeap.size > 0)
			{
				int sideOnly = neighborSideOnly;
				// Pop writes the popped node's flag over the initial value.
				IntVector2 currentPosition = openHeap.Pop(out sideOnly);
				Node currentNode = this.nodes[currentPosition.x][currentPosition.y];
				Node neighborNode = null;
				if (currentPosition.x == end.x && currentPosition.y == end.y)
				{
					pathEndPosition = currentPosition;
					pathEndNode = currentNode;
					break;
				}
				// _FindX and _FindY skip closed nodes, so each node is expanded at most once.
				currentNode.closed = true;
				int row = 0;
				int column = 0;
				// Neighbour order is x-1, y+1, x+1, y-1; flag 2 skips the x steps and flag 1 skips
				// the y steps.
				if (sideOnly != 2)
				{
					row = currentPosition.x - 1;
					column = currentPosition.y;
					if (this.InRange(row, column))
					{
						IntVector2 neighborPosition = new IntVector2(row, column);
						neighborNode = this.nodes[neighborPosition.x][neighborPosition.y];
						this._FindX(neighborPosition, neighborNode, neighborNode.costX, currentPosition, currentNode, openHeap, end, ref closestPosition, ref closestNode, ref neighborSideOnly);
					}
				}
				if (sideOnly != 1)
				{
					row = currentPosition.x;
					column = currentPosition.y + 1;
					if (this.InRange(row, column))
					{
						IntVector2 neighborPosition = new IntVector2(row, column);
						neighborNode = this.nodes[neighborPosition.x][neighborPosition.y];
						this._FindY(neighborPosition, neighborNode, neighborNode.costY, currentPosition, currentNode, openHeap, end, ref closestPosition, ref closestNode, ref neighborSideOnly);
					}
				}
				if (sideOnly != 2)
				{
					row = currentPosition.x + 1;
					column = currentPosition.y;
					if (this.InRange(row, column))
					{
						IntVector2 neighborPosition = new IntVector2(row, column);
						neighborNode = this.nodes[neighborPosition.x][neighborPosition.y];
						this._FindX(neighborPosition, neighborNode, neighborNode.costX, currentPosition, currentNode, openHeap, end, ref closestPosition, ref closestNode, ref neighborSideOnly);
					}
				}
				if (sideOnly != 1)
				{
					row = currentPosition.x;
					column = currentPosition.y - 1;
					if (this.InRange(row, column))
					{
						IntVector2 neighborPosition = new IntVector2(row, column);
						neighborNode = this.nodes[neighborPosition.x][neighborPosition.y];
						this._FindY(neighborPosition, neighborNode, neighborNode.costY, currentPosition, currentNode, openHeap, end, ref closestPosition, ref closestNode, ref neighborSideOnly);
					}
				}
				this.depth++;
			}
			// End was never popped, so the path goes to the recorded closest node, which is start
			// itself when no neighbour was ever opened.
			if (pathEndNode == null)
			{
				pathEndPosition = closestPosition;
				pathEndNode = closestNode;
			}
			List<IntVector2> list = new List<IntVector2>
			{
				pathEndPosition
			};
			Node pathNode = pathEndNode;
			// Follows parent links back to a node with no parent, then reverses the list so the
			// array runs from start to the chosen end.
			while (pathNode.parentNode != null)
			{
				list.Add(pathNode.parentPosition);
				pathNode = pathNode.parentNode;
			}
			list.Reverse();
			return list.ToArray();
		}
		/// <summary>
		/// max receives the path length that the MovementPath constructor copies.
		/// </summary>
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
