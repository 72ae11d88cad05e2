using System.Net;
using CallstoLeadsApp.Shared.Models;
using CallstoLeadsApp.Shared.Services;

namespace CallstoLeadsApp.Tests;

/// <summary>
/// These tests call the services directly with their own HttpClient. The base URL comes from
/// ApiConfiguration, which TestHost sets.
/// </summary>
public class SignInTests : IDisposable
{
    private readonly TestHost _host = new();
    private readonly LocalStorageService _storage = new();

    public void Dispose() => _host.Dispose();

    [Fact]
    public async Task RightPasswordSignsInAndTheLeadApiServesThatUser()
    {
        var auth = new AuthService(new HttpClient(), _storage);

        var result = await auth.LoginAsync("demo@example.com", "demo123");

        Assert.True(result.Success, result.Message);
        Assert.True(await auth.IsAuthenticatedAsync());
        var user = await auth.GetCurrentUserAsync();
        Assert.Equal(1, user!.UserId);

        var api = new LeadApiService(new HttpClient());
        var created = await api.CreateLeadAsync(new LeadModel { MobileNumber = "+919800000001", InquiryType = "Bird Net", UserId = user.UserId });
        Assert.True(created.Success, created.Message);
        var mine = await api.GetAllLeadsAsync(user.UserId);
        Assert.Equal("+919800000001", Assert.Single(mine.Data!).MobileNumber);
        // Leads are filtered by user: user 2 sees none of user 1's leads.
        Assert.Empty((await api.GetAllLeadsAsync(2)).Data!);

        await auth.LogoutAsync();
        Assert.False(await auth.IsAuthenticatedAsync());
        Assert.Null(await auth.GetCurrentUserAsync());
    }

    [Fact]
    public async Task WrongPasswordIsRefusedWithTheApiMessage()
    {
        var auth = new AuthService(new HttpClient(), _storage);

        var result = await auth.LoginAsync("demo@example.com", "wrong");

        Assert.False(result.Success);
        // The refusal message is taken from the API's reply.
        Assert.Equal("Invalid email or password", result.Message);
        Assert.Null(result.User);
        Assert.False(await auth.IsAuthenticatedAsync());
    }

    [Fact]
    public async Task HttpErrorGivesTheRawBodyAsMessage()
    {
        var api = new LeadApiService(new HttpClient());

        // No lead has this id. The error status makes the response body the Message.
        var response = await api.GetLeadByIdAsync(424242);

        Assert.False(response.Success);
        Assert.Contains("Lead not found", response.Message);
        Assert.Null(response.Data);
    }

    [Fact]
    public async Task JsonNullBodyCountsAsSuccessWithNoData()
    {
        // A 200 reply whose body is "null" gives no data but still counts as a success.
        var api = new LeadApiService(new HttpClient(new AnswerHandler(HttpStatusCode.OK, "null")));

        var response = await api.GetLeadByIdAsync(1);

        Assert.True(response.Success);
        Assert.Equal("Success", response.Message);
        Assert.Null(response.Data);
    }

    /// <summary>
    /// Answers every request with one status and body.
    /// </summary>
    private sealed class AnswerHandler(HttpStatusCode status, string body) : HttpMessageHandler
    {
        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken) =>
            Task.FromResult(new HttpResponseMessage(status) { Content = new StringContent(body) });
    }
}
