// Stand-in for the backend API: the endpoints of the app's ApiConfiguration plus sign-in, as a
// minimal API that answers in the {success, message, data} envelope and keeps its data in
// memory, or in the JSON file that the ApiDataFile setting names.
using System.Text.Json;
using CallstoLeadsApi;

var builder = WebApplication.CreateBuilder(args);
builder.Services.AddSingleton(sp => new ApiStore(builder.Configuration["ApiDataFile"]));
var app = builder.Build();

var users = JsonSerializer.Deserialize<List<User>>(
    File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "users.json")), JsonSerializerOptions.Web)!;

static IResult Ok(object? data, string message = "OK") => Results.Ok(new { success = true, message, data });
static IResult Fail(int status, string message) => Results.Json(new { success = false, message, data = (object?)null }, statusCode: status);

var api = app.MapGroup("/api");

api.MapPost("/AuthAPI/login", (Credentials c) =>
{
    var user = users.FirstOrDefault(u => string.Equals(u.Email, c.Email, StringComparison.OrdinalIgnoreCase) && u.Password == c.Password);
    return user == null
        ? Fail(401, "Invalid email or password")
        : Ok(new { user.UserId, user.Name, user.Email, user.BusinessName, user.PlanName, user.MonthlyLimit }, "Signed in");
});

api.MapPost("/LeadsLogAPI/create", (Lead lead, ApiStore store) =>
{
    if (string.IsNullOrWhiteSpace(lead.MobileNumber)) return Fail(400, "Mobile number is required");
    return Ok(store.Change(d =>
    {
        lead.Id = d.Leads.Count == 0 ? 1 : d.Leads.Max(l => l.Id) + 1;
        lead.CreatedAt = lead.UpdatedAt = DateTime.Now;
        d.Leads.Add(lead);
        return lead;
    }), "Lead created");
});

api.MapGet("/LeadsLogAPI", (int? userId, ApiStore store) =>
    Ok(store.Read(d => d.Leads.Where(l => userId == null || l.UserId == userId).OrderByDescending(l => l.DateTime).ToList())));

api.MapGet("/LeadsLogAPI/{id:int}", (int id, ApiStore store) =>
    store.Read(d => d.Leads.FirstOrDefault(l => l.Id == id)) is { } lead ? Ok(lead) : Fail(404, "Lead not found"));

api.MapPut("/LeadsLogAPI/{id:int}", (int id, Lead lead, ApiStore store) =>
    store.Change(d =>
    {
        var index = d.Leads.FindIndex(l => l.Id == id);
        if (index < 0) return null;
        lead.Id = id;
        lead.CreatedAt = d.Leads[index].CreatedAt;
        lead.UpdatedAt = DateTime.Now;
        return d.Leads[index] = lead;
    }) is { } updated ? Ok(updated, "Lead updated") : Fail(404, "Lead not found"));

api.MapDelete("/LeadsLogAPI/{id:int}", (int id, ApiStore store) =>
    store.Change(d => d.Leads.RemoveAll(l => l.Id == id) > 0) ? Ok(true, "Lead deleted") : Fail(404, "Lead not found"));

api.MapPost("/LeadsLogAPI/{id:int}/status", (int id, StatusChange change, ApiStore store) =>
    store.Change(d =>
    {
        var lead = d.Leads.FirstOrDefault(l => l.Id == id);
        if (lead != null)
        {
            lead.Status = change.Status;
            lead.UpdatedAt = DateTime.Now;
        }
        return lead;
    }) is { } changed ? Ok(changed, "Status updated") : Fail(404, "Lead not found"));

api.MapPost("/LeadsLogAPI/followup", (FollowUp followUp, ApiStore store) =>
    store.Change(d =>
    {
        if (d.Leads.All(l => l.Id != followUp.LeadId)) return false;
        followUp.Id = d.FollowUps.Count + 1;
        d.FollowUps.Add(followUp);
        return true;
    }) ? Ok(true, "Follow-up added") : Fail(404, "Lead not found"));

api.MapPost("/CallLogAPI/sync", (List<CallLog> calls, ApiStore store) =>
    Ok(store.Change(d => calls.Count(c => d.AddCallLog(c))), "Call logs synced"));

api.MapPost("/CallLogAPI/add", (CallLog call, ApiStore store) =>
    Ok(store.Change(d => d.AddCallLog(call)), "Call log added"));

api.MapGet("/CallLogAPI/{userId:int}", (int userId, ApiStore store) =>
    Ok(store.Read(d => d.CallLogs.Where(c => c.UserId == userId).OrderByDescending(c => c.CallTime).ToList())));

api.MapPost("/CallRecordingAPI/upload", async (HttpRequest request, ApiStore store) =>
{
    var form = await request.ReadFormAsync();
    var file = form.Files.GetFile("file");
    if (file == null || !int.TryParse(form["userId"], out var userId)) return Fail(400, "userId and file are required");
    var recording = new Recording(userId, form["phoneNumber"].ToString(), DateTime.Parse(form["callTime"].ToString()).ToUniversalTime(), file.FileName, file.Length);
    store.Change(d => { d.Recordings.Add(recording); return recording; });
    return Ok(recording, "Recording uploaded");
}).DisableAntiforgery();

api.MapPost("/CallTranscriptionAPI/add", (CallTranscription transcription, ApiStore store) =>
    Ok(store.Change(d => { d.Transcriptions.Add(transcription); return transcription; }), "Transcription added"));

api.MapGet("/CallTranscriptionAPI/{userId:int}", (int userId, ApiStore store) =>
    Ok(store.Read(d => d.Transcriptions.Where(t => t.UserId == userId).OrderByDescending(t => t.CallTime).ToList())));

app.Run();
