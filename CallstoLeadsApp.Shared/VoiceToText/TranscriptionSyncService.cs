using System.Net.Http.Json;
using CallstoLeadsApp.Shared.Configuration;
using CallstoLeadsApp.Shared.Services;
using CallstoLeadsApp.Shared.VoiceToText.Models;
using Microsoft.Extensions.Logging;

namespace CallstoLeadsApp.Shared.VoiceToText
{
    /// <summary>
    /// Posts a record with the signed-in user's id; false when signed out or the server did not
    /// take it. Never throws.
    /// </summary>
    public sealed class TranscriptionSyncService : ITranscriptionSyncService
    {
        private readonly HttpClient _http;
        private readonly IAuthService _auth;
        private readonly ILogger<TranscriptionSyncService> _logger;

        public TranscriptionSyncService(HttpClient http, IAuthService auth, ILogger<TranscriptionSyncService> logger)
        {
            _http = http;
            _auth = auth;
            _logger = logger;
        }

        public async Task<bool> PushAsync(CallTranscriptionRecord record)
        {
            try
            {
                var user = await _auth.GetCurrentUserAsync();
                if (user is null) return false;

                var response = await _http.PostAsJsonAsync(ApiConfiguration.CallTranscriptionAddEndpoint, new
                {
                    user.UserId,
                    record.PhoneNumber,
                    record.CallTime,
                    record.CallDurationSeconds,
                    record.Transcription,
                    record.Summary,
                    record.Category,
                    record.Latitude,
                    record.Longitude
                });
                if (!response.IsSuccessStatusCode)
                {
                    _logger.LogWarning("Transcription sync HTTP {Status}", (int)response.StatusCode);
                    return false;
                }

                SyncPrefs.UpdateStatus(s => s.LastTranscriptionSyncAt = DateTime.UtcNow);
                return true;
            }
            catch (Exception ex)
            {
                _logger.LogWarning(ex, "Transcription sync failed silently");
                return false;
            }
        }
    }
}
