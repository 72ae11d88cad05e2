/*
 * Loads one lead from the lead API and lets the user change its status or attach a follow-up,
 * exposing loading, updating and error state for binding. Failures become text in ErrorMessage
 * instead of being rethrown. A failure is either an unsuccessful response or a thrown exception.
 * UpdateLeadStatusAsync and AddFollowUpAsync act on the Lead that LoadLeadAsync set, and do
 * nothing while Lead is null.
 */
using CallstoLeadsApp.Shared.Models;
using CallstoLeadsApp.Shared.Services;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace CallstoLeadsApp.ViewModels;

public class LeadDetailViewModel : INotifyPropertyChanged
{
    private readonly ILeadApiService _apiService;
    private LeadModel? _lead;
    private bool _isLoading;
    private string _errorMessage = string.Empty;
    private bool _isUpdating;

    public LeadModel? Lead
    {
        get => _lead;
        set { _lead = value; OnPropertyChanged(); }
    }

    public bool IsLoading
    {
        get => _isLoading;
        set { _isLoading = value; OnPropertyChanged(); }
    }

    public string ErrorMessage
    {
        get => _errorMessage;
        set { _errorMessage = value; OnPropertyChanged(); }
    }

    public bool IsUpdating
    {
        get => _isUpdating;
        set { _isUpdating = value; OnPropertyChanged(); }
    }

    public LeadDetailViewModel(ILeadApiService apiService)
    {
        _apiService = apiService;
    }

    public async Task LoadLeadAsync(int leadId)
    {
        IsLoading = true;
        ErrorMessage = string.Empty;

        try
        {
            var response = await _apiService.GetLeadByIdAsync(leadId);
            // A successful flag with null Data still counts as failure. In that case Lead keeps
            // its previous value and only ErrorMessage changes.
            if (response.Success && response.Data != null)
            {
                Lead = response.Data;
            }
            else
            {
                ErrorMessage = response.Message ?? "Failed to load lead";
            }
        }
        catch (Exception ex)
        {
            ErrorMessage = $"Error: {ex.Message}";
        }
        finally
        {
            // Runs after success, failure and exception alike, so IsLoading does not stay true
            // once the call ends.
            IsLoading = false;
        }
    }

    public async Task UpdateLeadStatusAsync(string status)
    {
        IsUpdating = true;
        ErrorMessage = string.Empty;

        try
        {
            if (Lead != null)
            {
                var response = await _apiService.UpdateLeadStatusAsync(Lead.Id, status);
                if (response.Success && response.Data != null)
                {
                    // Replaces Lead with the object the API returns rather than changing Status on
                    // the existing one, which raises PropertyChanged for the whole Lead.
                    Lead = response.Data;
                }
                else
                {
                    ErrorMessage = response.Message ?? "Failed to update status";
                }
            }
        }
        catch (Exception ex)
        {
            ErrorMessage = $"Error: {ex.Message}";
        }
        finally
        {
            IsUpdating = false;
        }
    }

    public async Task AddFollowUpAsync(string followUpType, string notes)
    {
        try
        {
            if (Lead != null)
            {
                var followUp = new LeadFollowUpModel
                {
                    LeadId = Lead.Id,
                    FollowUpType = followUpType,
                    Notes = notes,
                    Date = DateTime.Now
                };
                // The response is not inspected and Lead is not reloaded, so only exceptions reach
                // ErrorMessage. Unlike the other two methods, this one neither clears ErrorMessage
                // first nor sets a busy flag.
                await _apiService.AddFollowUpAsync(followUp);
            }
        }
        catch (Exception ex)
        {
            ErrorMessage = $"Error: {ex.Message}";
        }
    }

    public event PropertyChangedEventHandler? PropertyChanged;

    private void OnPropertyChanged([CallerMemberName] string name = "")
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
    }
}
