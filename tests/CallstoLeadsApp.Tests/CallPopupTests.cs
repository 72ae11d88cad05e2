using Android.Telephony;
using Bunit;
using CallstoLeadsApp.Services;
using CallstoLeadsApp.Shared.Configuration;
using CallstoLeadsApp.Shared.Models;
using CallstoLeadsApp.Shared.Pages;
using CallstoLeadsApp.Shared.Services;
using CallstoLeadsApp.ViewModels;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;

namespace CallstoLeadsApp.Tests;

/// <summary>
/// Each test boots a fresh MainApplication, so the call receiver and services registered in
/// OnCreate start with no call in progress.
/// </summary>
public class CallPopupTests : IDisposable
{
    private readonly TestHost _host = new();
    private readonly MainApplication _application = TestHost.Boot();

    public void Dispose()
    {
        // The app is disposed before the host, so its services stop while the host's folders and
        // console redirection still exist.
        _application.App!.DisposeAsync().AsTask().Wait();
        _host.Dispose();
    }

    [Fact]
    public void TheReceiverTurnsPhoneStatesIntoEndedCalls()
    {
        var ended = new List<(string PhoneNumber, DateTime CallTime, string CallType)>();
        _application.Services.GetRequiredService<CallListenerService>().CallEnded += (_, call) => ended.Add(call);
        var before = DateTime.UtcNow;

        // Ringing, then offhook, then idle ends one call of type Incoming.
        TestHost.PhoneState(TelephonyManager.ExtraStateRinging, "+919811111111");
        TestHost.PhoneState(TelephonyManager.ExtraStateOffhook, "+919811111111");
        TestHost.PhoneState(TelephonyManager.ExtraStateIdle);
        // An offhook with no number is not reported; the later offhook with a number starts an
        // Outgoing call, and the idle at 39 ends it.
        TestHost.PhoneState(TelephonyManager.ExtraStateOffhook);
        TestHost.PhoneState(TelephonyManager.ExtraStateOffhook, "+919822222222");
        // A ringing that arrives during the outgoing call is not reported as a call of its own.
        TestHost.PhoneState(TelephonyManager.ExtraStateRinging, "+919833333333");
        TestHost.PhoneState(TelephonyManager.ExtraStateIdle, "+919833333333");
        // Ringing straight to idle, with no offhook, ends one call of type Missed.
        TestHost.PhoneState(TelephonyManager.ExtraStateRinging, "+919844444444");
        TestHost.PhoneState(TelephonyManager.ExtraStateIdle, "+919844444444");

        Assert.Equal(new[] { ("+919811111111", "Incoming"), ("+919822222222", "Outgoing"), ("+919844444444", "Missed") },
            ended.Select(c => (c.PhoneNumber, c.CallType)));
        // CallTime is in UTC and must fall within this test's run.
        Assert.All(ended, c => Assert.InRange(c.CallTime, before, DateTime.UtcNow));
    }

