using CallstoLeadsApp.Shared.Models;

namespace CallstoLeadsApp.Shared.Services
{
    /// <summary>
    /// CallEnded carries the number, time and type but no duration, which
    /// IVoiceToTextService.HandleCallEndedAsync also requires in seconds. GetContactNameAsync can
    /// return null, so callers need a fallback name.
    /// </summary>
    public interface ICallListenerService
    {
        /// <summary>
        /// Raised when a call ends.
        /// Payload: (PhoneNumber, CallTime, CallType).
        /// </summary>
        event EventHandler<(string PhoneNumber, DateTime CallTime, string CallType)>? CallEnded;

        /// <summary>Request the permissions needed to listen for calls.</summary>
        Task<bool> RequestPermissionsAsync();

        /// <summary>Start listening for calls.</summary>
        Task StartListeningAsync();

        /// <summary>Stop listening for calls.</summary>
        Task StopListeningAsync();

        /// <summary>
        /// Read recent calls from the device call log.
        /// </summary>
        Task<List<CallHistoryModel>> GetCallHistoryAsync();

        /// <summary>Look up a contact name for a phone number from device contacts.</summary>
        Task<string?> GetContactNameAsync(string phoneNumber);

        /// <summary>Play a call recording.</summary>
        Task<string> PlayRecordingAsync(string recordingPath);

        /// <summary>
        /// Share a pre-filled message to the given number via WhatsApp.
        /// </summary>
        Task ShareToWhatsAppAsync(string phoneNumber, string message);
    }
}
