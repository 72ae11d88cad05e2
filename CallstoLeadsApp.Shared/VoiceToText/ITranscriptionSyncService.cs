using CallstoLeadsApp.Shared.VoiceToText.Models;

namespace CallstoLeadsApp.Shared.VoiceToText
{
    /// <summary>
    /// Pushes a completed transcription record to the server.
    /// </summary>
    public interface ITranscriptionSyncService
    {
        /// <summary>
        /// Check the bool result, since it reports whether the record reached the server.
        /// </summary>
        Task<bool> PushAsync(CallTranscriptionRecord record);
    }
}
