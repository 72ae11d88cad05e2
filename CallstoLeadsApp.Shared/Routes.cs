/*
 * Shows a spinner splash until the first authentication check finishes, then renders a Router
 * whose page handling depends on whether the user is signed in. Signed-in users get every routed
 * page in MainLayout, and the Login page sends them on to /callhistory. Signed-out users can only
 * reach Login, in LoginLayout, and any other known or unknown route sends them to /login. The
 * check runs once on initialization and again on each navigation, and Dispose removes the
 * navigation handler.
 */
namespace CallstoLeadsApp.Shared;

using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using CallstoLeadsApp.Shared.Layout;
using CallstoLeadsApp.Shared.Pages;
using CallstoLeadsApp.Shared.Services;

public class Routes : ComponentBase, IDisposable
{
    private const string SplashMarkup = "<div class=\"auth-splash\"><div class=\"auth-splash-spinner\"></div></div>";

    private const string SplashStyles = "<style>\r\n    .auth-splash {\r\n        height: 100vh;\r\n        display: flex;\r\n        align-items: center;\r\n        justify-content: center;\r\n        background: linear-gradient(150deg, #4f46e5 0%, #7c3aed 100%);\r\n    }\r\n    .auth-splash-spinner {\r\n        width: 36px; height: 36px;\r\n        border: 3px solid rgba(255,255,255,.3);\r\n        border-top-color: white;\r\n        border-radius: 50%;\r\n        animation: splashSpin .7s linear infinite;\r\n    }\r\n    @keyframes splashSpin { to { transform: rotate(360deg); } }\r\n</style>";

    /// <summary>
    /// Set once the first check completes, so the splash never returns on later checks.
    /// </summary>
    private bool _checked;
    private bool _isAuthenticated;

    [Inject]
    private NavigationManager Navigation { get; set; } = default!;

    [Inject]
    private IAuthService AuthService { get; set; } = default!;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // The first render happens while OnInitializedAsync is still awaiting the check, so both
        // flags are false and only the splash is emitted.
        if (!_checked && !_isAuthenticated)
        {
            builder.AddMarkupContent(0, SplashMarkup);
        }
        else if (_isAuthenticated)
        {
            builder.OpenComponent<Router>(1);
            builder.AddComponentParameter(2, "AppAssembly", typeof(MainLayout).Assembly);
            // Each branch uses its own range of sequence numbers so the renderer's diff never
            // matches frames across the two Router trees.
            builder.AddAttribute(3, "Found", (RenderFragment<RouteData>)(routeData => content =>
            {
                // A signed-in user who lands on Login renders no page; the child content only
                // navigates, replacing the history entry so Back does not return to Login.
                if (routeData.PageType == typeof(Login))
                {
                    content.OpenComponent<LayoutView>(4);
                    content.AddComponentParameter(5, "Layout", typeof(MainLayout));
                    content.AddAttribute(6, "ChildContent", (RenderFragment)(_ => Navigation.NavigateTo("/callhistory", false, true)));
                    content.CloseComponent();
                    return;
                }

                content.OpenComponent<RouteView>(7);
                content.AddComponentParameter(8, "RouteData", routeData);
                content.AddComponentParameter(9, "DefaultLayout", typeof(MainLayout));
                content.CloseComponent();
                content.AddMarkupContent(10, "\r\n                ");
                // Moves focus to the page's first h1 after each navigation.
                content.OpenComponent<FocusOnNavigate>(11);
                content.AddComponentParameter(12, "RouteData", routeData);
                content.AddComponentParameter(13, "Selector", "h1");
                content.CloseComponent();
            }));
            builder.AddAttribute(14, "NotFound", (RenderFragment)(content =>
            {
                content.OpenComponent<LayoutView>(15);
                content.AddComponentParameter(16, "Layout", typeof(MainLayout));
                content.AddAttribute(17, "ChildContent", (RenderFragment)(inner =>
                    inner.AddMarkupContent(18, "<p class=\"p-4 text-center text-muted\">Page not found.</p>")));
                content.CloseComponent();
            }));
            builder.CloseComponent();
        }
        else
        {
            builder.OpenComponent<Router>(19);
            builder.AddComponentParameter(20, "AppAssembly", typeof(MainLayout).Assembly);
            builder.AddAttribute(21, "Found", (RenderFragment<RouteData>)(routeData => content =>
            {
                // Login is the only page a signed-out user may render.
                if (routeData.PageType == typeof(Login))
                {
                    content.OpenComponent<RouteView>(22);
                    content.AddComponentParameter(23, "RouteData", routeData);
                    content.AddComponentParameter(24, "DefaultLayout", typeof(LoginLayout));
                    content.CloseComponent();
                    return;
                }

                content.OpenComponent<LayoutView>(25);
                content.AddComponentParameter(26, "Layout", typeof(LoginLayout));
                // Any other matched page is never built; the replace flag keeps the blocked URL
                // out of history.
                content.AddAttribute(27, "ChildContent", (RenderFragment)(_ => Navigation.NavigateTo("/login", false, true)));
                content.CloseComponent();
            }));
            // Unknown routes are treated like protected ones and also redirect to /login.
            builder.AddAttribute(28, "NotFound", (RenderFragment)(content =>
            {
                content.OpenComponent<LayoutView>(29);
                content.AddComponentParameter(30, "Layout", typeof(LoginLayout));
                content.AddAttribute(31, "ChildContent", (RenderFragment)(_ => Navigation.NavigateTo("/login", false, true)));
                content.CloseComponent();
            }));
            builder.CloseComponent();
        }

        // Added after every branch, so the splash classes are defined on every render.
        builder.AddMarkupContent(32, SplashStyles);
    }

    protected override async Task OnInitializedAsync()
    {
        // Subscribed before the first await so navigations during the initial check also trigger a
        // recheck.
        Navigation.LocationChanged += OnLocationChanged;
        await RefreshAuthAsync();
    }
    // What to display on Blazor app depending on whether the user is authenticated or not
    private async void OnLocationChanged(object? sender, LocationChangedEventArgs e)
    {
        await RefreshAuthAsync();
        // Location events are not part of the component's own lifecycle, so a re-render is
        // requested through InvokeAsync on the renderer's context after the state is updated.
        await InvokeAsync(StateHasChanged);
    }

    private async Task RefreshAuthAsync()
    {
        // The result replaces the previous state on every call, so a sign-out is picked up on the
        // next navigation.
        _isAuthenticated = await AuthService.IsAuthenticatedAsync();
        _checked = true;
    }

    public void Dispose()
    {
        Navigation.LocationChanged -= OnLocationChanged;
    }
}
