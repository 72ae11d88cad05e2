using System.Net.Http.Headers;
using CallstoLeadsApp.Shared.Configuration;
using CallstoLeadsApp.Shared.Models;
using Microsoft.Extensions.Logging;

namespace CallstoLeadsApp.Shared.Services;

/// <summary>
/// Uploads captured call-recording files to the backend so the web dashboard
/// can serve a playable URL.
///
/// Offline-first hardening: NEVER throws — a failed upload is left pending and
/// retried on the next run. Only files not yet uploaded (tracked locally) are
/// sent, capped per run so the first boot after install doesn't mass-upload.
/// Upload is a no-op until signed in.
/// </summary>
public sealed class CallRecordingUploadService : ICallRecordingUploadService
{
    private readonly HttpClient _http;
    private readonly IAuthService _auth;
    private readonly ILocalStorageService _storage;
    private readonly ILogger<CallRecordingUploadService> _logger;

    private const string UploadedKey = "uploaded_recordings";
    private const int MaxPerRun = 5;
    private const long MaxFileBytes = 50_000_000; // 50 MB sanity cap

    public CallRecordingUploadService(
        HttpClient http,
        IAuthService auth,
        ILocalStorageService storage,
        ILogger<CallRecordingUploadService> logger)
    {
        _http = http;
        _auth = auth;
        _storage = storage;
        _logger = logger;
    }

    public async Task UploadPendingAsync(IReadOnlyList<CallHistoryModel> calls)
    {
        try
        {
            // Checked before sign-in or any disk work, so turning uploads off in settings stops
            // them with no other side effects.
            if (!SyncPrefs.LoadSettings().AudioUploadEnabled) return;

            var user = await _auth.GetCurrentUserAsync();
            if (user is null) return;

            // GetAsync gives null for a missing or unreadable list, so every recording then counts
            // as not yet uploaded.
            var uploaded = await _storage.GetAsync<List<string>>(UploadedKey) ?? new List<string>();
            var uploadedSet = new HashSet<string>(uploaded);

            // Newest calls first, at most MaxPerRun per run. With 12 pending recordings, three
            // runs clear them (5, 5, 2).
            var batch = calls
                .Where(c => !string.IsNullOrEmpty(c.AudioFilePath) && File.Exists(c.AudioFilePath))
                .Where(c => !uploadedSet.Contains(Key(c)))
                .OrderByDescending(c => c.CallTime)
                .Take(MaxPerRun)
                .ToList();

            if (batch.Count == 0) return;

            foreach (var call in batch)
            {
                if (await UploadOneAsync(user.UserId, call))
                {
                    // The list is saved after each success rather than once at the end, so a crash
                    // mid-batch does not resend files already accepted.
                    uploaded.Add(Key(call));
                    await _storage.SetAsync(UploadedKey, uploaded);
                    SyncPrefs.UpdateStatus(s => s.LastAudioUploadAt = DateTime.UtcNow);
                }
            }
        }
        catch (Exception ex)
        {
            // Never let a recording-upload problem affect the app.
            _logger.LogWarning(ex, "Recording upload batch failed silently");
        }
    }

    private async Task<bool> UploadOneAsync(int userId, CallHistoryModel call)
    {
        try
        {
            var fileInfo = new FileInfo(call.AudioFilePath!);
            if (fileInfo.Length > MaxFileBytes)
            {
                _logger.LogWarning("Recording too large to upload ({Size} bytes): {Path}",
                    fileInfo.Length, call.AudioFilePath);
                // Treated as done so its key is recorded and the file is skipped on every later
                // run. LastAudioUploadAt is still stamped.
                return true; // don't retry forever on an oversized file
            }

            using var content = new MultipartFormDataContent();
            content.Add(new StringContent(userId.ToString()), "userId");
            content.Add(new StringContent(call.PhoneNumber ?? string.Empty), "phoneNumber");
            content.Add(new StringContent(call.CallTime.ToUniversalTime().ToString("o")), "callTime");

            var bytes = await File.ReadAllBytesAsync(call.AudioFilePath!);
            var fileContent = new ByteArrayContent(bytes);
            fileContent.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");
            content.Add(fileContent, "file", Path.GetFileName(call.AudioFilePath));

            var url = ApiConfiguration.BuildEndpoint("CallRecordingAPI/upload");
            var response = await _http.PostAsync(url, content);
            if (response.IsSuccessStatusCode)
            {
                _logger.LogInformation("Recording uploaded for {Phone} @ {Time}", call.PhoneNumber, call.CallTime);
                return true;
            }

            _logger.LogWarning("Recording upload HTTP {Status} for {Phone}",
                (int)response.StatusCode, call.PhoneNumber);
            // Returning false leaves the key unrecorded, so this call is picked again next run.
            return false; // transient HTTP error → retry next run
        }
        catch (Exception ex)
        {
            // Offline / network / backend down → leave pending for next run.
            _logger.LogWarning(ex, "Recording upload failed silently for {Phone}", call.PhoneNumber);
            return false;
        }
    }

    /// <summary>
    /// A recording's identity is phone number plus UTC ticks of the call time, and a null phone
    /// leaves an empty prefix. Changing this format makes every earlier upload look pending again.
    /// </summary>
    internal static string Key(CallHistoryModel c) => $"{c.PhoneNumber}|{c.CallTime.ToUniversalTime().Ticks}";
}
