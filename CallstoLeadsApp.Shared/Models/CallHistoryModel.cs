namespace CallstoLeadsApp.Shared.Models
{
    /// <summary>
    /// One row of the device call log. CallDuration is in seconds; CallType is "Incoming",
    /// "Outgoing", "Missed" or "Unknown"; SimSlot is 1 or 2.
    /// </summary>
    public class CallHistoryModel
    {
        public string Id { get; set; } = string.Empty;
        public string PhoneNumber { get; set; } = string.Empty;
        public string? ContactName { get; set; }
        public DateTime CallTime { get; set; }
        public int CallDuration { get; set; }
        public string CallType { get; set; } = string.Empty;
        public int SimSlot { get; set; } = 1;
        /// <summary>
        /// Set only when a recording file was matched to the call.
        /// </summary>
        public string? AudioFilePath { get; set; }
        public long AudioFileSize { get; set; }
        public string CallTypeIcon { get; set; } = string.Empty;
    }
}
