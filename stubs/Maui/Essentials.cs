// Stand-in for MAUI Essentials on Android: permissions granted as the app's manifest declares,
// device info, connectivity from the stand-in phone, and the main thread.
using Android.Runtime;

namespace Microsoft.Maui.ApplicationModel
{
    public enum PermissionStatus
    {
        Unknown,
        Denied,
        Disabled,
        Granted,
        Restricted,
        Limited
    }

    public static class Permissions
    {
        /// <summary>
        /// A permission is granted when the app's AndroidManifest.xml declares every Android
        /// permission it needs.
        /// </summary>
        public abstract class BasePermission
        {
            protected abstract string[] RequiredPermissions { get; }

            public Task<PermissionStatus> CheckStatusAsync()
            {
                var declared = Device.Manifest.Descendants("uses-permission")
                    .Select(e => (string?)e.Attribute(Device.AndroidNamespace + "name")).ToHashSet();
                return Task.FromResult(RequiredPermissions.All(declared.Contains) ? PermissionStatus.Granted : PermissionStatus.Denied);
            }
        }

        public class Phone : BasePermission
        {
            protected override string[] RequiredPermissions => new[] { "android.permission.READ_PHONE_STATE", "android.permission.READ_CALL_LOG" };
        }

        public class ContactsRead : BasePermission
        {
            protected override string[] RequiredPermissions => new[] { "android.permission.READ_CONTACTS" };
        }

        public static Task<PermissionStatus> CheckStatusAsync<TPermission>() where TPermission : BasePermission, new() =>
            new TPermission().CheckStatusAsync();

        /// <summary>
        /// Never prompts the user; on Android MAUI shows the system prompt for runtime permissions
        /// like these.
        /// </summary>
        public static Task<PermissionStatus> RequestAsync<TPermission>() where TPermission : BasePermission, new() =>
            new TPermission().CheckStatusAsync();
    }

    public static class MainThread
    {
        /// <summary>
        /// Runs the action at once on the calling thread; MAUI posts it to the UI thread when
        /// called off it.
        /// </summary>
        public static void BeginInvokeOnMainThread(Action action) => action();
    }

    public static class Platform
    {
        public static Android.App.Activity? CurrentActivity { get; internal set; }
    }
}

namespace Microsoft.Maui.Devices
{
    public readonly record struct DeviceIdiom(string Name)
    {
        public static DeviceIdiom Phone { get; } = new("Phone");
        public override string ToString() => Name;
    }

    public readonly record struct DevicePlatform(string Name)
    {
        public static DevicePlatform Android { get; } = new("Android");
        public override string ToString() => Name;
    }

    public static class DeviceInfo
    {
        public static DeviceIdiom Idiom => DeviceIdiom.Phone;
        public static DevicePlatform Platform => DevicePlatform.Android;
        public static string VersionString => Android.Runtime.Device.AndroidVersion;
    }
}

namespace Microsoft.Maui.Networking
{
    public enum NetworkAccess
    {
        Unknown,
        None,
        Local,
        ConstrainedInternet,
        Internet
    }

    public class ConnectivityChangedEventArgs : EventArgs
    {
        public ConnectivityChangedEventArgs(NetworkAccess access) => NetworkAccess = access;

        public NetworkAccess NetworkAccess { get; }
    }

    public interface IConnectivity
    {
        NetworkAccess NetworkAccess { get; }
        event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged;
    }

    /// <summary>
    /// Follows the stand-in phone's network switch.
    /// </summary>
    public static class Connectivity
    {
        public static IConnectivity Current { get; } = new PhoneConnectivity();

        private sealed class PhoneConnectivity : IConnectivity
        {
            public NetworkAccess NetworkAccess => Android.Runtime.Device.Online ? NetworkAccess.Internet : NetworkAccess.None;

            public event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged
            {
                add => Android.Runtime.Device.OnlineChanged += Wrap(value);
                // Removing does nothing here, so the handler keeps firing; MAUI detaches it.
                remove { }
            }

            private EventHandler<bool> Wrap(EventHandler<ConnectivityChangedEventArgs> handler) =>
                (_, online) => handler(this, new ConnectivityChangedEventArgs(online ? NetworkAccess.Internet : NetworkAccess.None));
        }
    }
}

namespace Microsoft.Maui.Devices.Sensors
{
    public enum GeolocationAccuracy
    {
        Default,
        Lowest,
        Low,
        Medium,
        High,
        Best
    }

    public class GeolocationRequest
    {
        public GeolocationRequest(GeolocationAccuracy accuracy, TimeSpan timeout)
        {
            DesiredAccuracy = accuracy;
            Timeout = timeout;
        }

        public GeolocationAccuracy DesiredAccuracy { get; }
        public TimeSpan Timeout { get; }
    }

    public class Location
    {
        public Location(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; }
        public double Longitude { get; }
    }

    public interface IGeolocation
    {
        Task<Location?> GetLocationAsync(GeolocationRequest request, CancellationToken cancelToken);
    }

    /// <summary>
    /// Answers with the stand-in phone's position; none while it has no fix.
    /// </summary>
    public static class Geolocation
    {
        public static IGeolocation Default { get; } = new PhoneGeolocation();

        private sealed class PhoneGeolocation : IGeolocation
        {
            public Task<Location?> GetLocationAsync(GeolocationRequest request, CancellationToken cancelToken) =>
                Task.FromResult(Android.Runtime.Device.Position is { } p ? new Location(p.Latitude, p.Longitude) : null);
        }
    }
}
