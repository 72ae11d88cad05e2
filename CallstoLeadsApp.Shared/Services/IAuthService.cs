using CallstoLeadsApp.Shared.Models;

namespace CallstoLeadsApp.Shared.Services
{
    /// <summary>
    /// Authentication service interface
    /// </summary>
    public interface IAuthService
    {
        /// <summary>
        /// Authenticate user with email and password
        /// </summary>
        Task<AuthResult> LoginAsync(string email, string password);

        /// <summary>
        /// Logout current user
        /// </summary>
        Task LogoutAsync();

        /// <summary>
        /// Check if user is authenticated
        /// </summary>
        Task<bool> IsAuthenticatedAsync();

        /// <summary>
        /// Get current user information
        /// </summary>
        Task<AuthUser?> GetCurrentUserAsync();
    }
}
