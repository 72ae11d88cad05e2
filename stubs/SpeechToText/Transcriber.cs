// Stand-in for the speech-to-text service: the transcription itself, by Debian's sox and pocketsphinx.
using System.Diagnostics;

namespace SpeechToText;

public class Transcriber
{
    /// <summary>
    /// Converts the audio with sox, then reads pocketsphinx's hypotheses, one line per utterance.
    /// Throws InvalidOperationException with the tool's message when either fails.
    /// </summary>
    public async Task<string> TranscribeAsync(string audioPath)
    {
        var wav = Path.ChangeExtension(audioPath, ".16k.wav");
        await RunAsync("sox", audioPath, "-r", "16000", "-c", "1", "-b", "16", wav);
        var text = await RunAsync("pocketsphinx_continuous", "-infile", wav, "-logfn", "/dev/null");
        return string.Join(' ', text.Split('\n', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries));
    }

    private static async Task<string> RunAsync(string program, params string[] arguments)
    {
        var start = new ProcessStartInfo(program, arguments) { RedirectStandardOutput = true, RedirectStandardError = true };
        using var process = Process.Start(start)!;
        var output = process.StandardOutput.ReadToEndAsync();
        var error = process.StandardError.ReadToEndAsync();
        await process.WaitForExitAsync();
        if (process.ExitCode != 0) throw new InvalidOperationException($"{program}: {(await error).Trim()}");
        return await output;
    }
}
