// Stand-in for Android.App, Android.Content.PM, Android.Net, Android.Provider, Android.Telephony,
// Android.Widget and Java.IO: the members the app calls, answering from the stand-in phone.
using Android.Content;
using Android.Runtime;

namespace Android.Runtime
{
    public enum JniHandleOwnership
    {
        DoNotTransfer = 0,
        TransferLocalRef = 1
    }
}

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ApplicationAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public bool MainLauncher { get; set; }
    }

    public class Application : Context
    {
        private static Context? _context;

        public Application() { }

        public Application(IntPtr javaReference, JniHandleOwnership transfer) => _context = this;

        /// <summary>
        /// The application context: the booted application, else one over the device folder.
        /// </summary>
        public static Context Context => _context ??= new Application();

        public virtual void OnCreate() { }
    }

    public class Activity : Context
    {
        protected virtual void OnCreate(OS.Bundle? savedInstanceState) { }
    }

    public class AlertDialog
    {
        private AlertDialog(Builder builder) => Shown = builder;

        /// <summary>
        /// The dialog on the screen, whose items the phone's user can tap.
        /// </summary>
        public static Builder? Shown { get; private set; }

        public class Builder
        {
            private string? _title;
            private string[] _items = Array.Empty<string>();
            private EventHandler<DialogClickEventArgs>? _onItem;

            public Builder(Context context) { }

            public Builder SetTitle(string title)
            {
                _title = title;
                return this;
            }

            public Builder SetItems(string[] items, EventHandler<DialogClickEventArgs> handler)
            {
                _items = items;
                _onItem = handler;
                return this;
            }

            /// <summary>
            /// The text and handler are ignored, so no negative button is shown or can be tapped,
            /// unlike Android's dialog.
            /// </summary>
            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs>? handler) => this;

            public AlertDialog Show()
            {
                Device.Log("Dialog", $"{_title}: " + string.Join(" | ", _items.Select((item, i) => $"{i}) {item}")));
                return new AlertDialog(this);
            }

            /// <summary>
            /// The user taps item <paramref name="which"/>.
            /// </summary>
            public void Tap(int which)
            {
                Shown = null;
                _onItem?.Invoke(this, new DialogClickEventArgs(which));
            }
        }
    }
}

namespace Android.OS
{
    public class Bundle { }

    public class FileUriExposedException : Exception
    {
        public FileUriExposedException(string message) : base(message) { }
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum PackageInfoFlags
    {
        MatchDefaultOnly = 0x00010000
    }

    public class ActivityInfo
    {
        public string? PackageName { get; set; }
    }

    public class ResolveInfo
    {
        public ActivityInfo? ActivityInfo { get; set; }
    }

    /// <summary>
    /// Answers from the device's "packages" table: each row names a package and the URI schemes
    /// that its activities handle for ACTION_VIEW.
    /// </summary>
    public class PackageManager
    {
        public IList<ResolveInfo> QueryIntentActivities(Intent intent, PackageInfoFlags flags) =>
            Device.ReadTable("packages")
                .Where(p => Handles(p, intent))
                .Select(p => new ResolveInfo { ActivityInfo = new ActivityInfo { PackageName = (string?)p["package"] } })
                .ToList();

        /// <summary>
        /// The flags are ignored and the first match is returned; Android returns its chooser
        /// activity when several match and none is the default.
        /// </summary>
        public ResolveInfo? ResolveActivity(Intent intent, PackageInfoFlags flags) =>
            QueryIntentActivities(intent, flags).FirstOrDefault();

        private static bool Handles(System.Text.Json.Nodes.JsonObject package, Intent intent) =>
            intent.Action == Intent.ActionView
            && (intent.Package == null || intent.Package == (string?)package["package"])
            && (package["schemes"]?.AsArray().Any(s => (string?)s == intent.Data?.Scheme) ?? false);
    }
}

namespace Android.Net
{
    public class Uri
    {
        private readonly string _text;

        private Uri(string text) => _text = text;

        public string? Scheme => _text.Contains(':') ? _text[.._text.IndexOf(':')] : null;

        public static Uri Parse(string uriString) => new(uriString);

        public static string Encode(string s) => System.Uri.EscapeDataString(s);

        public static string Decode(string s) => System.Uri.UnescapeDataString(s);

        public static Uri WithAppendedPath(Uri baseUri, string pathSegment) => new(baseUri._text.TrimEnd('/') + "/" + pathSegment);

        public static Uri FromFile(Java.IO.File file) => new("file://" + file.AbsolutePath);

        public override string ToString() => _text;
    }
}

namespace Android.Provider
{
    public static class CallLog
    {
        public static class Calls
        {
            public static Net.Uri ContentUri { get; } = Net.Uri.Parse("content://call_log/calls");
        }
    }

    public static class ContactsContract
    {
        public static class PhoneLookup
        {
            public static Net.Uri ContentFilterUri { get; } = Net.Uri.Parse("content://com.android.contacts/phone_lookup");
        }

        public static class CommonDataKinds
        {
            public static class Phone
            {
                public static Net.Uri ContentUri { get; } = Net.Uri.Parse("content://com.android.contacts/data/phones");
            }
        }
    }

    public static class MediaStore
    {
        public static class Audio
        {
            public static class Media
            {
                public static Net.Uri? ExternalContentUri { get; } = Net.Uri.Parse("content://media/external/audio/media");
            }
        }
    }
}

namespace Android.Telephony
{
    public static class TelephonyManager
    {
        public const string ActionPhoneStateChanged = "android.intent.action.PHONE_STATE";
        public const string ExtraState = "state";
        public const string ExtraIncomingNumber = "incoming_number";
        public static readonly string ExtraStateIdle = "IDLE";
        public static readonly string ExtraStateRinging = "RINGING";
        public static readonly string ExtraStateOffhook = "OFFHOOK";
    }

    public class SubscriptionInfo
    {
        public int SubscriptionId { get; init; }
        public int SimSlotIndex { get; init; }
        public string? IccId { get; init; }
    }

    /// <summary>
    /// Active subscriptions come from the device's "subscriptions" table.
    /// </summary>
    public class SubscriptionManager
    {
        public IList<SubscriptionInfo>? ActiveSubscriptionInfoList =>
            Device.ReadTable("subscriptions").Select(r => new SubscriptionInfo
            {
                SubscriptionId = (int?)r["subscription_id"] ?? 0,
                SimSlotIndex = (int?)r["sim_slot_index"] ?? 0,
                IccId = (string?)r["icc_id"]
            }).ToList();
    }
}

namespace Android.Widget
{
    public enum ToastLength
    {
        Short = 0,
        Long = 1
    }

    public class Toast
    {
        private readonly string _text;

        private Toast(string text) => _text = text;

        /// <summary>
        /// The context and duration are ignored; the text only goes to the device log.
        /// </summary>
        public static Toast? MakeText(Context? context, string text, ToastLength duration) => new(text);

        public void Show() => Device.Log("Toast", _text);
    }
}

namespace Java.IO
{
    public class File
    {
        public File(string pathname) => AbsolutePath = Path.GetFullPath(pathname);

        public string AbsolutePath { get; }

        public bool Exists() => System.IO.File.Exists(AbsolutePath) || Directory.Exists(AbsolutePath);
    }
}
