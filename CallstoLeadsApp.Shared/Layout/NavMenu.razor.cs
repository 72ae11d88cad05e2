/*
 * Renders the application's navigation as a fixed Blazor render tree: a branded top bar with a
 * menu-toggle checkbox and a scrollable link list, then a second sidebar-styled menu with a
 * header, grouped sections and a footer, and last one style block that covers both. Both menus
 * link to the same six routes through NavLink components, so whichever link matches the current
 * URL gets the active class. About and Help are plain fragment anchors. The component holds no
 * state, takes no parameters and has no C# event handlers. BuildRenderTree runs top to bottom on
 * every render, and each Open call is matched by a Close in reverse nesting order.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;

namespace CallstoLeadsApp.Shared.Layout;

/// <summary>
/// Derives directly from ComponentBase and overrides only BuildRenderTree. Active highlighting
/// still follows navigation without this class re-rendering, because each NavLink watches location
/// changes and re-renders itself.
/// </summary>
public class NavMenu : ComponentBase
{
    /// <summary>
    /// The integer passed to each builder call is a sequence number that the diffing algorithm uses
    /// to match frames between renders. The numbers are literals that increase in source order. Any
    /// inserted call needs a new literal that keeps this order, not a computed or reused value, or
    /// the diff can pair the wrong frames.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        // Emits the top bar and the toggle checkbox as one static markup frame, so the diff never
        // compares their contents. The checkbox has no binding, so whether it is checked exists
        // only in the browser and never reaches C#.
        __builder.AddMarkupContent(0, "<div class=\"top-row ps-3 navbar navbar-dark bg-primary\" b-0y1vl86ti0><div class=\"container-fluid\" b-0y1vl86ti0><a class=\"navbar-brand\" href=\"/\" b-0y1vl86ti0><span class=\"oi oi-phone\" b-0y1vl86ti0></span> Calls to Leads\r\n        </a></div></div>\r\n\r\n<input type=\"checkbox\" title=\"Navigation menu\" class=\"navbar-toggler\" b-0y1vl86ti0>\r\n\r\n");
        // Opens the wrapper for the first link list. It stays open until the second-to-last
        // CloseElement in this menu, after the Help link.
        __builder.OpenElement(1, "div");
        __builder.AddAttribute(2, "class", "nav-scrollable");
        // This is a plain HTML attribute string, not a Blazor event handler, so the browser runs
        // it as script. A click anywhere inside the list clicks the first element with class
        // navbar-toggler, which is the checkbox above. Renaming that class breaks the link.
        __builder.AddAttribute(3, "onclick", "document.querySelector('.navbar-toggler').click()");
        // Every element in this component gets this same value-less attribute. Any element added
        // by hand should get it too, so it matches its siblings.
        __builder.AddAttribute(4, "b-0y1vl86ti0");
        __builder.OpenElement(5, "nav");
        __builder.AddAttribute(6, "class", "flex-column");
        __builder.AddAttribute(7, "b-0y1vl86ti0");
        __builder.OpenElement(8, "div");
        __builder.AddAttribute(9, "class", "nav-item px-3");
        __builder.AddAttribute(10, "b-0y1vl86ti0");
        // NavLink takes class and href as captured attributes and passes them to the anchor it
        // renders. When its href matches the current URL, it also appends its active class, which
        // the .nav-link.active rules in the style block rely on.
        __builder.OpenComponent<NavLink>(11);
        __builder.AddComponentParameter(12, "class", "nav-link");
        __builder.AddComponentParameter(13, "href", "/");
        // The root link needs exact matching. Under the default prefix matching, "/" is a prefix
        // of every path, so Dashboard would look active on every page. With All it is active only
        // at "/" itself.
        __builder.AddComponentParameter(14, "Match", NavLinkMatch.All);
        // The link's visible content is passed as a RenderFragment lambda. Its inner builder keeps
        // using this method's sequence numbering, which continues after the lambda with 17.
        __builder.AddAttribute(15, "ChildContent", (RenderFragment)(__builder2 =>
        {
            __builder2.AddMarkupContent(16, "<span class=\"oi oi-home\" b-0y1vl86ti0></span> Dashboard\r\n            ");
        }
        ));
        // Closes the NavLink before its surrounding div, reversing the opening order. Swapping
        // these two calls makes the builder's frame tree invalid.
        __builder.CloseComponent();
        __builder.CloseElement();
        // Whitespace between items is emitted as its own markup frames. Removing these changes
        // only spacing in the output, not the structure.
        __builder.AddMarkupContent(17, "\r\n\r\n      ");
        __builder.OpenElement(18, "div");
        __builder.AddAttribute(19, "class", "nav-item px-3");
        __builder.AddAttribute(20, "b-0y1vl86ti0");
        __builder.OpenComponent<NavLink>(21);
        __builder.AddComponentParameter(22, "class", "nav-link");
        // No Match is set here, so prefix matching applies. The link is also active on deeper
        // paths such as "/callhistory/7", not only on "/callhistory".
        __builder.AddComponentParameter(23, "href", "/callhistory");
        __builder.AddAttribute(24, "ChildContent", (RenderFragment)(__builder2 =>
        {
            __builder2.AddMarkupContent(25, "<span class=\"oi oi-phone\" b-0y1vl86ti0></span> Call History\r\n            ");
        }
        ));
        __builder.CloseComponent();
        __builder.CloseElement();
        __builder.AddMarkupContent(26, "\r\n\r\n        ");
        __builder.OpenElement(27, "div");
        __builder.AddAttribute(28, "class", "nav-item px-3");
        __builder.AddAttribute(29, "b-0y1vl86ti0");
        __builder.OpenComponent<NavLink>(30);
        __builder.AddComponentParameter(31, "class", "nav-link");
        __builder.AddComponentParameter(32, "href", "/new-lead");
        __builder.AddAttribute(33, "ChildContent", (RenderFragment)(__builder2 =>
        {
            __builder2.AddMarkupContent(34, "<span class=\"oi oi-plus\" b-0y1vl86ti0></span> Add New Lead\r\n   ");
        }
        ));
        __builder.CloseComponent();
        __builder.CloseElement();
        __builder.AddMarkupContent(35, "\r\n\r\n   ");
        __builder.OpenElement(36, "div");
        __builder.AddAttribute(37, "class", "nav-item px-3");
        __builder.AddAttribute(38, "b-0y1vl86ti0");
        __builder.OpenComponent<NavLink>(39);
        __builder.AddComponentParameter(40, "class", "nav-link");
        __builder.AddComponentParameter(41, "href", "/leads");
        __builder.AddAttribute(42, "ChildContent", (RenderFragment)(__builder2 =>
        {
            __builder2.AddMarkupContent(43, "<span class=\"oi oi-list\" b-0y1vl86ti0></span> All Leads\r\n            ");
        }
        ));
        __builder.CloseComponent();
        __builder.CloseElement();
        __builder.AddMarkupContent(44, "\r\n\r\n        ");
        __builder.OpenElement(45, "div");
        __builder.AddAttribute(46, "class", "nav-item px-3");
        __builder.AddAttribute(47, "b-0y1vl86ti0");
        __builder.OpenComponent<NavLink>(48);
        __builder.AddComponentParameter(49, "class", "nav-link");
        __builder.AddComponentParameter(50, "href", "/call-popup");
        __builder.AddAttribute(51, "ChildContent", (RenderFragment)(__builder2 =>
        {
            __builder2.AddMarkupContent(52, "<span class=\"oi oi-chat\" b-0y1vl86ti0></span> Call Notifications\r\n     ");
        }
        ));
        __builder.CloseComponent();
        __builder.CloseElement();
        __builder.AddMarkupContent(53, "\r\n\r\n        ");
        __builder.OpenElement(54, "div");
        __builder.AddAttribute(55, "class", "nav-item px-3");
        __builder.AddAttribute(56, "b-0y1vl86ti0");
        __builder.OpenComponent<NavLink>(57);
        __builder.AddComponentParameter(58, "class", "nav-link");
        __builder.AddComponentParameter(59, "href", "/transcriptions");
        __builder.AddAttribute(60, "ChildContent", (RenderFragment)(__builder2 =>
        {
            __builder2.AddMarkupContent(61, "<span class=\"oi oi-microphone\" b-0y1vl86ti0></span> Call Transcripts\r\n            ");
        }
        ));
        __builder.CloseComponent();
        __builder.CloseElement();
        // The divider and the Settings heading are static markup. They follow the last NavLink, so
        // the Settings group sits under the routed links inside the same nav element.
        __builder.AddMarkupContent(62, "\r\n\r\n        <hr class=\"nav-divider\" b-0y1vl86ti0>\r\n\r\n        ");
        __builder.AddMarkupContent(63, "<div class=\"nav-item px-3\" b-0y1vl86ti0><div class=\"nav-section-title\" b-0y1vl86ti0>Settings</div></div>\r\n\r\n ");
        // About and Help are ordinary anchors with fragment hrefs rather than NavLinks. They only
        // move within the current page and never get the active class.
        __builder.AddMarkupContent(64, "<div class=\"nav-item px-3\" b-0y1vl86ti0><a class=\"nav-link\" href=\"#about\" b-0y1vl86ti0><span class=\"oi oi-info\" b-0y1vl86ti0></span> About\r\n </a></div>\r\n\r\n        ");
        __builder.AddMarkupContent(65, "<div class=\"nav-item px-3\" b-0y1vl86ti0><a class=\"nav-link\" href=\"#help\" b-0y1vl86ti0><span class=\"oi oi-question-mark\" b-0y1vl86ti0></span> Help\r\n            </a></div>");
        // The first CloseElement ends the flex-column nav opened at sequence 5. The second ends
        // the nav-scrollable div, which completes the first menu.
        __builder.CloseElement();
        __builder.CloseElement();
        __builder.AddMarkupContent(66, "\r\n\r\n");
        // Starts the second, self-contained menu. Its nav-container class sets a full-height flex
        // column with a dark gradient background on wider screens.
        __builder.OpenElement(67, "div");
        __builder.AddAttribute(68, "class", "nav-container");
        __builder.AddAttribute(69, "b-0y1vl86ti0");
        // Static header with the logo and title. Because it is one frame, editing it needs only
        // this string, not new sequence numbers.
        __builder.AddMarkupContent(70, "<div class=\"sidebar-header\" b-0y1vl86ti0><div class=\"logo-section\" b-0y1vl86ti0><div class=\"logo-icon\" b-0y1vl86ti0>📞</div>\r\n     <div class=\"logo-text\" b-0y1vl86ti0><h3 b-0y1vl86ti0>Calls to Leads</h3>\r\n        <p b-0y1vl86ti0>CRM System</p></div></div></div>\r\n\r\n    \r\n    ");
        __builder.OpenElement(71, "nav");
        __builder.AddAttribute(72, "class", "sidebar-nav");
        __builder.AddAttribute(73, "b-0y1vl86ti0");
        // Opens the MAIN MENU group. It is closed after the Add New Lead link, before the FEATURES
        // group opens.
        __builder.OpenElement(74, "div");
        __builder.AddAttribute(75, "class", "nav-section");
        __builder.AddAttribute(76, "b-0y1vl86ti0");
        __builder.AddMarkupContent(77, "<h4 class=\"section-title\" b-0y1vl86ti0>MAIN MENU</h4>\r\n  \r\n            ");
        __builder.OpenElement(78, "div");
        __builder.AddAttribute(79, "class", "nav-item");
        __builder.AddAttribute(80, "b-0y1vl86ti0");
        __builder.OpenComponent<NavLink>(81);
        // This menu passes href before class, unlike the first menu. Captured attributes are not
        // positional, so the order makes no difference to the output.
        __builder.AddComponentParameter(82, "href", "/");
        __builder.AddComponentParameter(83, "class", "nav-link");
        __builder.AddComponentParameter(84, "Match", NavLinkMatch.All);
        // Icon and label are two separate spans. The .icon rule gives the icon a 24px minimum
        // width, and the .label rule lets the label take the remaining space, so labels line up.
        __builder.AddAttribute(85, "ChildContent", (RenderFragment)(__builder2 =>
        {
            __builder2.AddMarkupContent(86, "<span class=\"icon\" b-0y1vl86ti0>📊</span>\r\n      ");
            __builder2.AddMarkupContent(87, "<span class=\"label\" b-0y1vl86ti0>Dashboard</span>");
        }
        ));
        __builder.CloseComponent();
        __builder.CloseElement();
        __builder.AddMarkupContent(88, "\r\n\r\n   ");
        __builder.OpenElement(89, "div");
        __builder.AddAttribute(90, "class", "nav-item");
        __builder.AddAttribute(91, "b-0y1vl86ti0");
        __builder.OpenComponent<NavLink>(92);
        __builder.AddComponentParameter(93, "href", "/callhistory");
        __builder.AddComponentParameter(94, "class", "nav-link");
        __builder.AddAttribute(95, "ChildContent", (RenderFragment)(__builder2 =>
        {
            __builder2.AddMarkupContent(96, "<span class=\"icon\" b-0y1vl86ti0>📞</span>\r\n  ");
            __builder2.AddMarkupContent(97, "<span class=\"label\" b-0y1vl86ti0>Call History</span>");
        }
        ));
        __builder.CloseComponent();
        __builder.CloseElement();
        __builder.AddMarkupContent(98, "\r\n\r\n    ");
        __builder.OpenElement(99, "div");
        __builder.AddAttribute(100, "class", "nav-item");
        __builder.AddAttribute(101, "b-0y1vl86ti0");
        __builder.OpenComponent<NavLink>(102);
        __builder.AddComponentParameter(103, "href", "/leads");
        __builder.AddComponentParameter(104, "class", "nav-link");
        __builder.AddAttribute(105, "ChildContent", (RenderFragment)(__builder2 =>
        {
            __builder2.AddMarkupContent(106, "<span class=\"icon\" b-0y1vl86ti0>📋</span>\r\n          ");
            __builder2.AddMarkupContent(107, "<span class=\"label\" b-0y1vl86ti0>All Leads</span>");
        }
        ));
        __builder.CloseComponent();
        __builder.CloseElement();
        __builder.AddMarkupContent(108, "\r\n\r\n     ");
        __builder.OpenElement(109, "div");
        __builder.AddAttribute(110, "class", "nav-item");
        __builder.AddAttribute(111, "b-0y1vl86ti0");
        __builder.OpenComponent<NavLink>(112);
        __builder.AddComponentParameter(113, "href", "/new-lead");
        __builder.AddComponentParameter(114, "class", "nav-link");
        __builder.AddAttribute(115, "ChildContent", (RenderFragment)(__builder2 =>
        {
            __builder2.AddMarkupContent(116, "<span class=\"icon\" b-0y1vl86ti0>➕</span>\r\n           ");
            __builder2.AddMarkupContent(117, "<span class=\"label\" b-0y1vl86ti0>Add New Lead</span>");
        }
        ));
        __builder.CloseComponent();
        __builder.CloseElement();
        // The first CloseElement ends the Add New Lead item. The second ends the MAIN MENU
        // nav-section.
        __builder.CloseElement();
        __builder.AddMarkupContent(118, "\r\n\r\n        ");
        // Opens the FEATURES group, which holds the notification and transcript links. Its extra
        // CloseElement follows the transcripts item.
        __builder.OpenElement(119, "div");
        __builder.AddAttribute(120, "class", "nav-section");
        __builder.AddAttribute(121, "b-0y1vl86ti0");
        __builder.AddMarkupContent(122, "<h4 class=\"section-title\" b-0y1vl86ti0>FEATURES</h4>\r\n      \r\n    ");
        __builder.OpenElement(123, "div");
        __builder.AddAttribute(124, "class", "nav-item");
        __builder.AddAttribute(125, "b-0y1vl86ti0");
        __builder.OpenComponent<NavLink>(126);
        __builder.AddComponentParameter(127, "href", "/call-popup");
        __builder.AddComponentParameter(128, "class", "nav-link");
        __builder.AddAttribute(129, "ChildContent", (RenderFragment)(__builder2 =>
        {
            __builder2.AddMarkupContent(130, "<span class=\"icon\" b-0y1vl86ti0>🔔</span>\r\n       ");
            __builder2.AddMarkupContent(131, "<span class=\"label\" b-0y1vl86ti0>Call Notifications</span>");
        }
        ));
        __builder.CloseComponent();
        __builder.CloseElement();
        __builder.AddMarkupContent(132, "\r\n\r\n            ");
        __builder.OpenElement(133, "div");
        __builder.AddAttribute(134, "class", "nav-item");
        __builder.AddAttribute(135, "b-0y1vl86ti0");
        __builder.OpenComponent<NavLink>(136);
        __builder.AddComponentParameter(137, "href", "/transcriptions");
        __builder.AddComponentParameter(138, "class", "nav-link");
        __builder.AddAttribute(139, "ChildContent", (RenderFragment)(__builder2 =>
        {
            // The code point after the microphone is the Unicode emoji variation selector. It asks
            // for the colour emoji rendering instead of a text glyph.
            __builder2.AddMarkupContent(140, "<span class=\"icon\" b-0y1vl86ti0>🎙\uFE0F</span>\r\n                    ");
            __builder2.AddMarkupContent(141, "<span class=\"label\" b-0y1vl86ti0>Call Transcripts</span>");
        }
        ));
        __builder.CloseComponent();
        __builder.CloseElement();
        // Ends the FEATURES section. The SETTINGS section below is one static frame containing its
        // own divs, so it needs no matching Close calls.
        __builder.CloseElement();
        __builder.AddMarkupContent(142, "\r\n\r\n     ");
        __builder.AddMarkupContent(143, "<div class=\"nav-section\" b-0y1vl86ti0><h4 class=\"section-title\" b-0y1vl86ti0>SETTINGS</h4>\r\n          \r\n     <div class=\"nav-item\" b-0y1vl86ti0><a href=\"#about\" class=\"nav-link\" b-0y1vl86ti0><span class=\"icon\" b-0y1vl86ti0>ℹ\uFE0F</span>\r\n      <span class=\"label\" b-0y1vl86ti0>About</span></a></div>\r\n\r\n        <div class=\"nav-item\" b-0y1vl86ti0><a href=\"#help\" class=\"nav-link\" b-0y1vl86ti0><span class=\"icon\" b-0y1vl86ti0>❓</span>\r\n       <span class=\"label\" b-0y1vl86ti0>Help</span></a></div></div>");
        // Ends the sidebar-nav element. The footer that follows is therefore a sibling of the nav
        // inside nav-container, not part of the scrolling area.
        __builder.CloseElement();
        __builder.AddMarkupContent(144, "\r\n\r\n    \r\n    ");
        // Static footer markup. Below 769px wide, the style block hides it with display none.
        __builder.AddMarkupContent(145, "<div class=\"sidebar-footer\" b-0y1vl86ti0><div class=\"footer-info\" b-0y1vl86ti0><small b-0y1vl86ti0>v1.0</small>\r\n        <small b-0y1vl86ti0>© 2024</small></div></div>");
        // Closes nav-container. Every element this method opened is now closed, and only markup
        // frames follow.
        __builder.CloseElement();
        __builder.AddMarkupContent(146, "\r\n\r\n");
        // A style element rendered in the page body applies to the whole document, so these class
        // rules reach any matching element while the menu is shown. .nav-link, .nav-item,
        // .nav-link:hover and .nav-link.active are each declared twice. With equal specificity the
        // later declaration wins, unless the earlier one is marked !important, as with the colours
        // in the first .nav-link rule. At widths up to 768px the sidebar becomes a row, and
        // .sidebar-nav and .nav-section show only when they also carry an active class.
        __builder.AddMarkupContent(147, "<style b-0y1vl86ti0>\r\n    .top-row {\r\n        box-shadow: 0 2px 4px rgba(0, 0, 0, 0.1);\r\n        background: linear-gradient(90deg, #667eea 0%, #764ba2 100%);\r\n    }\r\n\r\n    .navbar-brand {\r\n      font-size: 1.5rem;\r\n   font-weight: bold;\r\n        color: white !important;\r\n    }\r\n\r\n    .nav-link {\r\n      padding: 10px 0;\r\n        border-radius: 4px;\r\n        transition: all 0.3s ease;\r\n        display: flex;\r\n        align-items: center;\r\n     gap: 10px;\r\n        color: #333 !important;\r\n   text-decoration: none;\r\n    }\r\n\r\n  .nav-link:hover {\r\n  background-color: rgba(102, 126, 234, 0.1);\r\n   color: #667eea !important;\r\n        padding-left: 10px;\r\n    }\r\n\r\n    .nav-link.active {\r\n        background-color: #667eea;\r\n        color: white !important;\r\n        font-weight: bold;\r\n    }\r\n\r\n    .nav-item {\r\n        margin-bottom: 5px;\r\n    }\r\n\r\n    .nav-divider {\r\n        margin: 15px 0;\r\n border: none;\r\n        border-top: 1px solid #e0e0e0;\r\n    }\r\n\r\n    .nav-section-title {\r\n     padding: 15px 0 10px 0;\r\n        font-weight: bold;\r\n        color: #667eea;\r\n        font-size: 0.85rem;\r\n     text-transform: uppercase;\r\n    }\r\n\r\n    .oi {\r\n        margin-right: 5px;\r\n    }\r\n\r\n    .nav-container {\r\n        display: flex;\r\n     flex-direction: column;\r\n    height: 100%;\r\n     background: linear-gradient(180deg, #2c3e50 0%, #34495e 100%);\r\n        color: #ecf0f1;\r\n    }\r\n\r\n    /* Sidebar Header */\r\n    .sidebar-header {\r\n    padding: 25px 20px;\r\n        border-bottom: 2px solid rgba(255, 255, 255, 0.1);\r\n        background: rgba(0, 0, 0, 0.2);\r\n    }\r\n\r\n    .logo-section {\r\n display: flex;\r\n     align-items: center;\r\n        gap: 12px;\r\n    }\r\n\r\n    .logo-icon {\r\n        font-size: 2rem;\r\n        display: flex;\r\n        align-items: center;\r\n    justify-content: center;\r\n    }\r\n\r\n    .logo-text h3 {\r\n  font-size: 1.3rem;\r\n    font-weight: 700;\r\n  color: white;\r\n      margin: 0;\r\n line-height: 1;\r\n  }\r\n\r\n    .logo-text p {\r\n font-size: 0.7rem;\r\n  color: #bdc3c7;\r\n    margin: 3px 0 0 0;\r\n   text-transform: uppercase;\r\n      letter-spacing: 0.5px;\r\n  }\r\n\r\n    /* Navigation */\r\n    .sidebar-nav {\r\n        flex: 1;\r\n  overflow-y: auto;\r\n padding: 20px 10px;\r\n        display: flex;\r\n        flex-direction: column;\r\n        gap: 15px;\r\n }\r\n\r\n  .sidebar-nav::-webkit-scrollbar {\r\n        width: 6px;\r\n   }\r\n\r\n    .sidebar-nav::-webkit-scrollbar-track {\r\n        background: transparent;\r\n    }\r\n\r\n    .sidebar-nav::-webkit-scrollbar-thumb {\r\n        background: rgba(255, 255, 255, 0.2);\r\n   border-radius: 3px;\r\n    }\r\n\r\n    .sidebar-nav::-webkit-scrollbar-thumb:hover {\r\n  background: rgba(255, 255, 255, 0.4);\r\n    }\r\n\r\n.nav-section {\r\n        display: flex;\r\n        flex-direction: column;\r\n        gap: 8px;\r\n    }\r\n\r\n    .section-title {\r\n   font-size: 0.75rem;\r\n   text-transform: uppercase;\r\n        letter-spacing: 1px;\r\n        color: #95a5a6;\r\n    padding: 0 15px;\r\n        margin: 0;\r\n        margin-top: 10px;\r\n     font-weight: 600;\r\n    }\r\n\r\n    .nav-item {\r\n      position: relative;\r\n  }\r\n\r\n  .nav-link {\r\n        display: flex;\r\n      align-items: center;\r\n        gap: 12px;\r\n    padding: 12px 15px;\r\n   margin: 0 5px;\r\n   border-radius: 8px;\r\n        color: #ecf0f1;\r\n   text-decoration: none;\r\n        transition: all 0.3s ease;\r\n        cursor: pointer;\r\n      font-weight: 500;\r\n    }\r\n\r\n    .nav-link:hover {\r\n  background-color: rgba(255, 255, 255, 0.1);\r\n        padding-left: 20px;\r\n        color: #3498db;\r\n    }\r\n\r\n    .nav-link.active {\r\n        background-color: #3498db;\r\n   color: white;\r\n  box-shadow: 0 4px 12px rgba(52, 152, 219, 0.3);\r\n        padding-left: 20px;\r\n   border-left: 4px solid #2980b9;\r\n    }\r\n\r\n   .icon {\r\n   font-size: 1.2rem;\r\n        display: flex;\r\n        align-items: center;\r\n      justify-content: center;\r\n   min-width: 24px;\r\n  }\r\n\r\n    .label {\r\n   flex: 1;\r\n        font-size: 0.95rem;\r\n   letter-spacing: 0.3px;\r\n    }\r\n\r\n    /* Sidebar Footer */\r\n    .sidebar-footer {\r\n      padding: 15px 20px;\r\n        border-top: 1px solid rgba(255, 255, 255, 0.1);\r\n   background: rgba(0, 0, 0, 0.2);\r\n     text-align: center;\r\n    }\r\n\r\n    .footer-info {\r\n        display: flex;\r\n  flex-direction: column;\r\n  gap: 3px;\r\n        font-size: 0.75rem;\r\n   color: #7f8c8d;\r\n    }\r\n\r\n    /* Mobile Navigation */\r\n    @media (max-width: 768px) {\r\n        .nav-container {\r\n display: flex;\r\n      flex-direction: row;\r\nheight: auto;\r\n         background: #2c3e50;\r\n    }\r\n\r\n      .sidebar-header {\r\n    padding: 10px 15px;\r\n      border-bottom: none;\r\n     border-right: 1px solid rgba(255, 255, 255, 0.1);\r\n           flex-shrink: 0;\r\n        }\r\n\r\n        .logo-text h3 {\r\n   font-size: 1rem;\r\n        }\r\n\r\n        .logo-text p {\r\n     display: none;\r\n        }\r\n\r\n        .logo-icon {\r\n      font-size: 1.5rem;\r\n        }\r\n\r\n    .sidebar-nav {\r\n    display: none;\r\n        flex-direction: row;\r\n     overflow-x: auto;\r\n    padding: 0;\r\n      gap: 0;\r\n }\r\n\r\n        .sidebar-nav.active {\r\n        display: flex;\r\n        }\r\n\r\n    .nav-section {\r\n display: none;\r\n    }\r\n\r\n   .nav-section.active {\r\n         display: flex;\r\n     flex-direction: row;\r\n        gap: 0;\r\n        }\r\n\r\n        .section-title {\r\n     display: none;\r\n  }\r\n\r\n        .nav-item {\r\n      flex-shrink: 0;\r\n    }\r\n\r\n        .nav-link {\r\n       padding: 8px 15px;\r\n     margin: 0;\r\n     border-radius: 0;\r\n         flex-direction: column;\r\n       gap: 4px;\r\n        }\r\n\r\n    .nav-link:hover {\r\n  padding-left: 15px;\r\n }\r\n\r\n     .icon {\r\n font-size: 1rem;\r\n        }\r\n\r\n  .label {\r\n            font-size: 0.75rem;\r\n      }\r\n\r\n.sidebar-footer {\r\n      display: none;\r\n        }\r\n    }\r\n\r\n    @media (min-width: 769px) and (max-width: 1024px) {\r\n    .logo-text p {\r\n        display: none;\r\n    }\r\n\r\n    .logo-icon {\r\n    font-size: 1.5rem;\r\n    }\r\n\r\n  .section-title {\r\n  font-size: 0.7rem;\r\n    }\r\n\r\n    .nav-link {\r\n        padding: 10px 12px;\r\n  gap: 10px;\r\n    }\r\n\r\n    .label {\r\n      font-size: 0.9rem;\r\n }\r\n    }\r\n</style>");
    }
}
