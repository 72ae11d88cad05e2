using Microsoft.Maui.Networking;
using CallstoLeadsApp.Shared.VoiceToText;

namespace CallstoLeadsApp.Services.VoiceToText
{
    public sealed class MauiConnectivityProvider : IConnectivityProvider
    {
        public MauiConnectivityProvider()
        {
            // The handler passes true only for full Internet access. Constrained or local-only
            // access reports false.
            Connectivity.Current.ConnectivityChanged += (_, e) =>
                ConnectivityChanged?.Invoke(this, e.NetworkAccess == NetworkAccess.Internet);
        }

        /// <summary>
        /// Only NetworkAccess.Internet counts as online.
        /// </summary>
        public bool IsOnline => Connectivity.Current.NetworkAccess == NetworkAccess.Internet;

        public event EventHandler<bool>? ConnectivityChanged;
    }
}
