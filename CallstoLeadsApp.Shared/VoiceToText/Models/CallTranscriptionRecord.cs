namespace CallstoLeadsApp.Shared.VoiceToText.Models
{
    /// <summary>
    /// The transcript of one recorded call, kept on the phone and pushed to the server.
    /// </summary>
    public class CallTranscriptionRecord
    {
        public string Id { get; set; } = Guid.NewGuid().ToString();
        public string PhoneNumber { get; set; } = string.Empty;
        public DateTime CallTime { get; set; }
        public int CallDurationSeconds { get; set; }
        public string RecordingPath { get; set; } = string.Empty;
        public string? Transcription { get; set; }
        public string? Summary { get; set; }
        public string? Category { get; set; }
        public TranscriptionStatus Status { get; set; }
        /// <summary>
        /// Why the last attempt failed, or why the engine was unavailable.
        /// </summary>
        public string? LastError { get; set; }
        public double? Latitude { get; set; }
        public double? Longitude { get; set; }
    }
}
