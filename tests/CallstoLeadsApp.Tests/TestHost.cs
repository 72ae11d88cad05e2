using System.Text.Json.Nodes;
using CallstoLeadsApi;
using CallstoLeadsApp.Shared.Configuration;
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
    private static readonly WebApplicationFactory<Program> _api = StartApi();

    public TestHost()
    {
        Root = Directory.CreateTempSubdirectory("c2l-").FullName;
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Directory.CreateDirectory(Path.Combine(Root, "data")).FullName);
        Environment.SetEnvironmentVariable("ANDROID_DEVICE_DIR", Path.Combine(Root, "device"));
        Environment.SetEnvironmentVariable("ApiBaseUrl", BaseUrl);
        ApiConfiguration.SetBaseUrl(BaseUrl);
        Store.Change(d =>
        {
            d.Leads.Clear(); d.FollowUps.Clear(); d.CallLogs.Clear(); d.Recordings.Clear(); d.Transcriptions.Clear();
            return 0;
        });
    }

    public static string BaseUrl { get; } =
        _api.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>()!.Addresses.First() + "/api";

    public static ApiStore Store => _api.Services.GetRequiredService<ApiStore>();

    public string Root { get; }

    public static void AddRow(string table, JsonObject row) => Android.Runtime.Device.AppendRow(table, row);

    private static WebApplicationFactory<Program> StartApi()
    {
        var factory = new WebApplicationFactory<Program>();
        factory.UseKestrel(0);
        factory.StartServer();
        return factory;
    }

    public void Dispose()
    {
        Android.Runtime.Device.Online = true;
        try { Directory.Delete(Root, true); } catch (IOException) { }
    }
}
