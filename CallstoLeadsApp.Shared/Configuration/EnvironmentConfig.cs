/*
 * Mutable settings for one API environment, with development-style defaults: a local base URL,
 * logging on and a 30-second timeout. ApiConfiguration builds its own instance that overrides
 * these values.
 */
using System;

namespace CallstoLeadsApp.Shared.Configuration
{
    /// <summary>
    /// Settings for one API environment
    /// </summary>
    public class EnvironmentConfig
    {
        public string Environment { get; set; } = "Development";
        public string BaseUrl { get; set; } = "https://localhost:7056/api";
        public string ApiVersion { get; set; } = "v1";
        public TimeSpan Timeout { get; set; } = TimeSpan.FromSeconds(30);
        public bool EnableLogging { get; set; } = true;
        public bool AllowSelfSignedCertificates { get; set; }
        public ApiCredentials Credentials { get; set; } = new ApiCredentials();
    }
}
