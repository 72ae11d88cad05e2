namespace CallstoLeadsApp.Shared.Models
{
    /// <summary>
    /// Filters of the call history list; a new filter shows every call.
    /// </summary>
    public class CallHistoryFilterModel
    {
        public bool ShowIncoming { get; set; } = true;
        public bool ShowOutgoing { get; set; } = true;
        public bool ShowMissed { get; set; } = true;
        public bool ShowSim1 { get; set; } = true;
        public bool ShowSim2 { get; set; } = true;
        public DateTime? DateFrom { get; set; }
        public DateTime? DateTo { get; set; }
    }
}
