// Stand-in for Android.Content: the context, intents, the content resolver and the clipboard.
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Android.Content.PM;
using Android.Database;
using Android.Runtime;

namespace Android.Content
{
    public abstract class Context
    {
        public const string ClipboardService = "clipboard";
        public const string TelephonySubscriptionService = "telephony_subscription_service";

        private static readonly ClipboardManager _clipboard = new();

        public ContentResolver? ContentResolver { get; } = new();
        public PackageManager PackageManager { get; } = new();

        public object? GetSystemService(string name) => name switch
        {
            ClipboardService => _clipboard,
            TelephonySubscriptionService => new Telephony.SubscriptionManager(),
            _ => null
        };

        /// <summary>
        /// As on Android 7 and later, a file:// URI handed to another app throws instead of starting it.
        /// </summary>
        public virtual void StartActivity(Intent intent)
        {
            if (intent.Data?.Scheme == "file") throw new OS.FileUriExposedException(intent.Data + " exposed beyond app through Intent.getData()");
            Device.Log("ActivityManager", "START " + intent);
        }

        /// <summary>
        /// Delivers the intent to a new instance of each receiver that the app's manifest declares
        /// for its action.
        /// </summary>
        public void SendBroadcast(Intent intent)
        {
            // Receivers run here synchronously on the caller's thread, before SendBroadcast
            // returns; Android delivers broadcasts asynchronously on the main thread.
            foreach (var name in Device.ReceiversFor(intent.Action))
            {
                var type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name)).FirstOrDefault(t => t != null);
                if (type != null) ((BroadcastReceiver)Activator.CreateInstance(type)!).OnReceive(this, intent);
            }
        }
    }

    public abstract class BroadcastReceiver
    {
        public abstract void OnReceive(Context? context, Intent? intent);
    }

    [Flags]
    public enum ActivityFlags
    {
        GrantReadUriPermission = 0x00000001,
        ClearTop = 0x04000000,
        NewTask = 0x10000000
    }

    public class Intent
    {
        public const string ActionView = "android.intent.action.VIEW";

        public Intent(string action) => Action = action;

        public Intent(string action, Net.Uri? uri) : this(action) => Data = uri;

        private readonly Dictionary<string, string?> _extras = new();

        public string Action { get; }
        public Net.Uri? Data { get; private set; }
        public string? Type { get; private set; }
        public string? Package { get; private set; }
        public ActivityFlags Flags { get; private set; }

        public Intent SetDataAndType(Net.Uri? data, string? type)
        {
            Data = data;
            Type = type;
            return this;
        }

        public Intent SetPackage(string? packageName)
        {
            Package = packageName;
            return this;
        }

        public Intent PutExtra(string name, string? value)
        {
            _extras[name] = value;
            return this;
        }

        public string? GetStringExtra(string name) => _extras.GetValueOrDefault(name);

        public Intent AddFlags(ActivityFlags flags)
        {
            Flags |= flags;
            return this;
        }

        public override string ToString() =>
            $"act={Action} dat={Data}" + (Type != null ? $" typ={Type}" : "") + (Package != null ? $" pkg={Package}" : "") + $" flg=0x{(int)Flags:x}";
    }

    /// <summary>
    /// Answers queries from the device folder's tables, honouring the projection, one
    /// "column op ?" selection and a "column [ASC|DESC]" sort order.
    /// </summary>
    public class ContentResolver
    {
        public ICursor? Query(Net.Uri uri, string[]? projection, string? selection, string[]? selectionArgs, string? sortOrder)
        {
            var text = uri.ToString();
            IEnumerable<JsonObject> rows;
            if (text.StartsWith(Provider.ContactsContract.PhoneLookup.ContentFilterUri + "/"))
            {
                var number = Net.Uri.Decode(text[(Provider.ContactsContract.PhoneLookup.ContentFilterUri.ToString().Length + 1)..]);
                rows = Device.ReadTable("contacts").Where(r => PhoneNumbersEqual((string?)r["data1"], number));
            }
            else
            {
                var table = text switch
                {
                    _ when text == Provider.CallLog.Calls.ContentUri.ToString() => "call_log",
                    _ when text == Provider.ContactsContract.CommonDataKinds.Phone.ContentUri.ToString() => "contacts",
                    _ when text == Provider.MediaStore.Audio.Media.ExternalContentUri?.ToString() => "media_audio",
                    _ => null
                };
                if (table == null) return null;
                rows = Device.ReadTable(table);
            }

            if (!string.IsNullOrEmpty(selection))
            {
                var m = Regex.Match(selection, @"^\s*(\w+)\s*(>=|<=|=|>|<)\s*\?\s*$");
                if (!m.Success || selectionArgs is not { Length: 1 }) throw new ArgumentException("Unsupported selection: " + selection);
                var column = m.Groups[1].Value;
                var op = m.Groups[2].Value;
                var arg = selectionArgs[0];
                rows = rows.Where(r =>
                {
                    var c = Compare(r[column], arg);
                    return op switch { "=" => c == 0, ">=" => c >= 0, "<=" => c <= 0, ">" => c > 0, _ => c < 0 };
                });
            }

            if (!string.IsNullOrEmpty(sortOrder))
            {
                var parts = sortOrder.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                var comparer = Comparer<JsonNode?>.Create((a, b) => Compare(a, b?.ToString()));
                rows = parts.Length > 1 && parts[1].Equals("DESC", StringComparison.OrdinalIgnoreCase)
                    ? rows.OrderByDescending(r => r[parts[0]], comparer)
                    : rows.OrderBy(r => r[parts[0]], comparer);
            }

            var list = rows.ToList();
            var present = list.SelectMany(r => r.Select(p => p.Key)).ToHashSet();
            // A projected column that no row has is dropped, so GetColumnIndex gives -1 for it;
            // Android's providers reject an unknown column instead.
            var columns = (projection ?? present.ToArray()).Where(present.Contains).ToArray();
            return new Cursor(columns, list);
        }

        private static int Compare(JsonNode? value, string? arg)
        {
            var text = value?.ToString();
            if (double.TryParse(text, out var a) && double.TryParse(arg, out var b)) return a.CompareTo(b);
            return string.CompareOrdinal(text, arg);
        }

        /// <summary>
        /// Loose match as the phone-lookup provider does it: the digits agree, or the last seven
        /// or more of them do.
        /// </summary>
        private static bool PhoneNumbersEqual(string? a, string b)
        {
            var x = new string((a ?? "").Where(char.IsDigit).ToArray());
            var y = new string(b.Where(char.IsDigit).ToArray());
            if (x.Length == 0 || y.Length == 0) return false;
            var n = Math.Min(Math.Min(x.Length, y.Length), 10);
            return x == y || (n >= 7 && x[^n..] == y[^n..]);
        }
    }

    public class ClipboardManager
    {
        private ClipData? _primaryClip;

        public ClipData? PrimaryClip
        {
            get => _primaryClip;
            set
            {
                _primaryClip = value;
                Device.Log("Clipboard", $"{value?.Label}: {value?.Text}");
            }
        }
    }

    public class ClipData
    {
        private ClipData(string label, string text)
        {
            Label = label;
            Text = text;
        }

        public string Label { get; }
        public string Text { get; }

        public static ClipData NewPlainText(string label, string text) => new(label, text);
    }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which) => Which = which;

        public int Which { get; }
    }
}

