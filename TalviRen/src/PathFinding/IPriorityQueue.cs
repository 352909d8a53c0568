/*
 * Contract for a queue of pathfinding nodes that supports add, pop, an empty check and change
 * notification.
 */
namespace TalviRen.PathFinding
{
	public interface IPriorityQueue
	{
		void Add(PathfindingNode value);
		PathfindingNode Pop();
		bool IsEmpty { get; }
		void ValueChanged(PathfindingNode n);
	}
}
