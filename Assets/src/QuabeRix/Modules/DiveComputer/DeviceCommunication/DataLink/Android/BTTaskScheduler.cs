/*
 * Runs scheduled tasks one at a time, in queue order, on a single dedicated thread. Before
 * consuming the queue, that thread attaches itself to the JVM through AndroidJNI so tasks can make
 * JNI calls. Tasks are never inlined on the calling thread. Run schedules a function here and
 * chains a continuation. Dispose stops accepting tasks and waits for the worker to finish the
 * queue.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using QuabeRix.Modules.DiveComputer.DeviceCommunication.Helpers;
using Assets.Scripts.Communication.DeviceCommunication.Helpers;
using UnityEngine;

namespace QuabeRix.Modules.DiveComputer.DeviceCommunication.DataLink.Android
{
    
public class BTTaskScheduler : TaskScheduler, IDisposable
{
    private readonly BlockingCollection<Task> _tasksCollection = new BlockingCollection<Task>();
    private readonly Thread mainThread;

    public BTTaskScheduler()
    {
        mainThread = new Thread(Execute);
        // The thread has just been created and is not yet alive, so it is always started here.
        if (!mainThread.IsAlive)
            mainThread.Start();
    }

    private void Execute()
    {
        _ = AndroidJniHelpers.Debug_HandleResult_AttachCurrentThread(AndroidJNI.AttachCurrentThread());

        // Blocks while the queue is empty, and ends only after CompleteAdding once every queued
        // task has run.
        foreach (var task in _tasksCollection.GetConsumingEnumerable())
            base.TryExecuteTask(task);
    }

    protected override IEnumerable<Task> GetScheduledTasks() { return _tasksCollection.ToArray(); }

    protected override void QueueTask(Task task) { if (task != null) _tasksCollection.Add(task); }

    /// <summary>
    /// Returning false forces every task onto the worker thread, where the JNI attachment exists.
    /// </summary>
    protected override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued) { return false; }

    private void Dispose(bool disposing)
    {
        if (!disposing)
            return;

        _tasksCollection.CompleteAdding();
        // When called from a task on the worker thread, the loop ends on its own once the queue drains.
        if (Thread.CurrentThread == mainThread)
            return;
        mainThread.Join();
        _tasksCollection.Dispose();
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// The function runs on this scheduler's thread. ConfigureAwait(false) means awaiting the
    /// continuation does not resume on a captured context.
    /// </summary>
    public ConfiguredTaskAwaitable Run<T>(Func<T> action, Action<Task<T>> continueWithAction)
    {
        return Task.Factory
                   .StartNew(action, CancellationToken.None, TaskCreationOptions.None, this)
                   .ContinueWith(continueWithAction)
                   .ConfigureAwait(false);
    }
}
}
