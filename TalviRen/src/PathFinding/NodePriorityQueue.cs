/*
 * Keeps open pathfinding nodes in a list-backed binary min-heap and stores each node's slot in its
 * QueueIndex, so a node whose cost has dropped can be sifted up in place without a search. Swap
 * keeps that index current, and Pop sets it to -1 once a node leaves.
 */
using System.Collections.Generic;

namespace TalviRen.PathFinding
{
	/// <summary>Binary min-heap of nodes by their estimated total cost.</summary>
	public class NodePriorityQueue : IPriorityQueue
	{
		private readonly List<PathfindingNode> _heap = new List<PathfindingNode>();

		public bool IsEmpty => _heap.Count == 0;

		public void Add(PathfindingNode value)
		{
			value.QueueIndex = _heap.Count;
			_heap.Add(value);
			Up(value.QueueIndex);
		}

		public PathfindingNode Pop()
		{
			// On an empty heap, _heap[0] throws, so callers check IsEmpty first.
			PathfindingNode top = _heap[0];
			int last = _heap.Count - 1;
			// Moving the root to the end lets RemoveAt drop it cheaply; the former last node then
			// sinks from the root.
			Swap(0, last);
			_heap.RemoveAt(last);
			top.QueueIndex = -1;
			if (_heap.Count > 0)
				Down(0);
			return top;
		}

		/// <summary>Call after lowering the cost of a node that is already queued.</summary>
		public void ValueChanged(PathfindingNode n)
		{
			Up(n.QueueIndex);
		}

		private void Up(int i)
		{
			// The parent of slot i is (i - 1) / 2, so slot 4 compares with slot 1.
			while (i > 0 && _heap[i].EstimatedTotalCost < _heap[(i - 1) / 2].EstimatedTotalCost)
			{
				Swap(i, (i - 1) / 2);
				i = (i - 1) / 2;
			}
		}

		private void Down(int i)
		{
			while (true)
			{
				int smallest = i, l = 2 * i + 1, r = l + 1;
				if (l < _heap.Count && _heap[l].EstimatedTotalCost < _heap[smallest].EstimatedTotalCost) smallest = l;
				if (r < _heap.Count && _heap[r].EstimatedTotalCost < _heap[smallest].EstimatedTotalCost) smallest = r;
				if (smallest == i)
					return;
				Swap(i, smallest);
				i = smallest;
			}
		}

		private void Swap(int a, int b)
		{
			PathfindingNode t = _heap[a];
			_heap[a] = _heap[b];
			_heap[b] = t;
			_heap[a].QueueIndex = a;
			_heap[b].QueueIndex = b;
		}
	}
}
