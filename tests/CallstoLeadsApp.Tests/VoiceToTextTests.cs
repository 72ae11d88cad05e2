using Android.Telephony;
using Bunit;
using CallstoLeadsApp.Services.VoiceToText;
using CallstoLeadsApp.Shared.Pages;
using CallstoLeadsApp.Shared.Services;
using CallstoLeadsApp.Shared.VoiceToText;
using CallstoLeadsApp.Shared.VoiceToText.Models;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging.Abstractions;

namespace CallstoLeadsApp.Tests;

public class VoiceToTextTests : IDisposable
{
    private const string Speech = "Hello, I would like a mosquito net for two windows. Please send the price.";

    private readonly TestHost _host = new();
    private readonly LocalStorageService _storage = new();
    private readonly TranscriptionStore _store;

    /// <summary>
    /// The store shares _storage with every pipeline built here, so records written by a pipeline
    /// are read back through it.
    /// </summary>
    public VoiceToTextTests() => _store = new TranscriptionStore(_storage);

    public void Dispose() => _host.Dispose();

    /// <summary>
    /// The pipeline as the app builds it, with the engine pointed at the given service.
    /// </summary>
    private VoiceToTextService Pipeline(string? speechToTextUrl)
    {
        var auth = new AuthService(new HttpClient(), _storage);
        var connectivity = new MauiConnectivityProvider();
        return new VoiceToTextService(_store, new TranscriptionSummarizer(),
            new TranscriptionSyncService(new HttpClient(), auth, NullLogger<TranscriptionSyncService>.Instance),
            new SpeechToTextEngine(new HttpClient(), connectivity, speechToTextUrl), new CallRecordingLocator(),
            new DeviceLocationProvider(), connectivity, _storage, NullLogger<VoiceToTextService>.Instance);
    }

    private static async Task<CallTranscriptionRecord> WaitForAsync(Func<Task<CallTranscriptionRecord?>> find, TranscriptionStatus status)
    {
        // 300 tries 100 ms apart give each record about 30 seconds to reach the status before the
        // test fails.
        for (var i = 0; i < 300; i++)
        {
            // A missing record or one still at an earlier status just means another poll.
            if (await find() is { } record && record.Status == status) return record;
            await Task.Delay(100);
        }
        throw new TimeoutException($"No record reached {status}");
    }

    [Fact]
    public async Task ARecordedCallEndsAsASyncedTranscriptOnTheApi()
    {
        // Set before Boot, so the services Boot builds can see the speech-to-text URL.
        Environment.SetEnvironmentVariable("SpeechToTextUrl", TestHost.SpeechToTextUrl);
        var application = TestHost.Boot();
        await using var app = application.App!;
        var services = application.Services;
        await services.GetRequiredService<IAuthService>().LoginAsync("demo@example.com", "demo123");
        await services.GetRequiredService<IVoiceToTextService>().SetEnabledAsync(true);
        Android.Runtime.Device.Position = (19.07, 72.87);

        var ended = DateTimeOffset.UtcNow;
        // The call starts 5 seconds before it ends and lasts 5 seconds, which lines up with the
        // 5-second recording ending at the same moment.
        TestHost.AddCall("+919811111111", ended.AddSeconds(-5), 5);
        var recording = _host.AddRecording("Call/919811111111_call.wav", ended, 5, speech: Speech);
        // Ringing, then off-hook, then idle is an answered call hanging up. The call is handled
        // only after that last state.
        foreach (var state in new[] { TelephonyManager.ExtraStateRinging, TelephonyManager.ExtraStateOffhook, TelephonyManager.ExtraStateIdle })
            TestHost.PhoneState(state, "+919811111111");

        var store = services.GetRequiredService<ITranscriptionStore>();
        var record = await WaitForAsync(async () => (await store.GetAllAsync()).FirstOrDefault(), TranscriptionStatus.Synced);
        Assert.Equal((recording, "Mosquito Net", 5), (record.RecordingPath, record.Category, record.CallDurationSeconds));
        Assert.Contains("mosquito net", record.Transcription);
        var pushed = Assert.Single(TestHost.Store.Data.Transcriptions);
        // The pushed row carries the demo login's user id and the device position set above.
        Assert.Equal((1, "+919811111111", "Mosquito Net", 19.07, 72.87), (pushed.UserId, pushed.PhoneNumber, pushed.Category, pushed.Latitude, pushed.Longitude));
        Assert.Equal(record.Summary, pushed.Summary);
        Assert.NotNull(SyncPrefs.LoadStatus().LastTranscriptionSyncAt);

        using var context = new BunitContext();
        context.Services.AddFallbackServiceProvider(services);
        // The page asks its injected IServiceProvider, which in bUnit is not the fallback.
        context.Services.AddSingleton(store);
        var page = context.Render<Transcriptions>();
        page.WaitForAssertion(() => Assert.Equal("Synced", page.Find(".tr-badge").TextContent));
        await page.InvokeAsync(() => page.Find(".tr-btn--open").Click());
        // The player is handed the recording's media URI with leave to read it.
        page.WaitForAssertion(() => Assert.Contains("dat=content://media/external/audio/media/1 typ=audio/* flg=0x10000001", _host.Log.ToString()));
    }

