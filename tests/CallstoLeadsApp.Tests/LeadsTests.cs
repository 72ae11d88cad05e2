using Bunit;
using CallstoLeadsApp.Shared.Configuration;
using CallstoLeadsApp.Shared.Models;
using CallstoLeadsApp.Shared.Pages;
using CallstoLeadsApp.Shared.Services;
using CallstoLeadsApp.ViewModels;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;

namespace CallstoLeadsApp.Tests;

/// <summary>
/// Each test builds its own MauiApp. The host supplies fresh folders and empties the API store.
/// </summary>
public class LeadsTests : IDisposable
{
    private readonly TestHost _host = new();

    public void Dispose() => _host.Dispose();

    /// <summary>
    /// The user signs in through the app's own IAuthService, so pages rendered from this context
    /// see that user. The caller disposes the context.
    /// </summary>
    private static async Task<BunitContext> SignedInPagesAsync(Microsoft.Maui.Hosting.MauiApp app)
    {
        await app.Services.GetRequiredService<IAuthService>().LoginAsync("demo@example.com", "demo123");
        var context = new BunitContext();
        context.Services.AddFallbackServiceProvider(app.Services);
        return context;
    }

    [Fact]
    public async Task NewLeadIsListedAndItsStatusAndFollowUpAreStored()
    {
        await using var app = MauiProgram.CreateMauiApp();
        using var context = await SignedInPagesAsync(app);
        var navigation = context.Services.GetRequiredService<NavigationManager>();

        var newLead = context.Render<NewLead>();
        // Waits past the first render, since the page loads asynchronously before its form is
        // used.
        newLead.WaitForState(() => newLead.RenderCount > 1);
        await newLead.InvokeAsync(() =>
        {
            newLead.Find("#phoneNumber").Change("+919812345678");
            newLead.Find("#contactName").Change("Asha");
            newLead.Find("#inquiryType").Change("Window Grill");
            newLead.Find("#location").Change("Thane");
            // All four fields and the submit happen in one dispatcher call.
            newLead.Find("form").Submit();
        });
        newLead.WaitForAssertion(() => Assert.Equal("http://localhost/leads", navigation.Uri));
        var stored = Assert.Single(TestHost.Store.Data.Leads);
        // The saved lead carries the signed-in user's id, which is 1 for this login.
        Assert.Equal(1, stored.UserId);

        var list = context.Render<Leads>();
        // Each card links to its lead by the id the server assigned.
        list.WaitForAssertion(() => Assert.Equal($"/leads/{stored.Id}", list.Find(".ld-card").GetAttribute("href")));
        Assert.Contains("Asha", list.Find(".ld-card").TextContent);

        var detail = context.Render<LeadDetail>(p => p.Add(d => d.Id, stored.Id));
        detail.WaitForElement("#status");
        await detail.InvokeAsync(() => detail.Find("#status").Change("Site Visit"));
        // Changing the status select saves the lead at once, with no save button.
        detail.WaitForAssertion(() => Assert.Equal("Site Visit", TestHost.Store.Data.Leads[0].Status));
        await detail.InvokeAsync(() =>
        {
            detail.Find("#followUpType").Change("WhatsApp");
            detail.Find("#followUpNotes").Change("Sent the price list");
            detail.Find("#addFollowUp").Click();
        });
        detail.WaitForAssertion(() => Assert.Contains("Follow-up added", detail.Markup));
        var followUp = Assert.Single(TestHost.Store.Data.FollowUps);
        Assert.Equal((stored.Id, "WhatsApp", "Sent the price list"), (followUp.LeadId, followUp.FollowUpType, followUp.Notes));
    }

