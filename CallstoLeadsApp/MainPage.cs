using CallstoLeadsApp.Shared;
using Microsoft.AspNetCore.Components.WebView.Maui;

namespace CallstoLeadsApp;

/// <summary>
/// The one page of the app: a web view that shows the shared Blazor routes.
/// </summary>
public class MainPage : ContentPage
{
    public MainPage()
    {
        Content = new BlazorWebView
        {
            HostPage = "wwwroot/index.html",
            RootComponents =
            {
                new RootComponent { Selector = "#app", ComponentType = typeof(Routes) },
                new RootComponent { Selector = "#call-popup-launcher", ComponentType = typeof(CallPopupLauncher) }
            }
        };
    }
}
