using System.Net.Http.Json;

namespace CallstoLeadsApp.Shared.VoiceToText
{
    /// <summary>
    /// Sends the audio file, as the multipart field "file", to the speech-to-text service at the
    /// SpeechToTextUrl setting, which answers {"text": "..."}.
    /// </summary>
    public sealed class SpeechToTextEngine : ISpeechToTextEngine
    {
        private readonly HttpClient _http;
        private readonly IConnectivityProvider _connectivity;
        private readonly string? _serviceUrl;

        public SpeechToTextEngine(HttpClient http, IConnectivityProvider connectivity, string? serviceUrl)
        {
            _http = http;
            _connectivity = connectivity;
            _serviceUrl = serviceUrl;
        }

        public string? UnavailableReason { get; private set; }

        public Task<bool> IsAvailableAsync()
        {
            UnavailableReason = string.IsNullOrEmpty(_serviceUrl) ? "No speech-to-text service is set (SpeechToTextUrl)"
                : !_connectivity.IsOnline ? "The phone is offline"
                : null;
            return Task.FromResult(UnavailableReason == null);
        }

        /// <summary>
        /// Throws when the service refuses the audio, with the service's message.
        /// </summary>
        public async Task<string?> TranscribeAsync(string audioFilePath, CancellationToken ct = default)
        {
            using var content = new MultipartFormDataContent();
            content.Add(new ByteArrayContent(await File.ReadAllBytesAsync(audioFilePath, ct)), "file", Path.GetFileName(audioFilePath));

            var response = await _http.PostAsync(_serviceUrl, content, ct);
            if (!response.IsSuccessStatusCode)
                throw new InvalidOperationException($"Speech-to-text failed: {await response.Content.ReadAsStringAsync(ct)}");

            var result = await response.Content.ReadFromJsonAsync<Dictionary<string, string>>(ct);
            return result?.GetValueOrDefault("text");
        }
    }
}
