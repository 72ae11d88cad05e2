namespace CallstoLeadsApp.Shared.Services
{
    /// <summary>
    /// Applies background sync settings on the platform
    /// </summary>
    public interface IBackgroundSyncController
    {
        /// <summary>
        /// Returns void, so callers get no result or failure signal from Apply.
        /// </summary>
        void Apply(SyncSettings settings);
    }
}
