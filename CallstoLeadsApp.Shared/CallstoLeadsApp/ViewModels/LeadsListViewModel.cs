/*
 * Fetches all leads from the lead API into an observable collection for a list view, with loading
 * and error flags for binding. LoadLeadsAsync clears the error and sets IsLoading during the call,
 * then resets it in finally. Unsuccessful responses and exceptions are reported through
 * ErrorMessage instead of being thrown.
 */
using CallstoLeadsApp.Shared.Models;
using CallstoLeadsApp.Shared.Services;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace CallstoLeadsApp.ViewModels;

public class LeadsListViewModel : INotifyPropertyChanged
{
    private readonly ILeadApiService _apiService;
    /// <summary>
    /// Starts empty, so a binding sees a non-null collection before the first load.
    /// </summary>
    private ObservableCollection<LeadModel> _leads = new();
    private bool _isLoading;
    private string _errorMessage = string.Empty;

    public ObservableCollection<LeadModel> Leads
    {
        get => _leads;
        set { _leads = value; OnPropertyChanged(); }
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

    public LeadsListViewModel(ILeadApiService apiService)
    {
        _apiService = apiService;
    }

    public async Task LoadLeadsAsync()
    {
        IsLoading = true;
        ErrorMessage = string.Empty;

        try
        {
            var response = await _apiService.GetAllLeadsAsync();
            if (response.Success && response.Data != null)
            {
                // Swaps in a whole new collection, raising PropertyChanged for Leads, rather than
                // editing the old one. On failure, the previously loaded leads stay in place.
                Leads = new ObservableCollection<LeadModel>(response.Data);
            }
            else
            {
                ErrorMessage = response.Message ?? "Failed to load leads";
            }
        }
        catch (Exception ex)
        {
            ErrorMessage = $"Error: {ex.Message}";
        }
        finally
        {
            IsLoading = false;
        }
    }

    public event PropertyChangedEventHandler? PropertyChanged;

    private void OnPropertyChanged([CallerMemberName] string name = "")
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
    }
}
