using CallstoLeadsApp.Shared.VoiceToText;
using Microsoft.Maui.Devices.Sensors;

namespace CallstoLeadsApp.Services.VoiceToText
{
    public sealed class DeviceLocationProvider : IDeviceLocationProvider
    {
        /// <summary>
        /// Asks for a position of medium accuracy within ten seconds; none when the phone has no
        /// fix or refuses.
        /// </summary>
        public async Task<(double Latitude, double Longitude)?> GetLocationAsync(CancellationToken ct = default)
        {
            try
            {
                var location = await Geolocation.Default.GetLocationAsync(
                    new GeolocationRequest(GeolocationAccuracy.Medium, TimeSpan.FromSeconds(10)), ct);
                return location == null ? null : (location.Latitude, location.Longitude);
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
