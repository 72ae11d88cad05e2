namespace CallstoLeadsApp.Shared.VoiceToText
{
    /// <summary>
    /// Abstraction over the platform's "do we have internet right now?" check.
    /// </summary>
    public interface IConnectivityProvider
    {
        /// <summary>
        /// A snapshot only; subscribe to ConnectivityChanged to react to later changes.
        /// </summary>
        bool IsOnline { get; }
        event EventHandler<bool>? ConnectivityChanged;
    }
}
