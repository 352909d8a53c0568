/*
 * Lets one thread hand an action to the thread that drains a queue, then block until the action
 * has run. RunOnThread enqueues a Message under a lock and waits on its event. The owning thread
 * must call RunEnqueuedMessages, which invokes the queued messages in order, or the caller stays
 * blocked.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace TalviRen.Threads
{
    // http://answers.unity3d.com/questions/89565/using-c-threads-with-unity.html
    // This technique allows you to pass data with the message.

    public class Message
    {
        private Action _action;
        private ManualResetEvent _completionEvent = new ManualResetEvent(false);
        public Exception Exception { get; private set; }

        public Message(Action action)
        {
            this._action = action;
        }

        public void Invoke()
        {
            try {
                _action();
            } catch (Exception ex) {
                // The exception is stored rather than thrown, so the event below is still set and
                // the waiting caller is released.
                Exception = ex;
            }
            _completionEvent.Set();
        }

        public void Wait() {
            _completionEvent.WaitOne();
            if (Exception != null) {
                // Rethrows on the waiting thread, with the stored exception kept as the inner
                // exception.
                throw new Exception("Error while running on other thread", this.Exception);
            }
        }
    }

    public class MessageQueue
    {
        private Queue<Message> _queue = new Queue<Message>();
        private object _locker = new object();

        public void RunOnThread(Action action)
        {
            var message = new Message(action);
            lock (_locker) {
                _queue.Enqueue(message);
            }
            // Waits outside the lock so the draining thread can dequeue. Called from the draining
            // thread itself, this would never return.
            message.Wait();
        }

        public Message Dequeue()
        {
            lock (_locker) {
                return (_queue.Count > 0 ? _queue.Dequeue() : null);
            }
        }

        public void RunEnqueuedMessages()
        {
            while (true) {
                var message = Dequeue();
                if (message == null) {
                    break;
                }

                message.Invoke();
            }
        }
    }
}
