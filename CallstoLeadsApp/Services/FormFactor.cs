using CallstoLeadsApp.Shared.Services;
using Microsoft.Maui.Devices;

namespace CallstoLeadsApp.Services;

public class FormFactor : IFormFactor
{
    public string GetFormFactor()
    {
        // This returns the idiom name, such as "Phone" or "Tablet".
        return DeviceInfo.Idiom.ToString();
    }

    public string GetPlatform()
    {
        // The result has the form "platform - version", with a spaced dash between the two.
        return $"{DeviceInfo.Platform.ToString()} - {DeviceInfo.VersionString}";
    }
}
