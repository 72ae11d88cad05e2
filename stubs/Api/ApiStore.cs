// Stand-in for the backend API: its data, kept in memory or in one JSON file.
using System.Text.Json;

namespace CallstoLeadsApi;

public record User(int UserId, string Name, string Email, string Password, string? BusinessName, string PlanName, int MonthlyLimit);

public record Credentials(string Email, string Password);

public record StatusChange(string Status);

public class Lead
{
    public int Id { get; set; }
    public int? UserId { get; set; }
    public string MobileNumber { get; set; } = string.Empty;
    public string? ContactName { get; set; }
    public string? Location { get; set; }
    public string InquiryType { get; set; } = string.Empty;
    public string Summary { get; set; } = string.Empty;
    public string Status { get; set; } = "Pending";
    public DateTime DateTime { get; set; }
    public string? CallRecordingUrl { get; set; }
    public DateTime CreatedAt { get; set; }
    public DateTime UpdatedAt { get; set; }
}

public class FollowUp
{
    public int Id { get; set; }
    public int LeadId { get; set; }
    public DateTime Date { get; set; }
    public string FollowUpType { get; set; } = string.Empty;
    public string Notes { get; set; } = string.Empty;
}

public record CallLog(int UserId, string PhoneNumber, string? ContactName, DateTime CallTime, int CallDuration, string CallType, int SimSlot);

public record Recording(int UserId, string PhoneNumber, DateTime CallTime, string FileName, long Size);

public record CallTranscription(int UserId, string PhoneNumber, DateTime CallTime, int CallDurationSeconds, string? Transcription, string? Summary, string? Category, double? Latitude, double? Longitude);

public class ApiData
{
    public List<Lead> Leads { get; set; } = new();
    public List<FollowUp> FollowUps { get; set; } = new();
    public List<CallLog> CallLogs { get; set; } = new();
    public List<Recording> Recordings { get; set; } = new();
    public List<CallTranscription> Transcriptions { get; set; } = new();

    /// <summary>
    /// A call already stored for the same user, number and time is not stored twice.
    /// </summary>
    public bool AddCallLog(CallLog call)
    {
        if (CallLogs.Any(c => c.UserId == call.UserId && c.PhoneNumber == call.PhoneNumber && c.CallTime.ToUniversalTime() == call.CallTime.ToUniversalTime()))
            return false;
        CallLogs.Add(call);
        return true;
    }
}

/// <summary>
/// All data behind one lock; with a data file, it is loaded at start and written after each change.
/// </summary>
public class ApiStore
{
    private readonly object _lock = new();
    private readonly string? _file;

    public ApiStore(string? file)
    {
        _file = file;
        Data = file != null && File.Exists(file)
            ? JsonSerializer.Deserialize<ApiData>(File.ReadAllText(file), JsonSerializerOptions.Web) ?? new ApiData()
            : new ApiData();
    }

    public ApiData Data { get; }

    public T Read<T>(Func<ApiData, T> read)
    {
        lock (_lock) return read(Data);
    }

    public T Change<T>(Func<ApiData, T> change)
    {
        lock (_lock)
        {
            var result = change(Data);
            if (_file != null) File.WriteAllText(_file, JsonSerializer.Serialize(Data, JsonSerializerOptions.Web));
            return result;
        }
    }
}
