/*
 * Data holder for a lead captured from a call. Status starts as "Pending", and ContactName,
 * Location and CallRecordingUrl start as null while other strings start empty.
 * WhatsAppHelper.BuildMessage treats a blank ContactName, Location or Summary as absent.
 */
namespace CallstoLeadsApp.Shared.Models
{
    /// <summary>
    /// Representation of a Sales Lead captured from a call
    /// </summary>
    public class LeadModel
    {
        public int Id { get; set; }
        /// <summary>
        /// Nullable, so a lead may have no user id.
        /// </summary>
        public int? UserId { get; set; }
        public string MobileNumber { get; set; } = string.Empty;
        public string ContactName { get; set; }
        public string Location { get; set; }
        public string InquiryType { get; set; } = string.Empty;
        public string Summary { get; set; } = string.Empty;
        public string Status { get; set; } = "Pending";
        public DateTime DateTime { get; set; }
        public string CallRecordingUrl { get; set; }
        public DateTime CreatedAt { get; set; }
        public DateTime UpdatedAt { get; set; }
    }
}
