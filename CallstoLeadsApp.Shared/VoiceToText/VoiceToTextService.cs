using CallstoLeadsApp.Shared.Services;
using CallstoLeadsApp.Shared.VoiceToText.Models;
using Microsoft.Extensions.Logging;

namespace CallstoLeadsApp.Shared.VoiceToText
{
    /// <summary>
    /// A record moves Pending → Transcribed → Synced, or to Failed with its error. It stays Pending,
    /// with the reason in LastError, while the engine is unavailable, and Transcribed while sync
    /// is off or the phone offline; ProcessPendingAsync picks both up again, as does coming back
    /// online after InitializeAsync.
    /// </summary>
    public sealed class VoiceToTextService : IVoiceToTextService
    {
        private const string EnabledKey = "voice_to_text_enabled";

        private readonly ITranscriptionStore _store;
        private readonly ITranscriptionSummarizer _summarizer;
        private readonly ITranscriptionSyncService _sync;
        private readonly ISpeechToTextEngine _engine;
        private readonly ICallRecordingLocator _locator;
        private readonly IDeviceLocationProvider _location;
        private readonly IConnectivityProvider _connectivity;
        private readonly ILocalStorageService _storage;
        private readonly ILogger<VoiceToTextService> _logger;
        /// <summary>
        /// One record is processed at a time, so a resume and a new call never push one twice.
        /// </summary>
        private readonly SemaphoreSlim _processing = new(1, 1);
        private bool _initialized;

        public VoiceToTextService(
            ITranscriptionStore store,
            ITranscriptionSummarizer summarizer,
            ITranscriptionSyncService sync,
            ISpeechToTextEngine engine,
            ICallRecordingLocator locator,
            IDeviceLocationProvider location,
            IConnectivityProvider connectivity,
            ILocalStorageService storage,
            ILogger<VoiceToTextService> logger)
        {
            _store = store;
            _summarizer = summarizer;
            _sync = sync;
            _engine = engine;
            _locator = locator;
            _location = location;
            _connectivity = connectivity;
            _storage = storage;
            _logger = logger;
        }

        public async Task<bool> IsEnabledAsync() => await _storage.GetAsync<bool>(EnabledKey);

        public Task SetEnabledAsync(bool enabled) => _storage.SetAsync(EnabledKey, enabled);

        public async Task InitializeAsync()
        {
            if (!_initialized)
            {
                _initialized = true;
                _connectivity.ConnectivityChanged += async (_, online) =>
                {
                    if (online) await ProcessPendingAsync();
                };
            }
            await ProcessPendingAsync();
        }

        public async Task HandleCallEndedAsync(string phoneNumber, DateTime callTime, int callDurationSeconds)
        {
            try
            {
                if (!await IsEnabledAsync()) return;
                if (await _store.FindByCallAsync(phoneNumber, callTime) != null) return;

                var recording = await _locator.FindRecordingAsync(phoneNumber, callTime.AddSeconds(callDurationSeconds), callDurationSeconds);
                if (recording == null) return;

                var location = await _location.GetLocationAsync();
                var record = new CallTranscriptionRecord
                {
                    PhoneNumber = phoneNumber,
                    CallTime = callTime,
                    CallDurationSeconds = callDurationSeconds,
                    RecordingPath = recording,
                    Status = TranscriptionStatus.Pending,
                    Latitude = location?.Latitude,
                    Longitude = location?.Longitude
                };
                await _store.SaveAsync(record);
                await ProcessAsync(record);
            }
            catch (Exception ex)
            {
                _logger.LogWarning(ex, "Voice-to-text failed for a call that ended");
            }
        }

        public async Task ProcessPendingAsync()
        {
            foreach (var record in await _store.GetAllAsync())
            {
                if (record.Status is TranscriptionStatus.Pending or TranscriptionStatus.Transcribed)
                    await ProcessAsync(record);
            }
        }

        private async Task ProcessAsync(CallTranscriptionRecord record)
        {
            await _processing.WaitAsync();
            try
            {
                // A copy read before the wait may since have been processed; the stored one counts.
                record = (await _store.GetAllAsync()).FirstOrDefault(r => r.Id == record.Id) ?? record;
                if (record.Status == TranscriptionStatus.Pending)
                {
                    if (!await _engine.IsAvailableAsync())
                    {
                        record.LastError = _engine.UnavailableReason ?? "Speech-to-text is unavailable";
                        await _store.SaveAsync(record);
                        return;
                    }

                    var text = await _engine.TranscribeAsync(record.RecordingPath);
                    if (string.IsNullOrWhiteSpace(text))
                        throw new InvalidOperationException("No speech was recognised in the recording");

                    record.Transcription = text;
                    record.Summary = _summarizer.Summarize(text);
                    record.Category = _summarizer.DetectCategory(text);
                    record.Status = TranscriptionStatus.Transcribed;
                    record.LastError = null;
                    await _store.SaveAsync(record);
                }

                if (record.Status == TranscriptionStatus.Transcribed
                    && SyncPrefs.LoadSettings().TranscriptionSyncEnabled
                    && _connectivity.IsOnline
                    && await _sync.PushAsync(record))
                {
                    record.Status = TranscriptionStatus.Synced;
                    await _store.SaveAsync(record);
                }
            }
            catch (Exception ex)
            {
                record.Status = TranscriptionStatus.Failed;
                record.LastError = ex.Message;
                await _store.SaveAsync(record);
            }
            finally
            {
                _processing.Release();
            }
        }
    }
}
