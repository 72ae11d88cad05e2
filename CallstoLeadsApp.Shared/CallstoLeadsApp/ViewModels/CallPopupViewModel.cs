/*
 * Holds the number and time of an incoming call for a popup, and saves them under the
 * "current_call" storage key tagged "LEAD" or "CASUAL". Every property setter raises
 * PropertyChanged with the caller's member name, so bound views refresh. SaveCallInfoAsync reads
 * the current IncomingNumber and CallTime, so set them before calling it.
 */
using CallstoLeadsApp.Shared.Models;
using CallstoLeadsApp.Shared.Services;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace CallstoLeadsApp.ViewModels;

public class CallPopupViewModel : INotifyPropertyChanged
{
    private readonly ILocalStorageService _storageService;
    private string _incomingNumber = string.Empty;
    /// <summary>
    /// Defaults to the moment this view model was created, not to when the call arrived, unless
    /// CallTime is assigned.
    /// </summary>
    private DateTime _callTime = DateTime.Now;
    private bool _isLead;

    public string IncomingNumber
    {
        get => _incomingNumber;
        set { _incomingNumber = value; OnPropertyChanged(); }
    }

    public DateTime CallTime
    {
        get => _callTime;
        set { _callTime = value; OnPropertyChanged(); }
    }

    public bool IsLead
    {
        get => _isLead;
        set { _isLead = value; OnPropertyChanged(); }
    }

    public CallPopupViewModel(ILocalStorageService storageService)
    {
        _storageService = storageService;
    }

    public async Task SaveCallInfoAsync(bool isLead)
    {
        var callInfo = new CallInfoModel
        {
            PhoneNumber = IncomingNumber,
            CallTime = CallTime,
            CallType = isLead ? "LEAD" : "CASUAL"
        };

        await _storageService.SetAsync("current_call", callInfo);
        // IsLead changes only after the storage write completes, so if SetAsync throws, the flag
        // keeps its old value.
        IsLead = isLead;
    }

    public event PropertyChangedEventHandler? PropertyChanged;

    private void OnPropertyChanged([CallerMemberName] string name = "")
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
    }
}