namespace Android.Database
{
    public interface ICursor : IDisposable
    {
        int GetColumnIndex(string columnName);
        bool MoveToNext();
        bool MoveToFirst();
        string? GetString(int columnIndex);
        long GetLong(int columnIndex);
        int GetInt(int columnIndex);
        void Close();
    }

    internal sealed class Cursor : ICursor
    {
        private readonly string[] _columns;
        private readonly List<JsonObject> _rows;
        private int _position = -1;

        public Cursor(string[] columns, List<JsonObject> rows)
        {
            _columns = columns;
            _rows = rows;
        }

        public int GetColumnIndex(string columnName) => Array.IndexOf(_columns, columnName);
        public bool MoveToNext() => ++_position < _rows.Count;
        public bool MoveToFirst() => (_position = 0) < _rows.Count;
        public string? GetString(int columnIndex) => _rows[_position][_columns[columnIndex]]?.ToString();
        public long GetLong(int columnIndex) => long.TryParse(GetString(columnIndex), out var v) ? v : 0;
        public int GetInt(int columnIndex) => (int)GetLong(columnIndex);
        /// <summary>
        /// Close and Dispose do nothing in this stub; on Android a closed cursor can no longer be
        /// read.
        /// </summary>
        public void Close() { }
        public void Dispose() { }
    }
}
