using CallstoLeadsApp.Shared.Models;
using CallstoLeadsApp.Shared.VoiceToText;

namespace CallstoLeadsApp.Services.VoiceToText
{
    /// <summary>
    /// Finds a just-ended call's recording in the media store with the call history's own
    /// candidate query and matching.
    /// </summary>
    public sealed class CallRecordingLocator : ICallRecordingLocator
    {
        public Task<string?> FindRecordingAsync(string phoneNumber, DateTime callEndedAt, int callDurationSeconds)
        {
            // As in the call history, a call with no duration has no recording.
            if (callDurationSeconds <= 0) return Task.FromResult<string?>(null);

            return Task.Run(() =>
            {
                var call = new CallHistoryModel
                {
                    PhoneNumber = phoneNumber,
                    CallTime = callEndedAt.AddSeconds(-callDurationSeconds),
                    CallDuration = callDurationSeconds
                };
                var candidates = CallListenerService.QueryRecordingCandidates(call.CallTime);
                return CallListenerService.MatchRecording(call, candidates, new HashSet<string>());
            });
        }
    }
}
