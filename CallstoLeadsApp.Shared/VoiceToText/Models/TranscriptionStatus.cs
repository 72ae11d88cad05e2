namespace CallstoLeadsApp.Shared.VoiceToText.Models
{
    /// <summary>
    /// Processing state of a call transcription.
    /// </summary>
    public enum TranscriptionStatus
    {
        /// <summary>
        /// Pending has the value 0, so an uninitialized status reads as Pending.
        /// </summary>
        Pending,
        Transcribed,
        Synced,
        Failed
    }
}
