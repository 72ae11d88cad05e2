namespace CallstoLeadsApp.Shared.Services
{
    /// <summary>
    /// Local storage service for storing user data on the device
    /// </summary>
    public interface ILocalStorageService
    {
        /// <summary>
        /// Retrieve a value from local storage
        /// </summary>
        Task<T?> GetAsync<T>(string key);

        /// <summary>
        /// Store a value in local storage
        /// </summary>
        Task SetAsync<T>(string key, T value);

        /// <summary>
        /// Remove a value from local storage
        /// </summary>
        Task RemoveAsync(string key);

        /// <summary>
        /// Check if a key exists in local storage
        /// </summary>
        Task<bool> ContainsKeyAsync(string key);
    }
}
