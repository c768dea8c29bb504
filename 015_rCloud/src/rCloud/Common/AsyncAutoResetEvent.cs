/*
 * Provides an awaitable auto-reset signal. WaitAsync completes at once when the event is signaled
 * and clears the signal; otherwise it queues a pending task. Set releases the oldest queued waiter
 * or, when none are waiting, stores a single signal, so repeated Sets with no waiters count as
 * one. All state is guarded by a lock on the queue.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace rCloud.Common
{
    public class AsyncAutoResetEvent
    {
        private static readonly Task s_completed = Task.FromResult(true);

        private readonly Queue<TaskCompletionSource<bool>> m_waits = new Queue<TaskCompletionSource<bool>>();

        private bool m_signaled;

        public AsyncAutoResetEvent(bool signaled = false)
        {
            m_signaled = signaled;
        }

        public Task WaitAsync()
        {
            lock (m_waits)
            {
                if (m_signaled)
                {
                    m_signaled = false;
                    return s_completed;
                }
                var waitCompletionSource = new TaskCompletionSource<bool>();
                m_waits.Enqueue(waitCompletionSource);
                return waitCompletionSource.Task;
            }
        }

        public void Set()
        {
            TaskCompletionSource<bool> toRelease = null;
            lock (m_waits)
            {
                if (m_waits.Any())
                {
                    toRelease = m_waits.Dequeue();
                }
                else if (!m_signaled)
                {
                    m_signaled = true;
                }
            }

            // SetResult runs after the lock is released, so continuations of the released waiter
            // never execute while the lock is held.
            toRelease?.SetResult(true);
        }
    }
}
