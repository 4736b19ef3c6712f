/*
 * An awaitable auto-reset event: each Set releases one waiter, oldest first, or, with none
 * waiting, leaves a single signal that the next WaitAsync consumes at once. Repeated Sets with no
 * waiters still store only one signal.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace PriraTor.Desktop.Logging.UI.Logger
{
   internal class AsyncAutoResetEvent
   {
      private static readonly Task s_completed = Task.FromResult(true);
      private readonly Queue<TaskCompletionSource<bool>> m_waits = new Queue<TaskCompletionSource<bool>>();
      private bool m_signaled;

      public Task WaitAsync()
      {
         lock (m_waits)
         {
            if (m_signaled)
            {
               m_signaled = false;
               return s_completed;
            }

            var waiter = new TaskCompletionSource<bool>();
            m_waits.Enqueue(waiter);
            return waiter.Task;
         }
      }

      public void Set()
      {
         TaskCompletionSource<bool> toRelease = null;
         lock (m_waits)
         {
            if (m_waits.Count > 0)
               toRelease = m_waits.Dequeue();
            else if (!m_signaled)
               m_signaled = true;
         }

         // The waiter is completed outside the lock, so continuations that run synchronously do
         // not run while the lock is held.
         toRelease?.SetResult(true);
      }
   }
}