    [Fact]
    public async Task ARecordStopsWhereThePipelineCannotGoOn()
    {
        // The login lands in _storage, where the AuthService inside Pipeline looks for it.
        await new AuthService(new HttpClient(), _storage).LoginAsync("demo@example.com", "demo123");
        var ended = DateTimeOffset.UtcNow;
        async Task<CallTranscriptionRecord?> Handle(VoiceToTextService pipeline, string number)
        {
            await pipeline.HandleCallEndedAsync(number, ended.AddSeconds(-5).UtcDateTime, 5);
            return await _store.FindByCallAsync(number, ended.AddSeconds(-5).UtcDateTime);
        }
        // No recorded length, so only the number in a file's name matches it to its call.
        _host.AddRecording("Call/919811111111.wav", ended, 0, speech: Speech);
        _host.AddRecording("Call/919833333333.wav", ended, 0, speech: Speech);
        _host.AddRecording("Call/919844444444.wav", ended, 0);
        _host.AddRecording("Call/919855555555.wav", ended, 0, speech: Speech);
        var pipeline = Pipeline(TestHost.SpeechToTextUrl);

        // The pipeline is not yet enabled, so no record is made even though a recording exists.
        Assert.Null(await Handle(pipeline, "+919811111111"));
        await pipeline.SetEnabledAsync(true);
        // No recording carries this number, so nothing is recorded.
        Assert.Null(await Handle(pipeline, "+919822222222"));

        // With no service URL the record waits as Pending rather than failing.
        var unavailable = await Handle(Pipeline(null), "+919833333333");
        Assert.Equal((TranscriptionStatus.Pending, "No speech-to-text service is set (SpeechToTextUrl)"), (unavailable!.Status, unavailable.LastError));

        // This recording has no speech, so transcription fails and the error names sox.
        var failed = await Handle(pipeline, "+919844444444");
        Assert.Equal(TranscriptionStatus.Failed, failed!.Status);
        Assert.Contains("sox", failed.LastError);

        // With sync turned off the transcript stays on the phone. Nothing is pushed and no sync
        // time is saved.
        SyncPrefs.SaveSettings(new SyncSettings { TranscriptionSyncEnabled = false });
        var kept = await Handle(pipeline, "+919855555555");
        Assert.Equal(TranscriptionStatus.Transcribed, kept!.Status);
        Assert.Empty(TestHost.Store.Data.Transcriptions);
        Assert.Null(SyncPrefs.LoadStatus().LastTranscriptionSyncAt);
    }

    [Fact]
    public async Task PendingRecordsResumeWhenThePhoneComesBackOnline()
    {
        await new AuthService(new HttpClient(), _storage).LoginAsync("demo@example.com", "demo123");
        var ended = DateTimeOffset.UtcNow;
        _host.AddRecording("Call/919811111111.wav", ended, 5, speech: Speech);
        var pipeline = Pipeline(TestHost.SpeechToTextUrl);
        await pipeline.SetEnabledAsync(true);
        // Initialized before the call, so coming back online can resume the pending record.
        await pipeline.InitializeAsync();

        Android.Runtime.Device.Online = false;
        await pipeline.HandleCallEndedAsync("+919811111111", ended.AddSeconds(-5).UtcDateTime, 5);
        var pending = Assert.Single(await _store.GetAllAsync());
        Assert.Equal((TranscriptionStatus.Pending, "The phone is offline"), (pending.Status, pending.LastError));

        Android.Runtime.Device.Online = true;
        var synced = await WaitForAsync(async () => (await _store.GetAllAsync()).SingleOrDefault(), TranscriptionStatus.Synced);
        Assert.Null(synced.LastError);
        Assert.Single(TestHost.Store.Data.Transcriptions);
    }

    [Fact]
    public void TheCategoryIsTheFirstInquiryTypeNamedElseOther()
    {
        var summarizer = new TranscriptionSummarizer();

        // Case, doubled spaces and the plural still match.
        Assert.Equal("Mosquito Net", summarizer.DetectCategory("hello i need MOSQUITO  NETS for two windows"));
        // A name written as one word still matches. The first type named wins over the window
        // grill.
        Assert.Equal("Door Lock", summarizer.DetectCategory("a doorlock first and then a window grill"));
        // "net" inside another word does not count.
        Assert.Equal("Other", summarizer.DetectCategory("please call me back about the internet"));
        Assert.Equal("Other", summarizer.DetectCategory("a birdnetting quote"));
        var words = string.Join(' ', Enumerable.Range(1, 40).Select(i => "w" + i));
        // 40 words are cut to the first 30 plus an ellipsis.
        Assert.Equal(string.Join(' ', Enumerable.Range(1, 30).Select(i => "w" + i)) + "…", summarizer.Summarize(words));
        // Line breaks become spaces and the ends are trimmed.
        Assert.Equal("a short call", summarizer.Summarize("  a short\ncall "));
    }
}
