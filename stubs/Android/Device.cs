// Stand-in for the phone itself: the folder of plain JSON tables that the content providers,
// the package manager and the subscription manager answer from, and the device log.
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Xml.Linq;

namespace Android.Runtime
{
    /// <summary>
    /// The stand-in phone. Its folder is ANDROID_DEVICE_DIR (else ./device) and holds one JSON array
    /// per table: call_log, contacts, media_audio, subscriptions, packages.
    /// </summary>
    public static class Device
    {
        private static readonly object _lock = new();
        private static bool _online = true;

        public const string AndroidVersion = "14";

        /// <summary>
        /// The phone's network switch.
        /// </summary>
        public static bool Online
        {
            get => _online;
            set
            {
                _online = value;
                OnlineChanged?.Invoke(null, value);
            }
        }

        public static event EventHandler<bool>? OnlineChanged;

        /// <summary>
        /// The phone's position fix; null while it has none.
        /// </summary>
        public static (double Latitude, double Longitude)? Position { get; set; }

        public static string Folder
        {
            get
            {
                var dir = Environment.GetEnvironmentVariable("ANDROID_DEVICE_DIR");
                dir = string.IsNullOrEmpty(dir) ? Path.Combine(Environment.CurrentDirectory, "device") : dir;
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        public static List<JsonObject> ReadTable(string table)
        {
            lock (_lock)
            {
                var path = Path.Combine(Folder, table + ".json");
                if (!File.Exists(path)) return new List<JsonObject>();
                return (JsonNode.Parse(File.ReadAllText(path)) as JsonArray ?? new JsonArray())
                    .OfType<JsonObject>().ToList();
            }
        }

        public static void AppendRow(string table, JsonObject row)
        {
            lock (_lock)
            {
                var path = Path.Combine(Folder, table + ".json");
                var rows = File.Exists(path) ? JsonNode.Parse(File.ReadAllText(path)) as JsonArray ?? new JsonArray() : new JsonArray();
                // As the providers do, each new row gets the next _id.
                row["_id"] ??= rows.Count + 1;
                rows.Add(row);
                File.WriteAllText(path, rows.ToJsonString(new JsonSerializerOptions { WriteIndented = true, Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }));
            }
        }

        /// <summary>
        /// The installed app's AndroidManifest.xml, beside its assemblies.
        /// </summary>
        public static XDocument Manifest
        {
            get
            {
                var path = Path.Combine(AppContext.BaseDirectory, "AndroidManifest.xml");
                return File.Exists(path) ? XDocument.Load(path) : new XDocument(new XElement("manifest"));
            }
        }

        public static XNamespace AndroidNamespace { get; } = "http://schemas.android.com/apk/res/android";

        /// <summary>
        /// The class names of the manifest's receivers whose intent filter has the action.
        /// </summary>
        public static IEnumerable<string> ReceiversFor(string action) =>
            Manifest.Descendants("receiver")
                .Where(r => r.Descendants("action").Any(a => (string?)a.Attribute(AndroidNamespace + "name") == action))
                .Select(r => (string)r.Attribute(AndroidNamespace + "name")!);

        /// <summary>
        /// The device log (logcat): what the phone shows the user goes here.
        /// </summary>
        public static void Log(string tag, string message) => Console.WriteLine($"[device] {tag}: {message}");
    }
}