    [Fact]
    public async Task AnEndedCallOpensThePopupWhoseLeadFormSavesTheLead()
    {
        // The user signs in before the call, so the popup and the lead save run as a signed-in
        // user.
        await _application.Services.GetRequiredService<IAuthService>().LoginAsync("demo@example.com", "demo123");
        // This contacts row lets the popup show the caller's name. The second call has no row, so
        // the popup shows the raw number instead.
        TestHost.AddRow("contacts", new System.Text.Json.Nodes.JsonObject { ["display_name"] = "Ravi", ["data1"] = "+919811111111" });
        using var context = new BunitContext();
        // The fallback provider lets the rendered components share the app's services with the
        // broadcast receiver.
        context.Services.AddFallbackServiceProvider(_application.Services);
        var navigation = context.Services.GetRequiredService<NavigationManager>();
        var launcher = context.Render<CallPopupLauncher>();

        TestHost.PhoneState(TelephonyManager.ExtraStateRinging, "+919811111111");
        TestHost.PhoneState(TelephonyManager.ExtraStateIdle, "+919811111111");

        // Only the navigation is checked here. The popup page is rendered on its own below.
        launcher.WaitForAssertion(() => Assert.Equal("http://localhost/call-popup", navigation.Uri));
        var popup = context.Render<CallPopup>();
        popup.WaitForAssertion(() => Assert.Equal("Ravi", popup.Find(".cp-name").TextContent));
        await popup.InvokeAsync(() => popup.Find("#markLead").Click());
        popup.WaitForAssertion(() => Assert.Equal("+919811111111", popup.Find("#phone").GetAttribute("value")));
        var storage = _application.Services.GetRequiredService<ILocalStorageService>();
        // Choosing Lead stores "LEAD" as the CallType under current_call before any save happens.
        Assert.Equal("LEAD", (await storage.GetAsync<CallInfoModel>("current_call"))!.CallType);
        await popup.InvokeAsync(() =>
        {
            popup.Find("#inquiryType").Change("Mosquito Net");
            popup.Find("#saveLead").Click();
        });
        popup.WaitForAssertion(() => Assert.Contains("Lead saved successfully!", popup.Markup));
        Assert.Equal(("+919811111111", "Mosquito Net"), (TestHost.Store.Data.Leads[0].MobileNumber, TestHost.Store.Data.Leads[0].InquiryType));

        // A second call arrives while the popup is still rendered. The popup updates in place and
        // closes the lead form.
        TestHost.PhoneState(TelephonyManager.ExtraStateRinging, "+911111100000");
        TestHost.PhoneState(TelephonyManager.ExtraStateIdle, "+911111100000");

        popup.WaitForAssertion(() => Assert.Equal("+911111100000", popup.Find(".cp-name").TextContent));
        Assert.Empty(popup.FindAll("#phone"));
        await popup.InvokeAsync(() => popup.Find("#markCasual").Click());
        // Choosing Casual opens the call history and overwrites current_call with the new number.
        popup.WaitForAssertion(() => Assert.Equal("http://localhost/callhistory", navigation.Uri));
        var casual = await storage.GetAsync<CallInfoModel>("current_call");
        Assert.Equal(("+911111100000", "CASUAL"), (casual!.PhoneNumber, casual.CallType));
    }

    [Fact]
    public async Task TheLeadFormValidatesReportsFailuresAndKeepsABackupWhenTheApiThrows()
    {
        // The view model is built without the app, so validation and failure handling run against
        // fresh storage.
        var storage = new LocalStorageService();
        var form = new LeadFormViewModel(new LeadApiService(new HttpClient()), storage);
        // Validation stops at the first missing field: the phone number first, then the inquiry
        // type.
        await form.SaveFormAsync();
        Assert.Equal("Phone number is required", form.ErrorMessage);
        form.PhoneNumber = "+919811111111";
        await form.SaveFormAsync();
        Assert.Equal("Inquiry type is required", form.ErrorMessage);

        form.InquiryType = "Bird Net";
        form.Summary = "Two balconies";
        // A failed HTTP response sets an error but leaves no temp_lead_form backup. Only a thrown
        // exception keeps one.
        ApiConfiguration.SetBaseUrl("http://localhost:9/api");
        await form.SaveFormAsync();
        Assert.False(string.IsNullOrEmpty(form.ErrorMessage));
        Assert.False(await storage.ContainsKeyAsync("temp_lead_form"));

        var throwing = new LeadFormViewModel(new ThrowingLeadApi(), storage)
        {
            PhoneNumber = "+919811111111", InquiryType = "Bird Net", Summary = "Two balconies", CallDateTime = new DateTime(2026, 12, 1, 10, 0, 0)
        };
        // An exception is reported as "Error: " followed by its message, and IsSubmitting is
        // cleared.
        await throwing.SaveFormAsync();
        Assert.Equal("Error: API down", throwing.ErrorMessage);
        Assert.False(throwing.IsSubmitting);

        // A new view model over the same storage restores all four fields from the backup.
        var restored = new LeadFormViewModel(new ThrowingLeadApi(), storage);
        await restored.LoadSavedFormAsync();
        Assert.Equal(("+919811111111", "Bird Net", "Two balconies", new DateTime(2026, 12, 1, 10, 0, 0)),
            (restored.PhoneNumber, restored.InquiryType, restored.Summary, restored.CallDateTime));
    }
}
