using CallstoLeadsApp.Shared.Services;
using CallstoLeadsApp.ViewModels;
using Microsoft.AspNetCore.Components;

namespace CallstoLeadsApp;

/// <summary>
/// A root component with no markup: while the pages are up, a call that ends fills the call
/// popup's view model and opens /call-popup.
/// </summary>
public class CallPopupLauncher : ComponentBase, IDisposable
{
    [Inject] private ICallListenerService CallListener { get; set; } = default!;
    [Inject] private CallPopupViewModel Popup { get; set; } = default!;
    [Inject] private NavigationManager Navigation { get; set; } = default!;

    protected override void OnInitialized() => CallListener.CallEnded += OnCallEnded;

    private void OnCallEnded(object? sender, (string PhoneNumber, DateTime CallTime, string CallType) call) =>
        _ = InvokeAsync(() =>
        {
            Popup.IncomingNumber = call.PhoneNumber;
            Popup.CallTime = call.CallTime;
            Navigation.NavigateTo("/call-popup");
        });

    public void Dispose() => CallListener.CallEnded -= OnCallEnded;
}
