namespace CallstoLeadsApp.Shared.VoiceToText
{
    /// <summary>
    /// Orchestrates the voice-to-text pipeline: opt-in gating, recording
    /// discovery, transcription, local persist and sync.
    /// </summary>
    public interface IVoiceToTextService
    {
        /// <summary>Whether the feature is turned on.</summary>
        Task<bool> IsEnabledAsync();

        /// <summary>Called by the settings toggle.</summary>
        Task SetEnabledAsync(bool enabled);

        /// <summary>Called once after login / restored session.</summary>
        Task InitializeAsync();

        /// <summary>
        /// Handles a call that ended on the device.
        /// </summary>
        Task HandleCallEndedAsync(string phoneNumber, DateTime callTime, int callDurationSeconds);

        /// <summary>
        /// Processes records that are still pending.
        /// </summary>
        Task ProcessPendingAsync();
    }
}