    [Fact]
    public async Task DashboardCountsEveryLeadByStatus()
    {
        var api = new LeadApiService(new HttpClient());
        // These leads include one with no user and one for user 2. The dashboard still shows all
        // of them: 2 Pending, 1 Converted, 1 Follow Up, and 4 in total.
        foreach (var (status, user) in new (string, int?)[] { ("Pending", 1), ("Pending", null), ("Converted", 1), ("Follow Up", 2) })
            await api.CreateLeadAsync(new LeadModel { MobileNumber = "+919800000000", Status = status, UserId = user });
        await using var app = MauiProgram.CreateMauiApp();
        using var context = await SignedInPagesAsync(app);

        var dashboard = context.Render<Dashboard>();

        dashboard.WaitForAssertion(() => Assert.Equal("4", dashboard.Find("#total").TextContent));
        var tiles = dashboard.FindAll(".db-tile").Select(t => t.TextContent.Trim()).ToList();
        Assert.Contains(tiles, t => t.StartsWith("2") && t.EndsWith("Pending"));
        Assert.Contains(tiles, t => t.StartsWith("1") && t.EndsWith("Converted"));
        Assert.Contains(tiles, t => t.StartsWith("1") && t.EndsWith("Follow Up"));
        Assert.Contains("Phone · Android - 14", dashboard.Find(".db-device").TextContent);
    }

    [Fact]
    public async Task NewLeadRefusesAMissingPhoneInquiryTypeOrLocation()
    {
        await using var app = MauiProgram.CreateMauiApp();
        using var context = await SignedInPagesAsync(app);
        var page = context.Render<NewLead>();
        page.WaitForState(() => page.RenderCount > 1);

        // Each submit stops at the first missing field, in the order phone, inquiry type,
        // location. The markup is checked inside the same dispatcher call.
        await page.InvokeAsync(() =>
        {
            page.Find("form").Submit();
            Assert.Contains("Phone number is required", page.Markup);
            page.Find("#phoneNumber").Change("+919812345678");
            page.Find("form").Submit();
            Assert.Contains("Please select an inquiry type", page.Markup);
            page.Find("#inquiryType").Change("Bird Net");
            page.Find("form").Submit();
            Assert.Contains("Location is required", page.Markup);
        });
        // Refused submits store nothing.
        Assert.Empty(TestHost.Store.Data.Leads);
    }

    [Fact]
    public async Task FailedOrThrowingCallsKeepTheShownLeadsAndSayWhy()
    {
        var api = new LeadApiService(new HttpClient());
        var created = (await api.CreateLeadAsync(new LeadModel { MobileNumber = "+919800000000" })).Data!;
        var list = new LeadsListViewModel(api);
        var detail = new LeadDetailViewModel(api);
        await list.LoadLeadsAsync();
        await detail.LoadLeadAsync(created.Id);

        // Loading an id that does not exist sets the message but keeps the lead already shown.
        await detail.LoadLeadAsync(created.Id + 1);
        Assert.Contains("Lead not found", detail.ErrorMessage);
        Assert.Equal(created.Id, detail.Lead!.Id);

        // A list load that fails keeps the one lead already loaded.
        ApiConfiguration.SetBaseUrl("http://localhost:9/api");
        await list.LoadLeadsAsync();
        Assert.Single(list.Leads);
        Assert.False(string.IsNullOrEmpty(list.ErrorMessage));

        var throwing = new ThrowingLeadApi();
        // Leads are preset so the test can see that the exception leaves them in place.
        var brokenList = new LeadsListViewModel(throwing) { Leads = list.Leads };
        await brokenList.LoadLeadsAsync();
        Assert.Equal("Error: API down", brokenList.ErrorMessage);
        Assert.Single(brokenList.Leads);
        var brokenDetail = new LeadDetailViewModel(throwing) { Lead = detail.Lead };
        await brokenDetail.UpdateLeadStatusAsync("Converted");
        Assert.Equal("Error: API down", brokenDetail.ErrorMessage);
        // A failed status update leaves the status as it was ("Pending" is what a new lead gets)
        // and resets IsUpdating.
        Assert.Equal("Pending", brokenDetail.Lead!.Status);
        Assert.False(brokenDetail.IsUpdating);
    }
}
