namespace CallstoLeadsApp.Shared.VoiceToText
{
    /// <summary>
    /// Provides the device's current position, if available.
    /// </summary>
    public interface IDeviceLocationProvider
    {
        /// <summary>
        /// Returns null when no position is available, so callers must handle that case.
        /// </summary>
        Task<(double Latitude, double Longitude)?> GetLocationAsync(CancellationToken ct = default);
    }
}
