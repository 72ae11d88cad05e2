using System.Text.RegularExpressions;

namespace CallstoLeadsApp.Shared.VoiceToText
{
    /// <summary>
    /// Summary: the transcript's opening words. Category: the inquiry type of the New Lead form
    /// that the transcript names first, in any case and spacing, else "Other".
    /// </summary>
    public sealed class TranscriptionSummarizer : ITranscriptionSummarizer
    {
        private const int SummaryWords = 30;

        private static readonly string[] InquiryTypes = { "Bird Net", "Mosquito Net", "Invisible Grill", "Window Grill", "Door Lock" };

        public string Summarize(string transcription)
        {
            var words = transcription.Split((char[]?)null, StringSplitOptions.RemoveEmptyEntries);
            var summary = string.Join(' ', words.Take(SummaryWords));
            return words.Length > SummaryWords ? summary + "…" : summary;
        }

        public string DetectCategory(string transcription) =>
            InquiryTypes
                .Select(type => (type, match: Regex.Match(transcription, @"\b" + type.Replace(" ", @"\s*") + @"s?\b", RegexOptions.IgnoreCase)))
                .Where(t => t.match.Success)
                .OrderBy(t => t.match.Index)
                .Select(t => t.type)
                .FirstOrDefault() ?? "Other";
    }
}
