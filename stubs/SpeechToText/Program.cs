// Stand-in for the speech-to-text service: POST /transcribe with the audio as the multipart field
// "file" answers {"text": "..."}, transcribed for real by Debian's pocketsphinx after sox makes
// the audio 16 kHz mono.
using SpeechToText;

var builder = WebApplication.CreateBuilder(args);
builder.Services.AddSingleton<Transcriber>();
var app = builder.Build();

app.MapPost("/transcribe", async (HttpRequest request, Transcriber transcriber) =>
{
    var file = (await request.ReadFormAsync()).Files.GetFile("file");
    if (file == null) return Results.BadRequest("The audio goes in the form field \"file\"");

    var work = Directory.CreateTempSubdirectory("stt-");
    try
    {
        var input = Path.Combine(work.FullName, "input" + Path.GetExtension(file.FileName));
        await using (var stream = File.Create(input))
            await file.CopyToAsync(stream);
        return Results.Ok(new { text = await transcriber.TranscribeAsync(input) });
    }
    catch (InvalidOperationException ex)
    {
        return Results.UnprocessableEntity(ex.Message);
    }
    finally
    {
        work.Delete(true);
    }
}).DisableAntiforgery();

app.Run();
