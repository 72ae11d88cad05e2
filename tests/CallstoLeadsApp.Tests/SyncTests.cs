using Android.Telephony;
using AndroidX.Work;
using CallstoLeadsApp.Services;
using CallstoLeadsApp.Shared.Configuration;
using CallstoLeadsApp.Shared.Models;
using CallstoLeadsApp.Shared.Services;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging.Abstractions;

namespace CallstoLeadsApp.Tests;

public class SyncTests : IDisposable
{
    private readonly TestHost _host = new();
    private readonly LocalStorageService _storage = new();
    /// <summary>
    /// One AuthService shares this test's storage with the sync services, so they see its sign-in.
    /// </summary>
    private readonly AuthService _auth;

    public SyncTests() => _auth = new AuthService(new HttpClient(), _storage);

    public void Dispose() => _host.Dispose();

    /// <summary>
    /// Each call starts the given number of minutes before now, lasts 30 seconds, and uses SIM slot
    /// 1.
    /// </summary>
    private static CallHistoryModel Call(string number, int minutesAgo, string? audio = null) => new()
    {
        PhoneNumber = number, CallTime = DateTime.UtcNow.AddMinutes(-minutesAgo), CallDuration = 30, CallType = "Incoming", SimSlot = 1,
        AudioFilePath = audio
    };

    [Fact]
    public async Task OnlyCallsTheServerLacksAreSentAndOnlyWhenSignedIn()
    {
        var sync = new CallLogSyncService(new HttpClient(), _auth, _storage, NullLogger<CallLogSyncService>.Instance);
        var first = new[] { Call("+919811111111", 30), Call("+919822222222", 20) };

        // Before sign-in, bootstrap sends nothing.
        await sync.BootstrapAsync(first);
        Assert.Empty(TestHost.Store.Data.CallLogs);

        await _auth.LoginAsync("demo@example.com", "demo123");
        // Signed in but with a failing API, no LastCallLogSyncAt is recorded.
        ApiConfiguration.SetBaseUrl("http://localhost:9/api");
        await sync.BootstrapAsync(first);
        Assert.Null(SyncPrefs.LoadStatus().LastCallLogSyncAt);

        ApiConfiguration.SetBaseUrl(TestHost.BaseUrl);
        await sync.BootstrapAsync(first);
        Assert.Equal(new[] { "+919811111111", "+919822222222" }, TestHost.Store.Data.CallLogs.Select(c => c.PhoneNumber));
        Assert.All(TestHost.Store.Data.CallLogs, c => Assert.Equal(1, c.UserId));
        Assert.NotNull(SyncPrefs.LoadStatus().LastCallLogSyncAt);

        // The server's copy is cleared, yet only the new call is sent. The two bootstrapped calls
        // already count as sent.
        TestHost.Store.Data.CallLogs.Clear();
        await sync.SyncNewCallsAsync(first.Append(Call("+919833333333", 10)).ToList());
        Assert.Equal("+919833333333", Assert.Single(TestHost.Store.Data.CallLogs).PhoneNumber);

        // PushCallAsync sends a single call straight away, making two on the server.
        await sync.PushCallAsync(Call("+919844444444", 1));
        Assert.Equal(2, TestHost.Store.Data.CallLogs.Count);
    }

    [Fact]
    public async Task RecordingsAreUploadedOnceAndOnlyWithTheAudioSettingOn()
    {
        await _auth.LoginAsync("demo@example.com", "demo123");
        var upload = new CallRecordingUploadService(new HttpClient(), _auth, _storage, NullLogger<CallRecordingUploadService>.Instance);
        var audio = Path.Combine(_host.Root, "call.m4a");
        File.WriteAllBytes(audio, new byte[2048]);
        var calls = new[] { Call("+919811111111", 5, audio), Call("+919822222222", 4) };

        // With audio upload off, nothing is uploaded. Default settings turn it on.
        SyncPrefs.SaveSettings(new SyncSettings { AudioUploadEnabled = false });
        await upload.UploadPendingAsync(calls);
        Assert.Empty(TestHost.Store.Data.Recordings);

        SyncPrefs.SaveSettings(new SyncSettings());
        await upload.UploadPendingAsync(calls);
        // A second pass adds nothing. The call without an audio path is never uploaded.
        await upload.UploadPendingAsync(calls);
        var recording = Assert.Single(TestHost.Store.Data.Recordings);
        Assert.Equal(("+919811111111", "call.m4a", 2048L), (recording.PhoneNumber, recording.FileName, recording.Size));
        Assert.NotNull(SyncPrefs.LoadStatus().LastAudioUploadAt);
    }

    [Fact]
    public async Task TheAppPushesEndedCallsSchedulesBackgroundSyncAndItsWorkSyncs()
    {
        // A 1-minute interval is requested, but work is enqueued every 15 minutes, the WorkManager
        // minimum for periodic work.
        SyncPrefs.SaveSettings(new SyncSettings { SyncIntervalMinutes = 1 });
        var application = TestHost.Boot();
        await using var app = application.App!;
        Assert.Contains("WorkManager: enqueued call-log-sync every 15 min", _host.Log.ToString());
        await application.Services.GetRequiredService<IAuthService>().LoginAsync("demo@example.com", "demo123");

        TestHost.AddCall("+919811111111", DateTimeOffset.UtcNow.AddSeconds(-40), 40);
        TestHost.PhoneState(TelephonyManager.ExtraStateOffhook, "+919811111111");
        TestHost.PhoneState(TelephonyManager.ExtraStateIdle, "+919811111111");
        // Polls up to 100 times at 50 ms, which is 5 seconds, because the push after the idle
        // broadcast runs in the background.
        for (var i = 0; i < 100 && TestHost.Store.Data.CallLogs.Count == 0; i++) await Task.Delay(50);
        // The duration of 40 comes from the call_log row, not from the broadcast.
        Assert.Equal(40, Assert.Single(TestHost.Store.Data.CallLogs).CallDuration);

        TestHost.AddCall("+919822222222", DateTimeOffset.UtcNow.AddSeconds(-10), 10);
        // The recording's file name holds the number without "+" and is still matched to
        // +919822222222.
        _host.AddRecording("Call/919822222222.m4a", DateTimeOffset.UtcNow, 10);
        var result = new CallSyncWorker(application, new WorkerParameters()).DoWork();
        Assert.Equal("success", result.Name);
        Assert.Equal(2, TestHost.Store.Data.CallLogs.Count);
        Assert.Equal("+919822222222", Assert.Single(TestHost.Store.Data.Recordings).PhoneNumber);

        var controller = application.Services.GetRequiredService<IBackgroundSyncController>();
        controller.Apply(new SyncSettings { SyncIntervalMinutes = 60 });
        Assert.Contains("WorkManager: enqueued call-log-sync every 60 min", _host.Log.ToString());
        // Turning background sync off cancels the periodic work.
        controller.Apply(new SyncSettings { BackgroundSyncEnabled = false });
        Assert.Contains("WorkManager: cancelled call-log-sync", _host.Log.ToString());
    }
}
