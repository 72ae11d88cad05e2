// Stand-in for MAUI's app model on Android and for its BlazorWebView: the builder wraps an
// ASP.NET Core WebApplicationBuilder, and the web view is served as interactive server Blazor.
using System.Runtime.CompilerServices;
using Android.Runtime;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.WebView.Maui;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.FileProviders;
using Microsoft.Extensions.Logging;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Hosting;

[assembly: InternalsVisibleTo("Device")]
[assembly: InternalsVisibleTo("CallstoLeadsApp.Tests")]

namespace Microsoft.Maui.Hosting
{
    public sealed class MauiAppBuilder
    {
        private readonly WebApplicationBuilder _builder =
            WebApplication.CreateBuilder(new WebApplicationOptions { ContentRootPath = AppContext.BaseDirectory });

        internal MauiAppBuilder() => _builder.WebHost.UseStaticWebAssets();

        public IServiceCollection Services => _builder.Services;
        public ConfigurationManager Configuration => _builder.Configuration;
        public ILoggingBuilder Logging => _builder.Logging;

        public MauiAppBuilder UseMauiApp<TApp>() where TApp : Application
        {
            Services.AddSingleton<Application, TApp>();
            return this;
        }

        public MauiApp Build() => new(_builder.Build());
    }

    /// <summary>
    /// One service provider serves the app and the pages of its web view.
    /// </summary>
    public sealed class MauiApp : IAsyncDisposable
    {
        internal MauiApp(WebApplication host) => Host = host;

        internal WebApplication Host { get; }

        public IServiceProvider Services => Host.Services;

        public static MauiAppBuilder CreateBuilder() => new();

        public ValueTask DisposeAsync() => Host.DisposeAsync();
    }
}

namespace Microsoft.Maui
{
    public interface IActivationState { }

    public interface IPlatformApplication
    {
        static IPlatformApplication? Current { get; set; }

        IServiceProvider Services { get; }
    }

    public abstract class MauiApplication : Android.App.Application, IPlatformApplication
    {
        protected MauiApplication(IntPtr handle, JniHandleOwnership ownership) : base(handle, ownership) { }

        internal MauiApp? App { get; private set; }

        public IServiceProvider Services => App!.Services;

        protected abstract MauiApp CreateMauiApp();

        public override void OnCreate()
        {
            App = CreateMauiApp();
            IPlatformApplication.Current = this;
            base.OnCreate();
        }
    }

    /// <summary>
    /// Creating the activity shows the application's window; a BlazorWebView in it starts serving.
    /// </summary>
    public class MauiAppCompatActivity : Android.App.Activity
    {
        internal void PerformCreate() => OnCreate(null);

        protected override void OnCreate(Android.OS.Bundle? savedInstanceState)
        {
            ApplicationModel.Platform.CurrentActivity = this;
            var app = ((MauiApplication)Android.App.Application.Context).App!;
            var window = app.Services.GetRequiredService<Application>().CreateWindow(null);
            // Only a ContentPage whose Content is the BlazorWebView itself starts serving; any
            // other page shows nothing here, unlike MAUI, which renders the whole page.
            if (window.Page is ContentPage { Content: BlazorWebView webView })
                webView.Start(app.Host);
        }
    }
}

namespace Microsoft.Maui.Controls
{
    public abstract class Element { }

    public class View : Element { }

    public class Page : Element { }

    public class ContentPage : Page
    {
        public View? Content { get; set; }
    }

    public class Window
    {
        public Window(Page page) => Page = page;

        public Page Page { get; }
        public string? Title { get; set; }
    }

    public class Application : Element
    {
        protected internal virtual Window CreateWindow(IActivationState? activationState) =>
            throw new NotImplementedException("The application must override CreateWindow.");
    }
}

namespace Microsoft.AspNetCore.Components.WebView.Maui
{
    public class RootComponent
    {
        public string? Selector { get; set; }
        public Type? ComponentType { get; set; }
    }

    /// <summary>
    /// Serves its host page with the Blazor Server script in place of the web view's, and adds
    /// each root component at its selector from JavaScript.
    /// </summary>
    public class BlazorWebView : View
    {
        internal static readonly List<RootComponent> Registered = new();

        public string? HostPage { get; set; }
        public List<RootComponent> RootComponents { get; } = new();

        internal void Start(WebApplication host)
        {
            Registered.AddRange(RootComponents);
            var hostPage = Path.Combine(AppContext.BaseDirectory, HostPage!);
            var wwwroot = Path.GetDirectoryName(hostPage)!;
            var adds = string.Concat(RootComponents.Select((c, i) =>
                $"Blazor.rootComponents.add(document.querySelector('{c.Selector}'), 'root{i}', {{}});"));
            var html = File.ReadAllText(hostPage).Replace(
                "<script src=\"_framework/blazor.webview.js\" autostart=\"false\"></script>",
                "<script src=\"_framework/blazor.server.js\" autostart=\"false\"></script>\n" +
                $"    <script>Blazor.start().then(() => {{ {adds} }});</script>");

            if (File.Exists(Path.Combine(AppContext.BaseDirectory, host.Environment.ApplicationName + ".staticwebassets.endpoints.json")))
                host.MapStaticAssets();
            host.UseStaticFiles(new StaticFileOptions { FileProvider = new PhysicalFileProvider(wwwroot) });
            host.MapBlazorHub();
            host.MapFallback(() => Results.Content(html, "text/html"));
            host.StartAsync().GetAwaiter().GetResult();
        }
    }
}

namespace Microsoft.Extensions.DependencyInjection
{
    public static class BlazorWebViewServiceCollectionExtensions
    {
        public static IServiceCollection AddMauiBlazorWebView(this IServiceCollection services)
        {
            services.AddServerSideBlazor().AddCircuitOptions(o =>
            {
                foreach (var (component, i) in BlazorWebView.Registered.Select((c, i) => (c, i)))
                    o.RootComponents.RegisterForJavaScript(component.ComponentType!, "root" + i);
            });
            return services;
        }
    }
}
