/*
 * Backs a lead-entry form whose fields are phone number, inquiry type, summary and call time.
 * SaveFormAsync validates these and sends a new lead to the API, and a draft is kept in local
 * storage under "temp_lead_form". LoadSavedFormAsync restores that draft into the bound
 * properties, so calling it before editing brings back a form whose earlier submit threw. A
 * successful submit removes the draft and clears the text fields. A thrown exception writes the
 * current fields back as the draft.
 */
using CallstoLeadsApp.Shared.Models;
using CallstoLeadsApp.Shared.Services;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace CallstoLeadsApp.ViewModels;

public class LeadFormViewModel : INotifyPropertyChanged
{
    private readonly ILeadApiService _apiService;
    private readonly ILocalStorageService _storageService;
    private string _phoneNumber = string.Empty;
    private string _inquiryType = string.Empty;
    private string _summary = string.Empty;
    private DateTime _callDateTime = DateTime.Now;
    private bool _isSubmitting;
    private string _errorMessage = string.Empty;
    private string _successMessage = string.Empty;

    /// <summary>
    /// Fixed choices for the inquiry-type picker. InquiryType is a plain string, and it is checked
    /// only for being non-blank, not against this list.
    /// </summary>
    public List<InquiryTypeModel> InquiryTypes { get; } = new()
    {
        new("Bird Net", "Bird netting services"),
        new("Door & Window", "Door and window repairs"),
        new("Mosquito Net", "Mosquito net installation")
    };

    public string PhoneNumber
    {
        get => _phoneNumber;
        set { _phoneNumber = value; OnPropertyChanged(); }
    }

    public string InquiryType
    {
        get => _inquiryType;
        set { _inquiryType = value; OnPropertyChanged(); }
    }

    public string Summary
    {
        get => _summary;
        set { _summary = value; OnPropertyChanged(); }
    }

    public DateTime CallDateTime
    {
        get => _callDateTime;
        set { _callDateTime = value; OnPropertyChanged(); }
    }

    public bool IsSubmitting
    {
        get => _isSubmitting;
        set { _isSubmitting = value; OnPropertyChanged(); }
    }

    public string ErrorMessage
    {
        get => _errorMessage;
        set { _errorMessage = value; OnPropertyChanged(); }
    }

    public string SuccessMessage
    {
        get => _successMessage;
        set { _successMessage = value; OnPropertyChanged(); }
    }

    public LeadFormViewModel(ILeadApiService apiService, ILocalStorageService storageService)
    {
        _apiService = apiService;
        _storageService = storageService;
    }

    public async Task LoadSavedFormAsync()
    {
        var saved = await _storageService.GetAsync<LeadModel>("temp_lead_form");
        if (saved != null)
        {
            PhoneNumber = saved.MobileNumber;
            InquiryType = saved.InquiryType;
            Summary = saved.Summary;
            // When no draft is stored (null), the current field values are left untouched.
            CallDateTime = saved.DateTime;
        }
    }

    public async Task SaveFormAsync()
    {
        IsSubmitting = true;
        ErrorMessage = string.Empty;
        SuccessMessage = string.Empty;

        try
        {
            // Validate
            if (string.IsNullOrWhiteSpace(PhoneNumber))
            {
                ErrorMessage = "Phone number is required";
                // Returning inside try still runs the finally block, so IsSubmitting is reset even
                // when validation fails.
                return;
            }

            if (string.IsNullOrWhiteSpace(InquiryType))
            {
                ErrorMessage = "Inquiry type is required";
                return;
            }

            // Status, CreatedAt and UpdatedAt are set only here. The backup draft below omits
            // them, and LoadSavedFormAsync reads back only the four form fields.
            var lead = new LeadModel
            {
                MobileNumber = PhoneNumber,
                InquiryType = InquiryType,
                Summary = Summary,
                DateTime = CallDateTime,
                Status = "Pending",
                CreatedAt = DateTime.Now,
                UpdatedAt = DateTime.Now
            };

            // Try to save via API
            var response = await _apiService.CreateLeadAsync(lead);
            if (response.Success)
            {
                SuccessMessage = "Lead saved successfully!";
                // Clear the form
                await _storageService.RemoveAsync("temp_lead_form");
                // CallDateTime is not reset, so the next lead keeps the previous call time unless
                // it is changed.
                PhoneNumber = string.Empty;
                InquiryType = string.Empty;
                Summary = string.Empty;
            }
            else
            {
                // An unsuccessful response without an exception does not save a draft; only the
                // catch block writes one.
                ErrorMessage = response.Message ?? "Failed to save lead";
            }
        }
        catch (Exception ex)
        {
            ErrorMessage = $"Error: {ex.Message}";
            // Save to local storage as backup
            var lead = new LeadModel
            {
                MobileNumber = PhoneNumber,
                InquiryType = InquiryType,
                Summary = Summary,
                DateTime = CallDateTime
            };
            // If this storage write throws, that exception leaves the method after finally runs,
            // and ErrorMessage keeps the earlier error text.
            await _storageService.SetAsync("temp_lead_form", lead);
        }
        finally
        {
            IsSubmitting = false;
        }
    }

    public event PropertyChangedEventHandler? PropertyChanged;

    private void OnPropertyChanged([CallerMemberName] string name = "")
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
    }
}
