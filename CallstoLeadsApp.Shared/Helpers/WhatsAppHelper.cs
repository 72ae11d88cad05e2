/*
 * Builds the text of a thank-you message for a lead. It joins a greeting, a thanks line naming the
 * business, an inquiry line with an optional location, optional remarks and a fixed closing.
 * Asterisks and underscores mark bold and italic text in WhatsApp formatting.
 */
using CallstoLeadsApp.Shared.Configuration;
using CallstoLeadsApp.Shared.Models;

namespace CallstoLeadsApp.Shared.Helpers
{
    public static class WhatsAppHelper
    {
        public static string BuildMessage(LeadModel lead)
        {
            // Null, empty or whitespace-only names fall back to "Customer".
            var name = !string.IsNullOrWhiteSpace(lead.ContactName) ? lead.ContactName : "Customer";

            // Line 2: inquiry + location
            var inquiryLine = $"You have inquired for *{lead.InquiryType}*";
            // For example, InquiryType "Plot" with Location "Downtown" gives "You have inquired
            // for *Plot* from *Downtown*.", and with no location "You have inquired for *Plot*.".
            if (!string.IsNullOrWhiteSpace(lead.Location))
                inquiryLine += $" from *{lead.Location}*";
            inquiryLine += ".";

            // Optional ── if there's a remark/summary add it
            var remarkLine = !string.IsNullOrWhiteSpace(lead.Summary)
                ? $"\nYour remarks: _{lead.Summary}_"
                : string.Empty;

            // When there is a summary, it follows the inquiry line on its own line; otherwise the
            // blank line comes straight after the inquiry line.
            return $"Dear {name},\n\n" +
                   $"Thank you for calling *{ApiConfiguration.BusinessName}*!\n\n" +
                   $"{inquiryLine}{remarkLine}\n\n" +
                   "We are sharing details as per your inquiry. Our team will contact you shortly to assist you further.\n\n" +
                   "For more information feel free to reply to this message.\n\n" +
                   $"Warm regards,\n*{ApiConfiguration.BusinessName} Team*";
        }
    }
}
