/*
 * Keeps at most Size of the most recently enqueued items in a concurrent queue and drops the
 * oldest first; ToString joins a snapshot of the items, oldest first, one per line.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;

namespace rCloud.Common
{
    public class FixedSizedQueue<T>
    {
        public int Size { get; private set; }

        private readonly object _privateLockObject = new object();
        protected readonly ConcurrentQueue<T> _queue = new ConcurrentQueue<T>();

        public FixedSizedQueue(int size)
        {
            Size = size;
        }

        public void Enqueue(T obj)
        {
            _queue.Enqueue(obj);

            // The lock makes each trim run alone after its add; between the add and the trim,
            // Count can briefly exceed Size. With Size 3 holding a, b and c, enqueuing d removes a
            // and leaves b, c and d. A Size of 0 or less removes every item.
            lock (_privateLockObject)
            {
                while (_queue.Count > Size)
                {
                    T outObj;
                    _queue.TryDequeue(out outObj);
                }
            }
        }

        public int Count
        {
            get { return _queue.Count; }
        }

        public override string ToString()
        {
            string delimeter = "\n\n\n________________________________________________________________________\n\n\n";
            
            lock (_privateLockObject)
            {
                T[] valuesDescriptionArray = _queue.ToArray();

                return string.Join(System.Environment.NewLine, valuesDescriptionArray);
            }
        }
    }
}
