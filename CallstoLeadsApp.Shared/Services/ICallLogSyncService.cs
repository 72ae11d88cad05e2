using CallstoLeadsApp.Shared.Models;

namespace CallstoLeadsApp.Shared.Services
{
    /// <summary>
    /// Keeps the device's call log in sync with the server.
    /// </summary>
    public interface ICallLogSyncService
    {
        /// <summary>
        /// First sync of a session: uploads the given recent calls.
        /// </summary>
        Task BootstrapAsync(IReadOnlyList<CallHistoryModel> recentCalls);

        /// <summary>
        /// Pushes a single call to the server.
        /// </summary>
        Task PushCallAsync(CallHistoryModel call);

        /// <summary>
        /// Uploads calls that are not yet on the server.
        /// </summary>
        Task SyncNewCallsAsync(IReadOnlyList<CallHistoryModel> allCalls);
    }
}
