using CallstoLeadsApp.Shared.Models;

namespace CallstoLeadsApp.Shared.Services
{
    /// <summary>
    /// API interface for leads management
    /// </summary>
    public interface ILeadApiService
    {
        /// <summary>
        /// Get all leads, optionally filtered by user ID
        /// </summary>
        Task<ApiResponse<List<LeadModel>>> GetAllLeadsAsync(int? userId = null);

        /// <summary>
        /// Create a new lead
        /// </summary>
        Task<ApiResponse<LeadModel>> CreateLeadAsync(LeadModel lead);

        /// <summary>
        /// Get a lead by ID
        /// </summary>
        Task<ApiResponse<LeadModel>> GetLeadByIdAsync(int id);

        /// <summary>
        /// Update an existing lead
        /// </summary>
        Task<ApiResponse<LeadModel>> UpdateLeadAsync(int id, LeadModel lead);

        /// <summary>
        /// Delete a lead
        /// </summary>
        Task<ApiResponse<bool>> DeleteLeadAsync(int id);

        /// <summary>
        /// Update lead status
        /// </summary>
        Task<ApiResponse<LeadModel>> UpdateLeadStatusAsync(int id, string status);
        /// <summary>
        /// Unlike the lead methods it returns no model, only ApiResponse&lt;bool&gt;, so the server
        /// never hands the saved follow-up or its Id back to the caller.
        /// </summary>
        Task<ApiResponse<bool>> AddFollowUpAsync(LeadFollowUpModel followUp);
    }
}
