using System;

namespace CallstoLeadsApp.Shared.Models
{
    /// <summary>
    /// Represents a follow-up logged to a lead.
    /// </summary>
    public class LeadFollowUpModel
    {
        public int Id { get; set; }
        public int LeadId { get; set; }
        /// <summary>
        /// Date has no default and is DateTime.MinValue until set, while FollowUpType and Notes
        /// start empty rather than null.
        /// </summary>
        public DateTime Date { get; set; }
        public string FollowUpType { get; set; } = string.Empty;
        public string Notes { get; set; } = string.Empty;
    }
}
