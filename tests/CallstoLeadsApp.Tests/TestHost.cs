using System.Text.Json.Nodes;
using CallstoLeadsApi;
using CallstoLeadsApp.Shared.Configuration;
using CallstoLeadsApp.Shared.Models;
using CallstoLeadsApp.Shared.Services;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.DependencyInjection;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CallstoLeadsApp.Tests;

/// <summary>
/// One stand-in API on a loopback port for the whole run, with the app pointed at it, and a fresh
/// phone folder and app data folder for each test.
/// </summary>
public sealed class TestHost : IDisposable
{
    /// <summary>
    /// Started once for the whole run and shared by every test, which is why the constructor
    /// empties its store and parallel test runs are disabled.
    /// </summary>
    private static readonly WebApplicationFactory<ApiStore> _api = Start<ApiStore>();
    /// <summary>
    /// Lazy, so this server starts only when a test first reads SpeechToTextUrl.
    /// </summary>
    private static readonly Lazy<WebApplicationFactory<SpeechToText.Transcriber>> _speechToText = new(Start<SpeechToText.Transcriber>);
    /// <summary>
    /// Captured before redirection, so Dispose can restore the real console.
    /// </summary>
    private readonly TextWriter _console = Console.Out;

    public TestHost()
    {
        // Renders wait on real HTTP calls, so bUnit waits longer than its default.
        Bunit.BunitContext.DefaultWaitTimeout = TimeSpan.FromSeconds(15);
        Console.SetOut(Log);
        Root = Directory.CreateTempSubdirectory("c2l-").FullName;
        // App data and phone state live under this test's own root, so each test starts empty.
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Directory.CreateDirectory(Path.Combine(Root, "data")).FullName);
        Environment.SetEnvironmentVariable("ANDROID_DEVICE_DIR", Path.Combine(Root, "device"));
        // Both the variable and ApiConfiguration are reset, since a test may point
        // ApiConfiguration elsewhere.
        Environment.SetEnvironmentVariable("ApiBaseUrl", BaseUrl);
        ApiConfiguration.SetBaseUrl(BaseUrl);
        // The value returned by the lambda is not used.
        Store.Change(d =>
        {
            d.Leads.Clear(); d.FollowUps.Clear(); d.CallLogs.Clear(); d.Recordings.Clear(); d.Transcriptions.Clear();
            return 0;
        });
    }

    /// <summary>
    /// The address already holds the scheme and port, so "/api" is appended directly.
    /// </summary>
    public static string BaseUrl { get; } = AddressOf(_api.Services) + "/api";

    public static string SpeechToTextUrl => AddressOf(_speechToText.Value.Services) + "/transcribe";

    public static ApiStore Store => _api.Services.GetRequiredService<ApiStore>();

    public string Root { get; }

    /// <summary>
    /// What the stand-in phone wrote to its log during the test.
    /// </summary>
    public StringWriter Log { get; } = new();

    public static void AddRow(string table, JsonObject row) => Android.Runtime.Device.AppendRow(table, row);

    public static void AddCall(string number, DateTimeOffset began, int seconds, int type = 1, string? name = null, string? subscription = "1")
    {
        // The call time is stored in Unix milliseconds. subscription_id is left out when null,
        // giving a row with no SIM.
        var row = new JsonObject { ["number"] = number, ["date"] = began.ToUnixTimeMilliseconds(), ["duration"] = seconds, ["type"] = type, ["name"] = name };
        if (subscription != null) row["subscription_id"] = subscription;
        AddRow("call_log", row);
    }

    /// <summary>
    /// Writes an audio file and its media store row: silence of the given size, or the speech
    /// that Debian's flite says in its "slt" voice.
    /// </summary>
    public string AddRecording(string relativePath, DateTimeOffset added, int seconds, int size = 4096, string? speech = null)
    {
        var path = Path.Combine(Root, "storage", relativePath);
        Directory.CreateDirectory(Path.GetDirectoryName(path)!);
        // Without speech, the file is that many zero bytes. Otherwise flite writes it, and the row
        // uses the real file length.
        if (speech == null)
            File.WriteAllBytes(path, new byte[size]);
        else
            System.Diagnostics.Process.Start("flite", new[] { "-voice", "slt", "-t", speech, "-o", path }).WaitForExit();
        AddRow("media_audio", new JsonObject
        {
            ["_data"] = path, ["_display_name"] = Path.GetFileName(path), ["date_added"] = added.ToUnixTimeSeconds(),
            ["duration"] = seconds * 1000L, ["_size"] = new FileInfo(path).Length
        });
        return path;
    }

    /// <summary>
    /// Starts the app's process as Android does for a broadcast: its MainApplication, no activity.
    /// </summary>
    public static MainApplication Boot()
    {
        // There is no Java object behind this instance, so the handle is zero and is not owned.
        var application = new MainApplication(IntPtr.Zero, Android.Runtime.JniHandleOwnership.DoNotTransfer);
        application.OnCreate();
        return application;
    }

    public static void PhoneState(string state, string? number = null) =>
        Android.App.Application.Context.SendBroadcast(new Android.Content.Intent(Android.Telephony.TelephonyManager.ActionPhoneStateChanged)
            .PutExtra(Android.Telephony.TelephonyManager.ExtraState, state)
            .PutExtra(Android.Telephony.TelephonyManager.ExtraIncomingNumber, number));

    public static void Install(string package) =>
        AddRow("packages", new JsonObject { ["package"] = package, ["schemes"] = new JsonArray("whatsapp", "https") });

    private static WebApplicationFactory<T> Start<T>() where T : class
    {
        var factory = new WebApplicationFactory<T>();
        // Port 0 lets the OS pick a free port. AddressOf reads back the port actually bound.
        factory.UseKestrel(0);
        factory.StartServer();
        return factory;
    }

    private static string AddressOf(IServiceProvider services) =>
        services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>()!.Addresses.First();

    public void Dispose()
    {
        Console.SetOut(_console);
        // A test may take the device offline, so it is put back online for the next one.
        if (!Android.Runtime.Device.Online) Android.Runtime.Device.Online = true;
        // If a file is still in use, deleting the folder fails. That failure is ignored so Dispose
        // does not fail the test.
        try { Directory.Delete(Root, true); } catch (IOException) { }
    }
}

/// <summary>
/// A lead API whose every call throws, as a broken network would.
/// </summary>
internal sealed class ThrowingLeadApi : ILeadApiService
{
    /// <summary>
    /// Throws as soon as the method is called, rather than returning a faulted task.
    /// </summary>
    private static Task<T> Down<T>() => throw new HttpRequestException("API down");
    public Task<ApiResponse<List<LeadModel>>> GetAllLeadsAsync(int? userId = null) => Down<ApiResponse<List<LeadModel>>>();
    public Task<ApiResponse<LeadModel>> CreateLeadAsync(LeadModel lead) => Down<ApiResponse<LeadModel>>();
    public Task<ApiResponse<LeadModel>> GetLeadByIdAsync(int id) => Down<ApiResponse<LeadModel>>();
    public Task<ApiResponse<LeadModel>> UpdateLeadAsync(int id, LeadModel lead) => Down<ApiResponse<LeadModel>>();
    public Task<ApiResponse<bool>> DeleteLeadAsync(int id) => Down<ApiResponse<bool>>();
    public Task<ApiResponse<LeadModel>> UpdateLeadStatusAsync(int id, string status) => Down<ApiResponse<LeadModel>>();
    public Task<ApiResponse<bool>> AddFollowUpAsync(LeadFollowUpModel followUp) => Down<ApiResponse<bool>>();
}
