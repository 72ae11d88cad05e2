// Stand-in for the phone: boots the app the way Android does (its [Application] class, then the
// launcher activity, whose window serves the web view), then reads commands on standard input
// that act as the phone's user and network.
using System.Reflection;
using System.Text.Json.Nodes;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Telephony;
using Microsoft.Maui;

// The app's private files (local storage, sync settings) live in the device folder.
Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Directory.CreateDirectory(Path.Combine(Device.Folder, "data")).FullName);
if (!File.Exists(Path.Combine(Device.Folder, "subscriptions.json")))
{
    Device.AppendRow("subscriptions", new JsonObject { ["subscription_id"] = 1, ["sim_slot_index"] = 0, ["icc_id"] = "8991000000000000001" });
    Device.AppendRow("subscriptions", new JsonObject { ["subscription_id"] = 2, ["sim_slot_index"] = 1, ["icc_id"] = "8991000000000000002" });
}

var app = Assembly.Load("CallstoLeadsApp");
var applicationType = app.GetTypes().Single(t => t.GetCustomAttribute<ApplicationAttribute>() != null);
var launcherType = app.GetTypes().Single(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);

var application = (MauiApplication)Activator.CreateInstance(applicationType, IntPtr.Zero, JniHandleOwnership.DoNotTransfer)!;
application.OnCreate();
((MauiAppCompatActivity)Activator.CreateInstance(launcherType)!).PerformCreate();
Device.Log("ActivityManager", $"Displayed {launcherType.FullName}; device folder {Device.Folder}");

const string Help = "commands: call NUMBER incoming|outgoing|missed SECONDS [SIM] [RECORDING], contact NUMBER NAME, install PACKAGE, tap ITEM, location LAT LON, offline, online, quit";
Console.WriteLine(Help);
string? line;
while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
{
    var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 0) continue;
    try
    {
        switch (words[0])
        {
            case "call" when words.Length >= 4:
                PlaceCall(words[1], words[2], int.Parse(words[3]), words.Length > 4 ? int.Parse(words[4]) : 1, words.Length > 5 ? words[5] : null);
                break;
            case "contact" when words.Length >= 3:
                Device.AppendRow("contacts", new JsonObject { ["display_name"] = string.Join(' ', words[2..]), ["data1"] = words[1] });
                Device.Log("Contacts", $"added {words[1]}");
                break;
            case "install" when words.Length == 2:
                Device.AppendRow("packages", new JsonObject { ["package"] = words[1], ["schemes"] = new JsonArray("whatsapp", "https") });
                Device.Log("PackageManager", $"installed {words[1]}");
                break;
            case "tap" when words.Length == 2:
                AlertDialog.Shown?.Tap(int.Parse(words[1]));
                break;
            case "location" when words.Length == 3:
                Device.Position = (double.Parse(words[1]), double.Parse(words[2]));
                Device.Log("Location", $"fix at {words[1]}, {words[2]}");
                break;
            case "offline":
            case "online":
                Device.Online = words[0] == "online";
                Device.Log("Connectivity", words[0]);
                break;
            default:
                Console.WriteLine(Help);
                break;
        }
    }
    catch (Exception ex) when (ex is FormatException or IOException)
    {
        Console.WriteLine(ex.Message);
    }
}

// With no console left to read, the phone stays on until it is stopped.
if (line == null) await application.App!.Host.WaitForShutdownAsync();
await application.App!.DisposeAsync();

/// <summary>
/// Appends the call log row (date = when the call began) and, for a recorded call, copies the
/// file into the phone's recordings folder and adds its media row; then sends the call's
/// phone-state broadcasts.
/// </summary>
static void PlaceCall(string number, string type, int seconds, int sim, string? recording)
{
    var typeCode = type switch { "incoming" => 1, "outgoing" => 2, "missed" => 3, _ => throw new FormatException("type: incoming, outgoing or missed") };
    if (typeCode == 3) seconds = 0;
    var ended = DateTimeOffset.UtcNow;
    var began = ended.AddSeconds(-seconds);
    var subscription = Device.ReadTable("subscriptions").FirstOrDefault(s => (int?)s["sim_slot_index"] == sim - 1)?["subscription_id"]?.ToString() ?? sim.ToString();

    Device.AppendRow("call_log", new JsonObject
    {
        ["number"] = number,
        ["date"] = began.ToUnixTimeMilliseconds(),
        ["duration"] = seconds,
        ["type"] = typeCode,
        ["name"] = null,
        ["subscription_id"] = subscription
    });

    if (recording != null)
    {
        var folder = Directory.CreateDirectory(Path.Combine(Device.Folder, "storage", "Recordings", "Call")).FullName;
        var digits = new string(number.Where(char.IsDigit).ToArray());
        var path = Path.Combine(folder, $"{digits}_{began:yyyyMMdd_HHmmss}{Path.GetExtension(recording)}");
        File.Copy(recording, path, true);
        Device.AppendRow("media_audio", new JsonObject
        {
            ["_data"] = path,
            ["_display_name"] = Path.GetFileName(path),
            ["date_added"] = ended.ToUnixTimeSeconds(),
            ["duration"] = seconds * 1000L,
            ["_size"] = new FileInfo(path).Length
        });
    }
    Device.Log("Telephony", $"{type} call {number}, {seconds} s, SIM {sim}" + (recording != null ? ", recorded" : ""));

    var states = typeCode switch
    {
        1 => new[] { TelephonyManager.ExtraStateRinging, TelephonyManager.ExtraStateOffhook, TelephonyManager.ExtraStateIdle },
        2 => new[] { TelephonyManager.ExtraStateOffhook, TelephonyManager.ExtraStateIdle },
        _ => new[] { TelephonyManager.ExtraStateRinging, TelephonyManager.ExtraStateIdle }
    };
    foreach (var state in states)
    {
        Application.Context.SendBroadcast(new Intent(TelephonyManager.ActionPhoneStateChanged)
            .PutExtra(TelephonyManager.ExtraState, state)
            .PutExtra(TelephonyManager.ExtraIncomingNumber, number));
    }
}
