using Bunit;
using CallstoLeadsApp.Shared.Pages;
using CallstoLeadsApp.Shared.Services;
using Microsoft.Extensions.DependencyInjection;

namespace CallstoLeadsApp.Tests;

public class CallHistoryPageTests : IDisposable
{
    private readonly TestHost _host = new();

    public void Dispose() => _host.Dispose();

    [Fact]
    public async Task ALeadMadeFromACallIsSavedAndSentOnWhatsApp()
    {
        var began = DateTimeOffset.UtcNow.AddMinutes(-5);
        TestHost.AddCall("+919876543210", began, 42);
        TestHost.Install("com.whatsapp");
        await using var app = MauiProgram.CreateMauiApp();
        await app.Services.GetRequiredService<IAuthService>().LoginAsync("demo@example.com", "demo123");
        using var context = new BunitContext();
        context.Services.AddFallbackServiceProvider(app.Services);

        var page = context.Render<CallHistory>();
        // Loading renders once, the loaded calls once, and the end of the sync that follows once.
        page.WaitForState(() => page.RenderCount == 3);
        Assert.Equal("+919876543210", Assert.Single(TestHost.Store.Data.CallLogs).PhoneNumber);
        // On the renderer's dispatcher, after the loading has let go of it, each event renders at once.
        await page.InvokeAsync(() =>
        {
            page.Find(".ch-btn--lead").Click();
            page.Find("#location").Change("Powai");
            // Saving with a location but no inquiry type must be refused before the second,
            // complete save.
            page.Find("#saveLead").Click();
            Assert.Contains("Please select an inquiry type", page.Markup);
            page.Find("#inquiryType").Change("Door Lock");
            page.Find("#saveLead").Click();
        });

        page.WaitForAssertion(() => Assert.Contains("Lead saved and WhatsApp opened", page.Markup));
        var lead = Assert.Single(TestHost.Store.Data.Leads);
        Assert.Equal(("+919876543210", "Door Lock", "Powai", 1), (lead.MobileNumber, lead.InquiryType, lead.Location, lead.UserId));
        // The call log keeps the start in Unix milliseconds, so the expected time drops the
        // sub-millisecond part of began.
        Assert.Equal(DateTimeOffset.FromUnixTimeMilliseconds(began.ToUnixTimeMilliseconds()).UtcDateTime, lead.DateTime.ToUniversalTime());
        // The phone goes without its plus sign, and the message is percent-encoded: a space is
        // %20, a comma %2C, and the asterisks around type and location %2A.
        Assert.Contains("dat=whatsapp://send?phone=919876543210&text=Dear%20Customer%2C", _host.Log.ToString());
        Assert.Contains("%2ADoor%20Lock%2A%20from%20%2APowai%2A", _host.Log.ToString());
    }
}
