using CallstoLeadsApp.Shared.Services;
using CallstoLeadsApp.Shared.VoiceToText.Models;

namespace CallstoLeadsApp.Shared.VoiceToText
{
    /// <summary>
    /// Keeps every record in one local storage list; one lock serializes the read-change-write.
    /// </summary>
    public sealed class TranscriptionStore : ITranscriptionStore
    {
        private const string RecordsKey = "call_transcriptions";

        private readonly ILocalStorageService _storage;
        private readonly SemaphoreSlim _lock = new(1, 1);

        public TranscriptionStore(ILocalStorageService storage)
        {
            _storage = storage;
        }

        public async Task<List<CallTranscriptionRecord>> GetAllAsync() =>
            await _storage.GetAsync<List<CallTranscriptionRecord>>(RecordsKey) ?? new List<CallTranscriptionRecord>();

        public async Task<CallTranscriptionRecord?> FindByCallAsync(string phoneNumber, DateTime callTime) =>
            (await GetAllAsync()).FirstOrDefault(r =>
                r.PhoneNumber == phoneNumber && r.CallTime.ToUniversalTime() == callTime.ToUniversalTime());

        public Task SaveAsync(CallTranscriptionRecord record) =>
            ChangeAsync(records =>
            {
                records.RemoveAll(r => r.Id == record.Id);
                records.Add(record);
            });

        public Task DeleteAsync(string id) => ChangeAsync(records => records.RemoveAll(r => r.Id == id));

        private async Task ChangeAsync(Action<List<CallTranscriptionRecord>> change)
        {
            await _lock.WaitAsync();
            try
            {
                var records = await GetAllAsync();
                change(records);
                await _storage.SetAsync(RecordsKey, records);
            }
            finally
            {
                _lock.Release();
            }
        }
    }
}
