using AndroidX.Work;
using CallstoLeadsApp.Shared.Services;
using Microsoft.Extensions.DependencyInjection;

namespace CallstoLeadsApp.Services
{
    /// <summary>
    /// Schedules the closed-app sync as unique periodic work, which Android runs at most every 15
    /// minutes.
    /// </summary>
    public class BackgroundSyncController : IBackgroundSyncController
    {
        private const string WorkName = "call-log-sync";

        public void Apply(SyncSettings settings)
        {
            var workManager = WorkManager.GetInstance(Android.App.Application.Context);
            if (!settings.BackgroundSyncEnabled)
            {
                workManager.CancelUniqueWork(WorkName);
                return;
            }

            // WorkManager raises a shorter interval to its own floor.
            var request = PeriodicWorkRequest.Builder.From<CallSyncWorker>(TimeSpan.FromMinutes(settings.SyncIntervalMinutes)).Build();
            workManager.EnqueueUniquePeriodicWork(WorkName, ExistingPeriodicWorkPolicy.Update, request);
        }
    }

    /// <summary>
    /// The periodic work: reads the call log, sends the calls the server lacks, then the pending
    /// recordings.
    /// </summary>
    public class CallSyncWorker : Worker
    {
        public CallSyncWorker(Android.Content.Context context, WorkerParameters workerParams)
            : base(context, workerParams)
        {
        }

        public override Result DoWork()
        {
            var services = IPlatformApplication.Current?.Services;
            if (services == null) return Result.InvokeRetry();

            var calls = services.GetRequiredService<ICallListenerService>().GetCallHistoryAsync().GetAwaiter().GetResult();
            services.GetRequiredService<ICallLogSyncService>().SyncNewCallsAsync(calls).GetAwaiter().GetResult();
            services.GetRequiredService<ICallRecordingUploadService>().UploadPendingAsync(calls).GetAwaiter().GetResult();
            return Result.InvokeSuccess();
        }
    }
}
