namespace CallstoLeadsApp.Shared.VoiceToText
{
    /// <summary>
    /// Summarizes a transcription and detects its category.
    /// </summary>
    public interface ITranscriptionSummarizer
    {
        /// <summary>
        /// Both methods are synchronous and return non-nullable strings, unlike the engine's
        /// nullable transcript.
        /// </summary>
        string Summarize(string transcription);
        string DetectCategory(string transcription);
    }
}
