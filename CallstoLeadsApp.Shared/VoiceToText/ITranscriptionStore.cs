/*
 * Contract for storing transcription records on the device: list all records, find one by phone
 * number and call time, save one, and delete one by its string id. FindByCallAsync may return
 * null.
 */
using CallstoLeadsApp.Shared.VoiceToText.Models;

namespace CallstoLeadsApp.Shared.VoiceToText
{
    /// <summary>
    /// Persists voice-to-text transcription records locally.
    /// </summary>
    public interface ITranscriptionStore
    {
        Task<List<CallTranscriptionRecord>> GetAllAsync();
        Task<CallTranscriptionRecord?> FindByCallAsync(string phoneNumber, DateTime callTime);
        Task SaveAsync(CallTranscriptionRecord record);
        Task DeleteAsync(string id);
    }
}
