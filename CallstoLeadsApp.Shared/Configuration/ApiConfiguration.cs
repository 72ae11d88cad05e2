/*
 * Holds one mutable environment config, created when the class is first used, and exposes its
 * values as static properties. Endpoint properties and methods call BuildEndpoint on every read,
 * joining the current BaseUrl with a relative path, so they follow later SetBaseUrl calls.
 * SetCredentials swaps the credentials object. Log writes to debug output only when EnableLogging
 * is true, and the initial config sets it to false.
 */
using System;
using System.Diagnostics;

namespace CallstoLeadsApp.Shared.Configuration
{
    /// <summary>
    /// Central API configuration: base URL, timeouts, credentials and endpoints.
    /// </summary>
    public static class ApiConfiguration
    {
        public const string BusinessName = "BrimeLin";

        /// <summary>
        /// This single shared instance backs every static property; SetBaseUrl and SetCredentials
        /// change it in place rather than replacing it.
        /// </summary>
        private static EnvironmentConfig _currentConfig = GetEnvironmentConfig();

        private static EnvironmentConfig GetEnvironmentConfig()
        {
            // Overrides EnvironmentConfig's own defaults (Development, logging on) with production
            // values and empty credentials, so GetAuthorizationHeader returns an empty string
            // until SetCredentials is called.
            return new EnvironmentConfig
            {
                Environment = "Production",
                BaseUrl = "https://logtoleads.example/api",
                ApiVersion = "v1",
                Timeout = TimeSpan.FromSeconds(30),
                EnableLogging = false,
                AllowSelfSignedCertificates = false,
                Credentials = new ApiCredentials
                {
                    Username = string.Empty,
                    Password = string.Empty,
                    ApiKey = string.Empty
                }
            };
        }

        public static string Environment => _currentConfig.Environment;
        public static string BaseUrl => _currentConfig.BaseUrl;
        public static string ApiVersion => _currentConfig.ApiVersion;
        public static TimeSpan Timeout => _currentConfig.Timeout;
        public static bool EnableLogging => _currentConfig.EnableLogging;
        public static bool AllowSelfSignedCertificates => _currentConfig.AllowSelfSignedCertificates;
        public static ApiCredentials Credentials => _currentConfig.Credentials;

        public static string BuildEndpoint(string endpoint)
        {
            // Leading slashes are removed so "/AuthAPI/login" and "AuthAPI/login" both give
            // BaseUrl + "/AuthAPI/login"; BaseUrl itself is used as is, and a null endpoint throws
            // here.
            endpoint = endpoint.TrimStart('/');
            return $"{BaseUrl}/{endpoint}";
        }

        // Sign-in
        public static string AuthLoginEndpoint => BuildEndpoint("AuthAPI/login");

        // Leads
        public static string LeadsCreateEndpoint => BuildEndpoint("LeadsLogAPI/create");
        public static string LeadsGetAllEndpoint => BuildEndpoint("LeadsLogAPI");
        /// <summary>
        /// Get, update and delete build the same URL, e.g. id 5 gives BaseUrl + "/LeadsLogAPI/5";
        /// only the status variant appends "/status".
        /// </summary>
        public static string LeadsGetByIdEndpoint(int id) => BuildEndpoint($"LeadsLogAPI/{id}");
        public static string LeadsUpdateEndpoint(int id) => BuildEndpoint($"LeadsLogAPI/{id}");
        public static string LeadsDeleteEndpoint(int id) => BuildEndpoint($"LeadsLogAPI/{id}");
        public static string LeadsUpdateStatusEndpoint(int id) => BuildEndpoint($"LeadsLogAPI/{id}/status");
        public static string LeadsFollowUpEndpoint => BuildEndpoint("LeadsLogAPI/followup");

        // Call log
        public static string CallLogSyncEndpoint => BuildEndpoint("CallLogAPI/sync");
        public static string CallLogAddEndpoint => BuildEndpoint("CallLogAPI/add");
        public static string CallLogGetEndpoint(int userId) => BuildEndpoint($"CallLogAPI/{userId}");

        // Call transcriptions
        public static string CallTranscriptionAddEndpoint => BuildEndpoint("CallTranscriptionAPI/add");
        public static string CallTranscriptionGetEndpoint(int userId) => BuildEndpoint($"CallTranscriptionAPI/{userId}");

        public static void Log(string message)
        {
            // With the initial config this is false, so messages are dropped.
            if (EnableLogging)
            {
                Debug.WriteLine(message);
            }
        }

        public static void SetBaseUrl(string url)
        {
            // URLs read from endpoint members after this call use the new base; strings already
            // obtained keep the old one.
            _currentConfig.BaseUrl = url;
            Log($"?? API Base URL changed to: {url}");
        }

        public static void SetCredentials(string username, string password, string apiKey)
        {
            // A new object is assigned, so references taken earlier from Credentials keep the old
            // values.
            _currentConfig.Credentials = new ApiCredentials
            {
                Username = username,
                Password = password,
                ApiKey = apiKey
            };
            Log("?? API Credentials updated");
        }
    }
}
