namespace CallstoLeadsApp.Shared.VoiceToText
{
    /// <summary>
    /// Transcribes an audio file to text.
    /// </summary>
    public interface ISpeechToTextEngine
    {
        Task<bool> IsAvailableAsync();
        /// <summary>
        /// Relevant after IsAvailableAsync returns false; it is nullable, so callers need a
        /// fallback message.
        /// </summary>
        string? UnavailableReason { get; }
        Task<string?> TranscribeAsync(string audioFilePath, CancellationToken ct = default);
    }
}
