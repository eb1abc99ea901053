/*
 * A single-consumer queue: callers add a record together with the action to run on it, and one
 * background thread started in the constructor takes items in arrival order and runs each action.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace ApmDataCollection
{
    internal class CollectionUploadWorker
    {
        readonly BlockingCollection<Tuple<ApmData, Action<ApmData>>> _queue;

        public CollectionUploadWorker()
        {
            _queue = new BlockingCollection<Tuple<ApmData, Action<ApmData>>>();
            var thread = new Thread(() =>
            {
                // GetConsumingEnumerable blocks while the queue is empty, and CompleteAdding is
                // never called, so this loop runs for the life of the process.
                foreach (var w in _queue.GetConsumingEnumerable())
                {
                    // Exceptions are swallowed so that one failing action does not end the thread
                    // and stop all later uploads.
                    try
                    {
                        w.Item2(w.Item1);
                    }
                    catch (Exception) { }
                }
            })
            {
                // A background thread does not keep the process alive, so records still queued at
                // exit are dropped.
                IsBackground = true
            };
            thread.Start();
        }

        public void InsertWorkItem(ApmData reportData, Action<ApmData> action)
        {
            if (reportData == null)
                throw new ArgumentNullException(nameof(reportData));
            if (action == null)
                throw new ArgumentNullException(nameof(action));

            // The collection has no capacity bound, so TryAdd does not wait, and its result is not
            // checked.
            _queue.TryAdd(new Tuple<ApmData, Action<ApmData>>(reportData, action));
        }
    }
}
