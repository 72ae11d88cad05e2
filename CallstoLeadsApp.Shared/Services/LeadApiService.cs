/*
 * Sends lead create, read, update, delete, status-change and follow-up requests through one
 * HttpClient to URLs built by ApiConfiguration, with bodies serialized as UTF-8 JSON. Every public
 * method passes its HttpResponseMessage to HandleResponse, which turns a success status into a
 * deserialized ApiResponse envelope and any other status into a failed response whose Message is
 * the raw body. Exceptions from building, sending or parsing are caught per method and returned as
 * a failed ApiResponse carrying the exception message, so callers check Success instead of
 * catching.
 */
using System.Text;
using System.Text.Json;
using CallstoLeadsApp.Shared.Configuration;
using CallstoLeadsApp.Shared.Models;

namespace CallstoLeadsApp.Shared.Services;

public class LeadApiService : ILeadApiService
{
    private readonly HttpClient _httpClient;

    public LeadApiService(HttpClient httpClient)
    {
        _httpClient = httpClient;
        // Overwrites whatever timeout the injected client had; HttpClient throws if Timeout is set
        // after it has started a request, so the instance passed in must not have been used yet.
        _httpClient.Timeout = ApiConfiguration.Timeout;
        
        // Log API configuration
        ApiConfiguration.Log($"?? LeadApiService initialized");
        ApiConfiguration.Log($"?? Environment: {ApiConfiguration.Environment}");
        ApiConfiguration.Log($"?? Base URL: {ApiConfiguration.BaseUrl}");
    }

    public async Task<ApiResponse<LeadModel>> CreateLeadAsync(LeadModel lead)
    {
        try
        {
            // Default serializer options keep LeadModel's property names exactly as declared,
            // while responses are read case-insensitively in HandleResponse.
            var json = JsonSerializer.Serialize(lead);
            var content = new StringContent(json, Encoding.UTF8, "application/json");
            
            var url = ApiConfiguration.LeadsCreateEndpoint;
            ApiConfiguration.Log($"?? POST: {url}");
            ApiConfiguration.Log($"?? Payload: {json}");
            
            // A timeout or network failure throws here and lands in the catch below rather than
            // reaching HandleResponse.
            var response = await _httpClient.PostAsync(url, content);
            
            ApiConfiguration.Log($"?? Response Status: {response.StatusCode}");
            return await HandleResponse<LeadModel>(response);
        }
        catch (Exception ex)
        {
            // Only this method logs the caught exception, and ToString includes the stack trace;
            // the other methods return the failure without logging.
            ApiConfiguration.Log($"? Error in CreateLeadAsync: {ex}");
            return new ApiResponse<LeadModel>
            {
                Success = false,
                Message = ex.Message
            };
        }
    }

    public async Task<ApiResponse<List<LeadModel>>> GetAllLeadsAsync(int? userId = null)
    {
        try
        {
            // With userId 7 the query becomes "?userId=7" appended to the list endpoint; with null
            // the unfiltered endpoint is requested.
            var url = userId.HasValue 
                ? $"{ApiConfiguration.LeadsGetAllEndpoint}?userId={userId.Value}"
                : ApiConfiguration.LeadsGetAllEndpoint;
            
            ApiConfiguration.Log($"GET: {url}");
            
            var response = await _httpClient.GetAsync(url);
            return await HandleResponse<List<LeadModel>>(response);
        }
        catch (Exception ex)
        {
            return new ApiResponse<List<LeadModel>>
            {
                Success = false,
                Message = ex.Message
            };
        }
    }

    public async Task<ApiResponse<LeadModel>> GetLeadByIdAsync(int id)
    {
        try
        {
            var url = ApiConfiguration.LeadsGetByIdEndpoint(id);
            ApiConfiguration.Log($"?? GET: {url}");
            
            var response = await _httpClient.GetAsync(url);
            return await HandleResponse<LeadModel>(response);
        }
        catch (Exception ex)
        {
            return new ApiResponse<LeadModel>
            {
                Success = false,
                Message = ex.Message
            };
        }
    }

