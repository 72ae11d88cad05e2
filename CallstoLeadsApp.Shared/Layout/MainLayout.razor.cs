/*
 * Builds the app's page shell by hand in a render tree: a header with the brand and a logout
 * button, a scrolling main area holding the routed page, a fixed bottom nav bar with three links,
 * and a style block. BuildRenderTree calls BuildHeader and AddNavItem inside their own render
 * regions, so each helper can number its frames from zero. Every element it emits, including the
 * style tag, carries the ScopeId constant as a valueless attribute. The logout button calls the
 * auth service and then sends the user to the login route.
 */
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;

namespace CallstoLeadsApp.Shared.Layout;

public class MainLayout : LayoutComponentBase
{
    /// <summary>
    /// Added as a valueless attribute to each emitted element and SVG node, and to the style tag.
    /// </summary>
    private const string ScopeId = "b-vmhi5o67ui";

    /// <summary>
    /// SVG path data. This icon is used both in the header brand and in the first nav item.
    /// </summary>
    private const string PhoneIconPath = "M6.6 10.8c1.4 2.8 3.8 5.1 6.6 6.6l2.2-2.2c.3-.3.7-.4 1-.2 1.1.4 2.3.6 3.6.6.6 0 1 .4 1 1V20c0 .6-.4 1-1 1-9.4 0-17-7.6-17-17 0-.6.4-1 1-1h3.5c.6 0 1 .4 1 1 0 1.3.2 2.5.6 3.6.1.3 0 .7-.2 1L6.6 10.8z";
    private const string DashboardIconPath = "M3 13h8V3H3v10zm0 8h8v-6H3v6zm10 0h8V11h-8v10zm0-18v6h8V3h-8z";
    private const string LeadsIconPath = "M14 2H6c-1.1 0-2 .9-2 2v16c0 1.1.9 2 2 2h12c1.1 0 2-.9 2-2V8l-6-6zm-1 7V3.5L18.5 9H13zM8 16h8v2H8v-2zm0-4h8v2H8v-2zm0-4h5v2H8V8z";
    private const string LogoutIconPath = "M17 7l-1.41 1.41L18.17 11H8v2h10.17l-2.58 2.58L17 17l5-5zM4 5h8V3H4c-1.1 0-2 .9-2 2v14c0 1.1.9 2 2 2h8v-2H4V5z";

    /// <summary>
    /// Styles for the shell. The page-content bottom padding of 70px is larger than the 62px fixed
    /// nav height, so the end of a page is not hidden behind the nav. In print media the header and
    /// nav are hidden and that padding is removed.
    /// </summary>
    private const string Css = """
    * {
        margin: 0;
        padding: 0;
        box-sizing: border-box;
    }

    .app-shell {
        display: flex;
        flex-direction: column;
        height: 100vh;
        overflow: hidden;
        background-color: #f5f5f5;
    }

    /* ── Top Header ── */
    .top-header {
        background: linear-gradient(90deg, #2c3e50 0%, #34495e 100%);
        color: white;
        padding: 12px 20px;
        display: flex;
        align-items: center;
        justify-content: space-between;
        box-shadow: 0 2px 8px rgba(0, 0, 0, 0.2);
        flex-shrink: 0;
        z-index: 100;
    }

    .app-brand {
        font-size: 1.1rem;
        font-weight: 700;
        letter-spacing: 0.3px;
    }

    .logout-btn {
        background: rgba(255,255,255,.15);
        border: 1px solid rgba(255,255,255,.25);
        border-radius: 8px;
        padding: 6px 8px;
        cursor: pointer;
        display: flex;
        align-items: center;
        transition: background .2s;
    }
    .logout-btn:hover { background: rgba(255,255,255,.25); }

    /* ── Page Content ── */
    .page-content {
        flex: 1;
        overflow-y: auto;
        overflow-x: hidden;
        padding-bottom: 70px; /* leave room for bottom nav */
    }

    .page-content::-webkit-scrollbar {
        width: 5px;
    }

    .page-content::-webkit-scrollbar-thumb {
        background: #ccc;
        border-radius: 4px;
    }

    /* ── Bottom Navigation ── */
    .bottom-nav {
        position: fixed;
        bottom: 0;
        left: 0;
        right: 0;
        height: 62px;
        background: #ffffff;
        border-top: 1px solid #e0e0e0;
        display: flex;
        align-items: stretch;
        box-shadow: 0 -3px 12px rgba(0, 0, 0, 0.1);
        z-index: 1000;
    }

    .bottom-nav-item {
        flex: 1;
        display: flex;
        flex-direction: column;
        align-items: center;
        justify-content: center;
        gap: 3px;
        text-decoration: none;
        color: #888;
        font-size: 0.7rem;
        font-weight: 500;
        transition: color 0.2s, background 0.2s;
        border-top: 3px solid transparent;
        padding-top: 4px;
    }

    .bottom-nav-item:hover {
        color: #2c3e50;
        background: #f9f9f9;
    }

    .bottom-nav-item.active {
        color: #2c7be5;
        border-top-color: #2c7be5;
        background: #eef4ff;
    }

    .nav-icon {
        font-size: 1.4rem;
        line-height: 1;
    }

    .nav-label {
        font-size: 0.68rem;
        white-space: nowrap;
    }

    @media print {
        .top-header, .bottom-nav { display: none; }
        .page-content { padding-bottom: 0; }
    }
""";

