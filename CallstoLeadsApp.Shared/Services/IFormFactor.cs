namespace CallstoLeadsApp.Shared.Services
{
    /// <summary>
    /// Platform form factor service to determine device type
    /// </summary>
    public interface IFormFactor
    {
        /// <summary>
        /// Both return plain strings, so callers must compare against the values each platform
        /// implementation chooses.
        /// </summary>
        string GetFormFactor();
        string GetPlatform();
    }
}
