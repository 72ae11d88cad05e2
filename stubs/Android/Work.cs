// Stand-in for AndroidX.Work (WorkManager): unique periodic work runs on a timer in this process,
// and what is enqueued or cancelled is written to the device log.
using Android.Content;
using Android.Runtime;

namespace AndroidX.Work
{
    public enum ExistingPeriodicWorkPolicy
    {
        Keep,
        Replace,
        Update
    }

    public class WorkerParameters { }

    public abstract class ListenableWorker
    {
        protected ListenableWorker(Context context, WorkerParameters workerParams) { }

        public class Result
        {
            private Result(string name) => Name = name;

            public string Name { get; }

            public static Result InvokeSuccess() => new("success");
            public static Result InvokeRetry() => new("retry");
        }
    }

    public abstract class Worker : ListenableWorker
    {
        protected Worker(Context context, WorkerParameters workerParams) : base(context, workerParams) { }

        public abstract Result DoWork();
    }

    public class PeriodicWorkRequest
    {
        /// <summary>
        /// Android's floor for periodic work.
        /// </summary>
        public static readonly long MinPeriodicIntervalMillis = 15 * 60 * 1000;

        private PeriodicWorkRequest(Type workerType, TimeSpan repeatInterval)
        {
            WorkerType = workerType;
            RepeatInterval = repeatInterval;
        }

        internal Type WorkerType { get; }
        internal TimeSpan RepeatInterval { get; }

        public class Builder
        {
            private readonly Type _workerType;
            private readonly TimeSpan _repeatInterval;

            private Builder(Type workerType, TimeSpan repeatInterval)
            {
                _workerType = workerType;
                _repeatInterval = repeatInterval;
            }

            public static Builder From<TWorker>(TimeSpan repeatInterval) where TWorker : ListenableWorker => new(typeof(TWorker), repeatInterval);

            public PeriodicWorkRequest Build() =>
                new(_workerType, TimeSpan.FromMilliseconds(Math.Max(_repeatInterval.TotalMilliseconds, MinPeriodicIntervalMillis)));
        }
    }

    public class WorkManager
    {
        private static readonly WorkManager _instance = new();
        private readonly Dictionary<string, Timer> _work = new();

        public static WorkManager GetInstance(Context context) => _instance;

        public void EnqueueUniquePeriodicWork(string uniqueWorkName, ExistingPeriodicWorkPolicy policy, PeriodicWorkRequest request)
        {
            lock (_work)
            {
                if (_work.ContainsKey(uniqueWorkName) && policy == ExistingPeriodicWorkPolicy.Keep) return;
                if (_work.Remove(uniqueWorkName, out var replaced)) replaced.Dispose();
                // The first run waits one full interval, whereas WorkManager may run periodic work
                // soon after it is enqueued.
                _work[uniqueWorkName] = new Timer(_ => Run(request), null, request.RepeatInterval, request.RepeatInterval);
            }
            Device.Log("WorkManager", $"enqueued {uniqueWorkName} every {request.RepeatInterval.TotalMinutes} min");
        }

        public void CancelUniqueWork(string uniqueWorkName)
        {
            lock (_work)
            {
                if (!_work.Remove(uniqueWorkName, out var timer)) return;
                timer.Dispose();
            }
            Device.Log("WorkManager", $"cancelled {uniqueWorkName}");
        }

        private static void Run(PeriodicWorkRequest request)
        {
            var worker = (Worker)Activator.CreateInstance(request.WorkerType, Android.App.Application.Context, new WorkerParameters())!;
            // A retry result is only logged; no backoff run is scheduled.
            Device.Log("WorkManager", $"{request.WorkerType.Name}: {worker.DoWork().Name}");
        }
    }
}