    /// <summary>
    /// Both are filled in by Blazor dependency injection before rendering. Default! only silences
    /// the nullable warning.
    /// </summary>
    [Inject] private NavigationManager Navigation { get; set; } = default!;
    [Inject] private CallstoLeadsApp.Shared.Services.IAuthService AuthService { get; set; } = default!;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "app-shell");
        builder.AddAttribute(2, ScopeId);

        // Each region starts a new sequence-number scope, so the helpers' sequence numbers, which
        // also start at 0, cannot clash with the ones used here.
        builder.OpenRegion(3);
        BuildHeader(builder);
        builder.CloseRegion();

        builder.OpenElement(4, "main");
        builder.AddAttribute(5, "class", "page-content");
        builder.AddAttribute(6, ScopeId);
        // Body is the routed page supplied by LayoutComponentBase.
        builder.AddContent(7, Body);
        builder.CloseElement();

        builder.OpenElement(8, "nav");
        builder.AddAttribute(9, "class", "bottom-nav");
        builder.AddAttribute(10, ScopeId);

        builder.OpenRegion(11);
        // NavLinkMatch.All makes "/" active only on an exact match. With Prefix it would also
        // match every other route, since every path starts with "/".
        AddNavItem(builder, "/", "Call History", PhoneIconPath, NavLinkMatch.All);
        builder.CloseRegion();

        builder.OpenRegion(12);
        // Prefix matching keeps this item active on deeper routes too, for example
        // /dashboard/today.
        AddNavItem(builder, "/dashboard", "Dashboard", DashboardIconPath, NavLinkMatch.Prefix);
        builder.CloseRegion();

        builder.OpenRegion(13);
        AddNavItem(builder, "/leads", "Leads", LeadsIconPath, NavLinkMatch.Prefix);
        builder.CloseRegion();

        builder.CloseElement();
        builder.CloseElement();

        // Added after the outer div closes, so the style tag is a sibling of the shell rather than
        // a child of it.
        builder.AddMarkupContent(14, "<style " + ScopeId + ">" + Css + "</style>");
    }

    private void BuildHeader(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "header");
        builder.AddAttribute(1, "class", "top-header");
        builder.AddAttribute(2, ScopeId);
        builder.AddMarkupContent(3,
            $"<span class=\"app-brand\" {ScopeId}>" +
            $"<svg width=\"18\" height=\"18\" viewBox=\"0 0 24 24\" fill=\"white\" style=\"vertical-align:middle;margin-right:6px\" {ScopeId}>" +
            $"<path d=\"{PhoneIconPath}\" {ScopeId}></path></svg> Calls to Leads</span>");

        builder.OpenElement(4, "button");
        builder.AddAttribute(5, "class", "logout-btn");
        // The factory binds the handler to this component as the event receiver, so Blazor
        // re-renders the layout once LogoutAsync completes.
        builder.AddAttribute(6, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, LogoutAsync));
        builder.AddAttribute(7, "title", "Logout");
        builder.AddAttribute(8, ScopeId);
        builder.AddMarkupContent(9,
            $"<svg width=\"16\" height=\"16\" viewBox=\"0 0 24 24\" fill=\"white\" {ScopeId}>" +
            $"<path d=\"{LogoutIconPath}\" {ScopeId}></path></svg>");
        builder.CloseElement();

        builder.CloseElement();
    }

    /// <summary>
    /// Renders one NavLink. NavLink adds an "active" class to its anchor when the current URL
    /// matches href under the given match mode, and that class drives the highlighted
    /// .bottom-nav-item.active style. The ScopeId attribute is not set on the NavLink itself,
    /// because it takes parameters rather than HTML attributes; only the inner markup spans carry
    /// it.
    /// </summary>
    private static void AddNavItem(RenderTreeBuilder builder, string href, string title, string iconPath, NavLinkMatch match)
    {
        builder.OpenComponent<NavLink>(0);
        builder.AddComponentParameter(1, "href", href);
        builder.AddComponentParameter(2, "Match", match);
        builder.AddComponentParameter(3, "class", "bottom-nav-item");
        builder.AddComponentParameter(4, "title", title);
        // The lambda captures iconPath and title, so each nav item renders its own icon and label.
        builder.AddComponentParameter(5, "ChildContent", (RenderFragment)(content =>
        {
            content.AddMarkupContent(0,
                $"<span class=\"nav-icon\" {ScopeId}>" +
                $"<svg width=\"22\" height=\"22\" viewBox=\"0 0 24 24\" fill=\"currentColor\" {ScopeId}>" +
                $"<path d=\"{iconPath}\" {ScopeId}></path></svg></span>");
            // The title is inserted straight into raw markup, so it is not HTML-encoded.
            content.AddMarkupContent(1, $"<span class=\"nav-label\" {ScopeId}>{title}</span>");
        }));
        builder.CloseComponent();
    }

    private async Task LogoutAsync()
    {
        // Awaiting the service first means navigation starts only after logout finishes. If the
        // service throws, no navigation happens.
        await AuthService.LogoutAsync();
        // replace: true swaps the current history entry for /login, so Back does not return to the
        // page that was just left. forceLoad: false keeps this a client-side navigation.
        Navigation.NavigateTo("/login", forceLoad: false, replace: true);
    }
}
