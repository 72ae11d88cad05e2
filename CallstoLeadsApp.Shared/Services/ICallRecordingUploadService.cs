using CallstoLeadsApp.Shared.Models;

namespace CallstoLeadsApp.Shared.Services
{
    /// <summary>
    /// Uploads call recording audio files to the server.
    /// </summary>
    public interface ICallRecordingUploadService
    {
        /// <summary>
        /// Uploads the recordings of the given calls that are still pending.
        /// </summary>
        Task UploadPendingAsync(IReadOnlyList<CallHistoryModel> calls);
    }
}
