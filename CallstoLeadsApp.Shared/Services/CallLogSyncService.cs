using System.Net.Http.Json;
using CallstoLeadsApp.Shared.Configuration;
using CallstoLeadsApp.Shared.Models;
using Microsoft.Extensions.Logging;

namespace CallstoLeadsApp.Shared.Services;

/// <summary>
/// Sends the device's calls to the server as CallLogAddDto. Like the recording uploads it never
/// throws, does nothing until signed in, and remembers locally which calls the server has (by the
/// recording upload's key), so a failed request leaves its calls pending for the next run.
/// </summary>
public sealed class CallLogSyncService : ICallLogSyncService
{
    private const string SyncedKey = "synced_call_logs";

    private readonly HttpClient _http;
    private readonly IAuthService _auth;
    private readonly ILocalStorageService _storage;
    private readonly ILogger<CallLogSyncService> _logger;

    public CallLogSyncService(
        HttpClient http,
        IAuthService auth,
        ILocalStorageService storage,
        ILogger<CallLogSyncService> logger)
    {
        _http = http;
        _auth = auth;
        _storage = storage;
        _logger = logger;
    }

    public Task BootstrapAsync(IReadOnlyList<CallHistoryModel> recentCalls) =>
        SendAsync(ApiConfiguration.CallLogSyncEndpoint, recentCalls, dtos => dtos);

    public Task PushCallAsync(CallHistoryModel call) =>
        SendAsync(ApiConfiguration.CallLogAddEndpoint, new[] { call }, dtos => dtos[0]);

    public async Task SyncNewCallsAsync(IReadOnlyList<CallHistoryModel> allCalls)
    {
        var synced = (await _storage.GetAsync<List<string>>(SyncedKey))?.ToHashSet() ?? new HashSet<string>();
        var pending = allCalls.Where(c => !synced.Contains(CallRecordingUploadService.Key(c))).ToList();
        if (pending.Count > 0)
            await SendAsync(ApiConfiguration.CallLogSyncEndpoint, pending, dtos => dtos);
    }

    /// <summary>
    /// Posts the calls as the body that <paramref name="body"/> makes of their DTOs; on success
    /// records them as synced and stamps the sync status.
    /// </summary>
    private async Task SendAsync(string url, IReadOnlyList<CallHistoryModel> calls, Func<List<CallLogAddDto>, object> body)
    {
        try
        {
            if (calls.Count == 0) return;
            var user = await _auth.GetCurrentUserAsync();
            if (user is null) return;

            var dtos = calls.Select(c => new CallLogAddDto(
                user.UserId, c.PhoneNumber, c.ContactName, c.CallTime, c.CallDuration, c.CallType, c.SimSlot)).ToList();
            var response = await _http.PostAsJsonAsync(url, body(dtos));
            if (!response.IsSuccessStatusCode)
            {
                _logger.LogWarning("Call log sync HTTP {Status}", (int)response.StatusCode);
                return;
            }

            var synced = await _storage.GetAsync<List<string>>(SyncedKey) ?? new List<string>();
            synced.AddRange(calls.Select(CallRecordingUploadService.Key).Except(synced));
            await _storage.SetAsync(SyncedKey, synced);
            SyncPrefs.UpdateStatus(s => s.LastCallLogSyncAt = DateTime.UtcNow);
        }
        catch (Exception ex)
        {
            // Offline / network / backend down → the calls stay pending.
            _logger.LogWarning(ex, "Call log sync failed silently");
        }
    }
}
