/*
 * Loads the saved sync settings and last status from SyncPrefs, then looks up the optional
 * voice-to-text and background sync services at runtime. Saving stores the settings first, passes
 * them to the controller if one is registered, and shows a saved flag for a short time.
 */
using CallstoLeadsApp.Shared.Services;
using CallstoLeadsApp.Shared.VoiceToText;
using Microsoft.AspNetCore.Components;

namespace CallstoLeadsApp.Shared.Pages;

public partial class Settings : ComponentBase
{
    private SyncSettings _settings = new();
    private SyncStatus   _status   = new();
    private bool _saved;
    private IVoiceToTextService? _voiceToText;
    private bool _voiceToTextEnabled;

    [Inject] private IServiceProvider ServiceProvider { get; set; } = null!;

    protected override void OnInitialized()
    {
        _settings = SyncPrefs.LoadSettings();
        _status   = SyncPrefs.LoadStatus();
    }

    /// <summary>
    /// Voice-to-text is optional like the controller: without it the toggle is not shown.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        // GetService returns null for a service that is not registered, so it does not fail the
        // way [Inject] would.
        _voiceToText = ServiceProvider.GetService(typeof(IVoiceToTextService)) as IVoiceToTextService;
        if (_voiceToText != null)
            _voiceToTextEnabled = await _voiceToText.IsEnabledAsync();
    }

    private Task ToggleVoiceToTextAsync() => _voiceToText!.SetEnabledAsync(_voiceToTextEnabled);

    private async Task SaveAsync()
    {
        SyncPrefs.SaveSettings(_settings);
        if (ServiceProvider.GetService(typeof(IBackgroundSyncController)) is IBackgroundSyncController c)
            c.Apply(_settings);

        _saved = true;
        StateHasChanged();
        // The flag clears after 2500 ms.
        await Task.Delay(2500);
        _saved = false;
    }

    private static string FormatWhen(DateTime? utc)
    {
        if (utc is null) return "Never";
        var ago = DateTime.UtcNow - utc.Value;
        if (ago.TotalMinutes < 1)  return "Just now";
        // Values are truncated: 90 seconds shows "1 min ago", and 150 minutes shows "2 hour(s)
        // ago".
        if (ago.TotalMinutes < 60) return $"{(int)ago.TotalMinutes} min ago";
        if (ago.TotalHours   < 24) return $"{(int)ago.TotalHours} hour(s) ago";
        // After 24 hours, the page shows the absolute local time instead of a relative one.
        return utc.Value.ToLocalTime().ToString("dd MMM yyyy HH:mm");
    }
}