    public async Task<ApiResponse<LeadModel>> UpdateLeadAsync(int id, LeadModel lead)
    {
        try
        {
            var json = JsonSerializer.Serialize(lead);
            var content = new StringContent(json, Encoding.UTF8, "application/json");
            
            var url = ApiConfiguration.LeadsUpdateEndpoint(id);
            ApiConfiguration.Log($"?? PUT: {url}");
            
            var response = await _httpClient.PutAsync(url, content);
            return await HandleResponse<LeadModel>(response);
        }
        catch (Exception ex)
        {
            return new ApiResponse<LeadModel>
            {
                Success = false,
                Message = ex.Message
            };
        }
    }

    /// <summary>
    /// The success body must itself be an ApiResponse&lt;bool&gt; envelope, because HandleResponse
    /// deserializes it as one.
    /// </summary>
    public async Task<ApiResponse<bool>> DeleteLeadAsync(int id)
    {
        try
        {
            var url = ApiConfiguration.LeadsDeleteEndpoint(id);
            ApiConfiguration.Log($"?? DELETE: {url}");
            
            var response = await _httpClient.DeleteAsync(url);
            return await HandleResponse<bool>(response);
        }
        catch (Exception ex)
        {
            return new ApiResponse<bool>
            {
                Success = false,
                Message = ex.Message
            };
        }
    }

    public async Task<ApiResponse<LeadModel>> UpdateLeadStatusAsync(int id, string status)
    {
        try
        {
            // The anonymous type yields a one-property body, so status "Won" is sent as
            // {"status":"Won"}.
            var content = new StringContent(
                JsonSerializer.Serialize(new { status }), 
                Encoding.UTF8, 
                "application/json"
            );
            
            var url = ApiConfiguration.LeadsUpdateStatusEndpoint(id);
            ApiConfiguration.Log($"?? POST: {url}");
            
            var response = await _httpClient.PostAsync(url, content);
            return await HandleResponse<LeadModel>(response);
        }
        catch (Exception ex)
        {
            return new ApiResponse<LeadModel>
            {
                Success = false,
                Message = ex.Message
            };
        }
    }

    public async Task<ApiResponse<bool>> AddFollowUpAsync(LeadFollowUpModel followUp)
    {
        try
        {
            var json = JsonSerializer.Serialize(followUp);
            var content = new StringContent(json, Encoding.UTF8, "application/json");
            
            ApiConfiguration.Log($"?? POST: {ApiConfiguration.LeadsFollowUpEndpoint}");
            
            var response = await _httpClient.PostAsync(ApiConfiguration.LeadsFollowUpEndpoint, content);
            return await HandleResponse<bool>(response);
        }
        catch (Exception ex)
        {
            return new ApiResponse<bool>
            {
                Success = false,
                Message = ex.Message
            };
        }
    }

    /// <summary>
    /// The body is read as a string before the status check so the same text can feed either the
    /// deserializer or the error message.
    /// </summary>
    private async Task<ApiResponse<T>> HandleResponse<T>(HttpResponseMessage response)
    {
        var content = await response.Content.ReadAsStringAsync();
        
        if (response.IsSuccessStatusCode)
        {
            // An empty or non-JSON success body makes Deserialize throw; that exception reaches
            // the calling method's catch, which reports failure with the parser's message.
            var result = JsonSerializer.Deserialize<ApiResponse<T>>(
                content,
                new JsonSerializerOptions { PropertyNameCaseInsensitive = true }
            );
            
            // Deserialize returns null only for a literal JSON null body, which is then reported
            // as success with no Data.
            return result ?? new ApiResponse<T> { Success = true, Message = "Success" };
        }
        
        ApiConfiguration.Log($"? API Error: {response.StatusCode} - {content}");
        
        // A 400 whose body is "Invalid email" becomes Success false with Message "Invalid email",
        // and Data stays at its default.
        return new ApiResponse<T>
        {
            Success = false,
            Message = content
        };
    }
}
