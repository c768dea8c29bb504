using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;
using rCloudMobile.Droid;

namespace rCloud.Common
{
    /// <summary>
    /// This class implements a concurrent dictionary containing Semaphoreslim objects, which are
    /// intended to be used for locking a given operation with an exclusive key.
    /// </summary>
    public class ConcurrentSemaphoreFactory : ConcurrentDictionary<string, SemaphoreSlim>, IDisposable
    {
        #region << PROPERTIES >>
        /// <summary>
        /// Log prefix for this class's debug messages.
        /// </summary>
        private const string CLASSNAME = nameof(ConcurrentSemaphoreFactory);
        private readonly int _initialCount = 1;
        private readonly int _maxCount = 1;
        #endregion

        #region << CONSTRUCTOR >>
        public ConcurrentSemaphoreFactory(int initialCount, int maxCount)
        {
            _initialCount = initialCount;
            _maxCount = maxCount;
        }
        #endregion

        #region << METHODS >>
        /// <summary>
        /// This method attempts to lock a process by a given key. The key should be a unique string,
        /// such that only one instance of the operation can be operated at once by that key.
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public async Task WaitAsync(string key)
        {
            // All callers for the same key share the semaphore stored under it. With initialCount
            // 1, the first caller passes at once and later callers wait until Release.
            await GetOrAdd(key,
                new SemaphoreSlim(_initialCount, _maxCount)).WaitAsync().ConfigureAwait(false);
        }

        /// <summary>
        /// This method releases a lock, such that the next instance of a locked operation can
        /// proceed.
        /// </summary>
        /// <param name="key"></param>
        public void Release(string key)
        {
            // Release on a key that is not present, or whose semaphore is already at maxCount,
            // does nothing, so a repeated or unmatched Release is ignored.
            if (ContainsKey(key))
            {
                // Check if we can release the semaphore
                SemaphoreSlim semaphore = null;
                // The semaphore stays in the dictionary, so a later WaitAsync on this key waits on
                // the same one. A caller already waiting on it is woken by the Release below.
                if (TryGetValue(key, out semaphore) && semaphore.CurrentCount < _maxCount)
                {
                    // Release semaphore
                    semaphore.Release();
                }

                App.LogDebugMessage($"{CLASSNAME}.Release(key:{key} - removing SemaphoreSlim completed");
            }
        }
        #endregion

        #region IDisposable Support
        private bool disposedValue = false; // To detect redundant calls

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    foreach (var key in Keys)
                    {
                        if (this[key] != null)
                        {
                            // Releasing more than maxCount would throw SemaphoreFullException, so
                            // only the difference is released. For example, with maxCount 1 and
                            // CurrentCount 0, one release wakes a waiter before disposal.
                            if (this[key].CurrentCount < _maxCount)
                            {
                                int releaseCount = _maxCount - this[key].CurrentCount;
                                this[key].Release(releaseCount);
                            }
                            this[key].Dispose();
                        }
                    }
                }

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }
        #endregion
    }
}
