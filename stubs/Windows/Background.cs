// Stand-in for the Windows Runtime (the UWP host): Windows.ApplicationModel.Background.
// Windows activates the app's background tasks; here the start registers them with
// BackgroundTaskRegistry (by entry point, or by app-service name) and they run in process:
// a new instance of the task class (parameterless constructor), Run on a thread-pool thread,
// and the task lasts until Run has returned and every deferral it took is completed.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Windows.ApplicationModel.Background
{
    public interface IBackgroundTask
    {
        void Run(IBackgroundTaskInstance taskInstance);
    }

    public enum BackgroundTaskCancellationReason { Abort = 0, Terminating = 1, LoggingOff = 2, ServicingUpdate = 3, IdleTask = 4, Uninstall = 5, ConditionLoss = 6, SystemPolicy = 7, QuietHoursEntered = 8, ExecutionTimeExceeded = 9, ResourceRevocation = 10, EnergySaver = 11 }

    public delegate void BackgroundTaskCanceledEventHandler(IBackgroundTaskInstance sender, BackgroundTaskCancellationReason reason);

    /// <summary>
    /// Windows' IBackgroundTaskRegistration also has TaskId, Unregister and the Progress and
    /// Completed events; this stub keeps only Name.
    /// </summary>
    public interface IBackgroundTaskRegistration
    {
        string Name { get; }
    }

    /// <summary>
    /// Windows' IBackgroundTaskInstance also has InstanceId, Progress and SuspendedCount; this stub
    /// has only TriggerDetails, Task, Canceled and GetDeferral.
    /// </summary>
    public interface IBackgroundTaskInstance
    {
        object TriggerDetails { get; }

        IBackgroundTaskRegistration Task { get; }

        event BackgroundTaskCanceledEventHandler Canceled;

        BackgroundTaskDeferral GetDeferral();
    }

    public sealed class BackgroundTaskDeferral
    {
        private Action _complete;

        internal BackgroundTaskDeferral(Action complete) { _complete = complete; }

        public void Complete()
        {
            Interlocked.Exchange(ref _complete, null)?.Invoke();
        }
    }

    /// <summary>The host's table of background tasks, filled in by the start.</summary>
    public static class BackgroundTaskRegistry
    {
        private static readonly Dictionary<string, Type> _tasks = new Dictionary<string, Type>();
        private static readonly Dictionary<string, Type> _appServices = new Dictionary<string, Type>();

        /// <summary>A background task, by its entry point (the task class's full name, as the manifest names it).</summary>
        public static void Register(string entryPoint, Type taskType)
        {
            Check(taskType);
            lock (_tasks)
            {
                _tasks[entryPoint] = taskType;
            }
        }

        /// <summary>The task that serves the app service: an AppServiceConnection with this AppServiceName opens it.</summary>
        public static void RegisterAppService(string appServiceName, Type taskType)
        {
            Check(taskType);
            lock (_appServices)
            {
                _appServices[appServiceName] = taskType;
            }
        }

        /// <summary>Runs the task registered for the entry point with the given TriggerDetails (e.g. a
        /// RawNotification, a ChatMessageNotificationTriggerDetails). Completes when Run has returned and
        /// every deferral it took is completed; faults with what Run threw.</summary>
        public static Task RunAsync(string entryPoint, object triggerDetails)
        {
            Type taskType;
            lock (_tasks)
            {
                if (!_tasks.TryGetValue(entryPoint, out taskType))
                {
                    throw new ArgumentException("No background task is registered for the entry point " + entryPoint + ".", nameof(entryPoint));
                }
            }
            return new BackgroundTaskInstance(entryPoint, triggerDetails).RunAsync(taskType);
        }

        internal static Type FindAppService(string appServiceName)
        {
            lock (_appServices)
            {
                Type taskType;
                return appServiceName != null && _appServices.TryGetValue(appServiceName, out taskType) ? taskType : null;
            }
        }

        private static void Check(Type taskType)
        {
            if (taskType == null || !typeof(IBackgroundTask).IsAssignableFrom(taskType))
            {
                throw new ArgumentException("A background task class implements IBackgroundTask.", nameof(taskType));
            }
        }
    }

    internal sealed class BackgroundTaskRegistration : IBackgroundTaskRegistration
    {
        public BackgroundTaskRegistration(string name) { Name = name; }

        public string Name { get; }
    }

    /// <summary>Counts what keeps a piece of work open (the call itself, then each deferral).</summary>
    internal sealed class PendingWork
    {
        private readonly Action _done;
        private int _pending = 1;

        public PendingWork(Action done) { _done = done; }

        /// <summary>One more holder; the returned action releases it (once).</summary>
        public Action Add()
        {
            Interlocked.Increment(ref _pending);
            int released = 0;
            return () =>
            {
                if (Interlocked.Exchange(ref released, 1) == 0)
                {
                    Release();
                }
            };
        }

        public void Release()
        {
            if (Interlocked.Decrement(ref _pending) == 0)
            {
                _done();
            }
        }
    }

    internal sealed class BackgroundTaskInstance : IBackgroundTaskInstance
    {
        private readonly TaskCompletionSource<bool> _finished = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
        private readonly PendingWork _pending;

        public BackgroundTaskInstance(string name, object triggerDetails)
        {
            Task = new BackgroundTaskRegistration(name);
            TriggerDetails = triggerDetails;
            _pending = new PendingWork(() => _finished.TrySetResult(true));
        }

        public object TriggerDetails { get; }

        public IBackgroundTaskRegistration Task { get; }

        /// <summary>This host never cancels a task, so the handlers are not kept.</summary>
        public event BackgroundTaskCanceledEventHandler Canceled { add { } remove { } }

        public BackgroundTaskDeferral GetDeferral()
        {
            return new BackgroundTaskDeferral(_pending.Add());
        }

        /// <summary>Done when Run has returned and every deferral is completed.</summary>
        public global::System.Threading.Tasks.Task Finished { get { return _finished.Task; } }

        /// <summary>Creates the task and calls Run on a thread-pool thread; completes when Run has returned.</summary>
        public async global::System.Threading.Tasks.Task StartAsync(Type taskType)
        {
            try
            {
                IBackgroundTask task = (IBackgroundTask)Activator.CreateInstance(taskType);
                await global::System.Threading.Tasks.Task.Run(() => task.Run(this));
            }
            catch (Exception ex)
            {
                _finished.TrySetException(ex);
                throw;
            }
            finally
            {
                _pending.Release();
            }
        }

        public async global::System.Threading.Tasks.Task RunAsync(Type taskType)
        {
            await StartAsync(taskType);
            await Finished;
        }
    }
}
