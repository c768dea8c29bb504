/*
 * Wraps a factory in a Lazy of Task that starts the factory on the thread pool on first access.
 * GetAwaiter lets an instance be awaited directly, and every await shares that one task.
 */
using System;
using System.Runtime.CompilerServices;
using System.Security;
using System.Threading.Tasks;

namespace rCloud.Common
{
    [SecurityCritical]
    public class AsyncLazy<T> : Lazy<Task<T>>
    {
        public AsyncLazy(Func<T> valueFactory)
          : base(() => Task.Run(valueFactory))
        {
        }

        public AsyncLazy(Func<Task<T>> taskFactory)
          : base(() => Task.Run(() => taskFactory()))
        {
        }

        public TaskAwaiter<T> GetAwaiter()
        {
            return Value.GetAwaiter();
        }
    }
}
