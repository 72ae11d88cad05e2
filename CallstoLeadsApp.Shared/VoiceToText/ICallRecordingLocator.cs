namespace CallstoLeadsApp.Shared.VoiceToText
{
    /// <summary>
    /// Resolves the call-recording audio file for a call that just ended.
    /// Implemented per platform.
    /// </summary>
    public interface ICallRecordingLocator
    {
        /// <summary>
        /// Returns the path of the matching recording, or null when none is found.
        /// </summary>
        Task<string?> FindRecordingAsync(string phoneNumber, DateTime callEndedAt, int callDurationSeconds);
    }
}
