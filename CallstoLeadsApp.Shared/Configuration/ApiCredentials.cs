/*
 * Turns the stored credentials into an Authorization header value. It prefers an API key sent as a
 * Bearer token, falls back to Basic auth from username and password, and returns an empty string
 * when neither is complete.
 */
using System;
using System.Text;

namespace CallstoLeadsApp.Shared.Configuration
{
    /// <summary>
    /// Credentials used to authorize API requests
    /// </summary>
    public class ApiCredentials
    {
        public string Username { get; set; } = string.Empty;
        public string Password { get; set; } = string.Empty;
        public string ApiKey { get; set; } = string.Empty;

        public string GetAuthorizationHeader()
        {
            // A non-empty API key wins even when username and password are also set.
            if (!string.IsNullOrEmpty(ApiKey))
            {
                return $"Bearer {ApiKey}";
            }

            if (!string.IsNullOrEmpty(Username) && !string.IsNullOrEmpty(Password))
            {
                // For example "a" and "b" encode "a:b" to "YTpi"; ASCII encoding turns non-ASCII
                // characters into '?'.
                var credentials = Convert.ToBase64String(Encoding.ASCII.GetBytes($"{Username}:{Password}"));
                return $"Basic {credentials}";
            }

            return string.Empty;
        }
    }
}
