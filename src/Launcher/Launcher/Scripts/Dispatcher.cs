using System;
using System.Collections.Concurrent;
using UnityEngine;

namespace Launcher.Launcher.Scripts
{
    /// <summary>
    /// Queues work from any thread and runs it on the main thread, in order, at the next Update.
    /// </summary>
    public class Dispatcher : MonoBehaviour
    {
        private readonly ConcurrentQueue<Action> pending = new ConcurrentQueue<Action>();

        public void Dispatch(Action action)
        {
            pending.Enqueue(action);
        }

        private void Update()
        {
            Action action;
            while (pending.TryDequeue(out action))
            {
                action();
            }
        }
    }
}
