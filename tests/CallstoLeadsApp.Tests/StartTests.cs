using System.Reflection;
using Bunit;
using CallstoLeadsApp.Shared;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;

namespace CallstoLeadsApp.Tests;

public class StartTests : IDisposable
{
    private readonly TestHost _host = new();

    public void Dispose() => _host.Dispose();

    [Fact]
    public async Task TheAppResolvesEveryServiceThatAComponentInjects()
    {
        await using var app = MauiProgram.CreateMauiApp();
        using var scope = app.Services.CreateScope();

        // This collects the type of every [Inject] property on every concrete component, private
        // ones included. A missing registration then fails here rather than at render time.
        var injected = typeof(Routes).Assembly.GetTypes()
            .Where(t => typeof(ComponentBase).IsAssignableFrom(t) && !t.IsAbstract)
            .SelectMany(t => t.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            .Where(p => p.GetCustomAttribute<InjectAttribute>() != null)
            .Select(p => p.PropertyType)
            .Distinct()
            .ToList();

        Assert.NotEmpty(injected);
        Assert.All(injected, type => Assert.NotNull(scope.ServiceProvider.GetRequiredService(type)));
    }

    [Fact]
    public async Task SignedOutVisitorOfAPageIsSentToLogin()
    {
        await using var app = MauiProgram.CreateMauiApp();
        using var context = new BunitContext();
        context.Services.AddFallbackServiceProvider(app.Services);
        var navigation = context.Services.GetRequiredService<NavigationManager>();
        // The test navigates before Routes renders, so a protected page is the first location the
        // router sees.
        navigation.NavigateTo("/leads");

        var routes = context.Render<Routes>();

        routes.WaitForAssertion(() => Assert.Equal("http://localhost/login", navigation.Uri));
        // The login page's password field must actually render, not just the login URL.
        routes.WaitForAssertion(() => Assert.NotNull(routes.Find("#password")));
    }
}
