using CallstoLeadsApp.Services;
using CallstoLeadsApp.Services.VoiceToText;
using CallstoLeadsApp.Shared.Configuration;
using CallstoLeadsApp.Shared.Services;
using CallstoLeadsApp.Shared.ViewModels;
using CallstoLeadsApp.Shared.VoiceToText;
using CallstoLeadsApp.ViewModels;

namespace CallstoLeadsApp;

public static class MauiProgram
{
    public static MauiApp CreateMauiApp()
    {
        var builder = MauiApp.CreateBuilder();
        builder.UseMauiApp<App>();

        var apiBaseUrl = builder.Configuration["ApiBaseUrl"];
        if (!string.IsNullOrEmpty(apiBaseUrl))
            ApiConfiguration.SetBaseUrl(apiBaseUrl);

        builder.Services.AddMauiBlazorWebView();

        // Each service gets its own client, since LeadApiService sets the timeout, which a
        // client only takes before its first request.
        builder.Services.AddTransient(_ =>
        {
            var client = new HttpClient();
            var authorization = ApiConfiguration.Credentials.GetAuthorizationHeader();
            if (!string.IsNullOrEmpty(authorization))
                client.DefaultRequestHeaders.TryAddWithoutValidation("Authorization", authorization);
            return client;
        });

        builder.Services.AddSingleton<ILocalStorageService, LocalStorageService>();
        builder.Services.AddSingleton<ILeadApiService, LeadApiService>();
        builder.Services.AddSingleton<IAuthService, AuthService>();
        builder.Services.AddSingleton<CallListenerService>();
        builder.Services.AddSingleton<ICallListenerService>(sp => sp.GetRequiredService<CallListenerService>());
        builder.Services.AddSingleton<IFormFactor, FormFactor>();
        builder.Services.AddSingleton<IConnectivityProvider, MauiConnectivityProvider>();
        builder.Services.AddSingleton<ICallRecordingUploadService, CallRecordingUploadService>();
        builder.Services.AddSingleton<ICallLogSyncService, CallLogSyncService>();
        builder.Services.AddSingleton<IBackgroundSyncController, BackgroundSyncController>();

        builder.Services.AddSingleton<ITranscriptionStore, TranscriptionStore>();
        builder.Services.AddSingleton<ITranscriptionSummarizer, TranscriptionSummarizer>();
        builder.Services.AddSingleton<ITranscriptionSyncService, TranscriptionSyncService>();
        builder.Services.AddSingleton<ISpeechToTextEngine>(sp => new SpeechToTextEngine(
            sp.GetRequiredService<HttpClient>(), sp.GetRequiredService<IConnectivityProvider>(), builder.Configuration["SpeechToTextUrl"]));
        builder.Services.AddSingleton<ICallRecordingLocator, CallRecordingLocator>();
        builder.Services.AddSingleton<IDeviceLocationProvider, DeviceLocationProvider>();
        builder.Services.AddSingleton<IVoiceToTextService, VoiceToTextService>();

        builder.Services.AddTransient<CallHistoryViewModel>();
        builder.Services.AddTransient<LeadsListViewModel>();
        builder.Services.AddTransient<LeadDetailViewModel>();
        builder.Services.AddTransient<LeadFormViewModel>();
        builder.Services.AddSingleton<CallPopupViewModel>();

        return builder.Build();
    }
}
