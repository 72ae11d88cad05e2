using Android.App;
using Android.Runtime;
using CallstoLeadsApp.Services;
using CallstoLeadsApp.Shared.Services;
using CallstoLeadsApp.Shared.VoiceToText;

namespace CallstoLeadsApp;

[Application]
public class MainApplication : MauiApplication
{
    public MainApplication(IntPtr handle, JniHandleOwnership ownership)
        : base(handle, ownership)
    {
    }

    protected override MauiApp CreateMauiApp() => MauiProgram.CreateMauiApp();

    /// <summary>
    /// Runs whenever Android starts the app's process, also for a phone-state broadcast with no
    /// page open: ended calls are pushed and transcribed from here, the saved sync settings are
    /// applied, and voice-to-text resumes for a saved session.
    /// </summary>
    public override void OnCreate()
    {
        base.OnCreate();
        Services.GetRequiredService<CallListenerService>().CallEnded += OnCallEnded;
        Services.GetRequiredService<IBackgroundSyncController>().Apply(SyncPrefs.LoadSettings());
        _ = InitializeVoiceToTextAsync();
    }

    private async Task InitializeVoiceToTextAsync()
    {
        if (await Services.GetRequiredService<IAuthService>().IsAuthenticatedAsync())
            await Services.GetRequiredService<IVoiceToTextService>().InitializeAsync();
    }

    /// <summary>
    /// The ended call's own row is the newest call log row for its number; its duration is what
    /// voice-to-text needs and the event lacks.
    /// </summary>
    private async void OnCallEnded(object? sender, (string PhoneNumber, DateTime CallTime, string CallType) call)
    {
        var calls = await Services.GetRequiredService<ICallListenerService>().GetCallHistoryAsync();
        var row = calls.Where(c => c.PhoneNumber == call.PhoneNumber).MaxBy(c => c.CallTime);
        if (row != null)
            await Services.GetRequiredService<ICallLogSyncService>().PushCallAsync(row);
        await Services.GetRequiredService<IVoiceToTextService>().HandleCallEndedAsync(call.PhoneNumber, call.CallTime, row?.CallDuration ?? 0);
    }
}
