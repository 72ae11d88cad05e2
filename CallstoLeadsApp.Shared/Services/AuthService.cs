using System.Net.Http.Json;
using System.Text.Json;
using CallstoLeadsApp.Shared.Configuration;
using CallstoLeadsApp.Shared.Models;

namespace CallstoLeadsApp.Shared.Services;

/// <summary>
/// Signs in against the API and keeps the signed-in user in local storage, so a session
/// survives a restart until LogoutAsync.
/// </summary>
public class AuthService : IAuthService
{
    private const string UserKey = "auth_user";

    private readonly HttpClient _httpClient;
    private readonly ILocalStorageService _storage;

    public AuthService(HttpClient httpClient, ILocalStorageService storage)
    {
        _httpClient = httpClient;
        _storage = storage;
    }

    /// <summary>
    /// Never throws: a refused sign-in carries the API's message, a network failure its own.
    /// </summary>
    public async Task<AuthResult> LoginAsync(string email, string password)
    {
        try
        {
            var response = await _httpClient.PostAsJsonAsync(ApiConfiguration.AuthLoginEndpoint, new { email, password });
            var content = await response.Content.ReadAsStringAsync();
            var result = JsonSerializer.Deserialize<ApiResponse<AuthUser>>(
                content,
                new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

            if (response.IsSuccessStatusCode && result is { Success: true, Data: not null })
            {
                await _storage.SetAsync(UserKey, result.Data);
                return new AuthResult(true, result.Message ?? "Signed in", result.Data);
            }

            return new AuthResult(false, result?.Message ?? "Sign-in failed", null);
        }
        catch (Exception ex)
        {
            ApiConfiguration.Log($"? Error in LoginAsync: {ex}");
            return new AuthResult(false, ex.Message, null);
        }
    }

    public Task LogoutAsync() => _storage.RemoveAsync(UserKey);

    public async Task<bool> IsAuthenticatedAsync() => await GetCurrentUserAsync() != null;

    public Task<AuthUser?> GetCurrentUserAsync() => _storage.GetAsync<AuthUser>(UserKey);
}
