using System.Collections.Generic;

namespace TalviRen {
    /// <summary>
    /// a round robin scheduler keeps track of a list of tasks and can be thought of as
    /// sort of cyclically returning each task in turn.  it can manage streams of work, or
    /// can manage singleshot tasks to remove from the rotation
    /// </summary>
    public class RoundRobinScheduler<T> {

        /// <summary>
        /// Tasks are kept in insertion order, which sets the rotation order.
        /// </summary>
        List<RoundRobinTask<T>> _taskList;
        /// <summary>
        /// Index where the next search starts, so each call resumes just after the task last
        /// returned.
        /// </summary>
        private int nextTaskIndex = 0;

        public RoundRobinScheduler() {
            _taskList = new List<RoundRobinTask<T>>();
        }

        /// <summary>
        /// clears out all of the tasks in the scheduler
        /// </summary>
        public void Clear() {
            _taskList.Clear();
        }

        /// <summary>
        /// Adds a task directly
        /// </summary>
        /// <param name="t"></param>
        public void AddTask(RoundRobinTask<T> t) {
            _taskList.Add(t);
        }

        /// <summary>
        /// adds a task that will be removed after its next scheduling
        /// </summary>
        /// <param name="taskData"></param>
        public void AddSingleShotTask(T taskData) {
            var a = new RoundRobinTask<T>(taskData);
            // One remaining scheduling means the task is dropped after it is next returned.
            a.RemainingTimesScheduledBeforeRemoval = 1;
            _taskList.Add(a);            
        }

        /// <summary>
        /// adds a task that must wait the interval before being re-scheduled
        /// </summary>
        /// <param name="taskData"></param>
        /// <param name="intervalMsec"></param>
        public void AddTimedTask(T taskData, int intervalMsec) {
            var a = new RoundRobinTask<T>(taskData);
            a.UsesTimeInterval = true;
            a.IntervalMsec = intervalMsec;
            _taskList.Add(a);            
        }

        /// <summary>
        /// Adds a task that is re-scheduled after a certain number of intervening tasks occur
        /// </summary>
        /// <param name="taskData"></param>
        /// <param name="skipCount"></param>
        public void AddTask(T taskData, int skipCount) {
            var a = new RoundRobinTask<T>(taskData);
            a.UsesSkipInterval = true;
            a.SkipInterval = skipCount;
            _taskList.Add(a);
        }

        /// <summary>
        /// Goes through the list of tasks in a cyclic order and returns the first one that is ready
        /// to be re-run
        /// </summary>
        /// <returns></returns>
        public T GetNextTask() {
            // At most one full pass is made, so a call never visits a task twice.
            for(var i=0;i<_taskList.Count; i++) {
                // The modulo wraps the search to the start of the list and keeps a stale index
                // after removals or Clear in range.
                var thisIndex = (nextTaskIndex + i) % _taskList.Count;
                var rrt = _taskList[thisIndex];
                var lastScheduling = rrt.RemainingTimesScheduledBeforeRemoval == 1;
                var ok = rrt.TryToSchedule();
                if (ok) {
                    if (lastScheduling) {
                        _taskList.RemoveAt(thisIndex);
                        nextTaskIndex = thisIndex;
                        return rrt.Task;
                    }
                    // This can equal Count; the modulo above wraps it on the next call.
                    nextTaskIndex = thisIndex + 1;
                    return rrt.Task;
                }
            }
            // When no task is ready, or the list is empty, callers receive default(T), which for
            // reference types is null.
            return default(T);
        }


    }
}
