/*
 * Stores sync preferences and last-sync timestamps in sync_settings.json and sync_status.json, in
 * the same folder LocalStorageService uses. Every file access goes through one static lock, which
 * serializes calls within this process only. Loads fall back to fresh defaults when a file is
 * missing, unreadable or holds JSON null, and writes drop errors silently.
 */
using System.Text.Json;

namespace CallstoLeadsApp.Shared.Services;

/// <summary>
/// Sync preferences + non-secret sync status, kept in their own small JSON files.
/// </summary>
public class SyncSettings
{
    /// <summary>
    /// These initializers also apply when a saved file lacks a property, since System.Text.Json
    /// leaves unmatched properties at their initial values.
    /// </summary>
    public bool BackgroundSyncEnabled { get; set; } = true;
    public int SyncIntervalMinutes { get; set; } = 15;
    public bool AudioUploadEnabled { get; set; } = true;
    public bool TranscriptionSyncEnabled { get; set; } = true;
}

public class SyncStatus
{
    /// <summary>
    /// Each timestamp stays null until an UpdateStatus call sets it.
    /// </summary>
    public DateTime? LastCallLogSyncAt { get; set; }
    public DateTime? LastAudioUploadAt { get; set; }
    public DateTime? LastTranscriptionSyncAt { get; set; }
}

public static class SyncPrefs
{
    private static readonly object _lock = new();

    /// <summary>
    /// Recomputed and recreated on every access, so a folder deleted while the app runs comes back
    /// on the next call.
    /// </summary>
    private static string Dir
    {
        get
        {
            var d = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "CallstoLeads", "leads");
            Directory.CreateDirectory(d);
            return d;
        }
    }

    private static string SettingsPath => Path.Combine(Dir, "sync_settings.json");
    private static string StatusPath => Path.Combine(Dir, "sync_status.json");

    public static SyncSettings LoadSettings()
    {
        try { lock (_lock) { return File.Exists(SettingsPath) ? JsonSerializer.Deserialize<SyncSettings>(File.ReadAllText(SettingsPath)) ?? new SyncSettings() : new SyncSettings(); } }
        catch { return new SyncSettings(); }
    }

    public static void SaveSettings(SyncSettings settings)
    {
        try { lock (_lock) { File.WriteAllText(SettingsPath, JsonSerializer.Serialize(settings)); } }
        catch { }
    }

    public static SyncStatus LoadStatus()
    {
        try { lock (_lock) { return File.Exists(StatusPath) ? JsonSerializer.Deserialize<SyncStatus>(File.ReadAllText(StatusPath)) ?? new SyncStatus() : new SyncStatus(); } }
        catch { return new SyncStatus(); }
    }

    /// <summary>
    /// Reading, mutating and writing under one lock keeps concurrent updates of different fields
    /// from overwriting each other; if mutate throws, nothing is written.
    /// </summary>
    public static void UpdateStatus(Action<SyncStatus> mutate)
    {
        try
        {
            lock (_lock)
            {
                var s = File.Exists(StatusPath) ? JsonSerializer.Deserialize<SyncStatus>(File.ReadAllText(StatusPath)) ?? new SyncStatus() : new SyncStatus();
                mutate(s);
                File.WriteAllText(StatusPath, JsonSerializer.Serialize(s));
            }
        }
        catch { }
    }
}
