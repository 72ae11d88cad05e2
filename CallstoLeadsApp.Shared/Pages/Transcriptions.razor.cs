using CallstoLeadsApp.Shared.Services;
using CallstoLeadsApp.Shared.VoiceToText;
using CallstoLeadsApp.Shared.VoiceToText.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace CallstoLeadsApp.Shared.Pages
{
    /// <summary>
    /// Routable page that lists stored call transcriptions, newest first; rendering is built by
    /// hand with a RenderTreeBuilder instead of Razor markup.
    /// </summary>
    [Route("/transcriptions")]
    public class Transcriptions : ComponentBase
    {
        [Inject] private ICallListenerService CallListenerService { get; set; } = null!;

        /// <summary>
        /// The store is resolved optionally through the provider rather than injected, so the page
        /// still renders when no ITranscriptionStore is registered.
        /// </summary>
        [Inject] private IServiceProvider ServiceProvider { get; set; } = null!;

        /// <summary>
        /// Stays null when the platform registers no store; rendering then shows the "Not
        /// available" panel and loading never queries anything.
        /// </summary>
        private ITranscriptionStore? _store;
        private List<CallTranscriptionRecord> _records = new();
        /// <summary>
        /// Starts true so the first render, before OnInitializedAsync finishes, shows the spinner
        /// rather than the empty-list message.
        /// </summary>
        private bool _isLoading = true;
        /// <summary>
        /// Only one transcript can be expanded at a time; holds the record Id, or null when all are
        /// clamped.
        /// </summary>
        private string? _expandedId;

        /// <summary>
        /// Only one record plays inline at a time; the data URL and error below belong to this Id
        /// and are cleared together with it.
        /// </summary>
        private string? _playingId;
        private string? _audioDataUrl;
        private string? _audioError;

        private const string MicIcon = "🎙\uFE0F";

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<PageTitle>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(title => title.AddContent(2, "Call Transcripts - Calls to Leads")));
            builder.CloseComponent();
            builder.AddMarkupContent(3, "\n\n");

            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "tr-container");

            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "tr-header");
            builder.AddMarkupContent(8, "<h5 class=\"tr-title\">" + MicIcon + " Call Transcripts</h5>\n        ");
            builder.OpenElement(9, "button");
            builder.AddAttribute(10, "class", "tr-refresh");
            builder.AddAttribute(11, "title", "Refresh");
            builder.AddAttribute(12, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, LoadAsync));
            builder.AddMarkupContent(13, "⟳");
            builder.CloseElement();
            builder.CloseElement();

            // Order matters: a missing store wins over loading, and loading wins over an empty
            // list, so each state shows exactly one panel.
            if (_store == null)
            {
                builder.AddMarkupContent(14,
                    "<div class=\"tr-empty\"><div class=\"tr-empty-icon\">" + MicIcon + "</div>\n            <h5>Not available</h5>\n            <p>Voice-to-Text is only available in the Android app.</p></div>");
            }
            else if (_isLoading)
            {
                builder.AddMarkupContent(15,
                    "<div class=\"tr-empty\"><div class=\"spinner-border text-primary\" role=\"status\"></div>\n            <p class=\"mt-2\">Loading transcripts…</p></div>");
            }
            else if (_records.Count == 0)
            {
                builder.AddMarkupContent(16,
                    "<div class=\"tr-empty\"><div class=\"tr-empty-icon\">" + MicIcon + "</div>\n            <h5>No transcripts yet</h5>\n            <p>After a recorded call ends, its transcript will appear here automatically.</p></div>");
            }
            else
            {
                builder.OpenElement(17, "div");
                builder.AddAttribute(18, "class", "tr-list");
                foreach (var rec in _records)
                {
                    RenderRecord(builder, rec);
                }
                builder.CloseElement();
            }

            builder.CloseElement();
            // Sequence numbers 85 and 86 sit above every number used in RenderRecord (19 to 84),
            // so they never clash with the per-record ones.
            builder.AddMarkupContent(85, "\n\n\n");
            builder.AddMarkupContent(86, PageStyles);
        }

        /// <summary>
        /// Renders one card; it reuses the same sequence numbers for every record, since each
        /// record's output is emitted in the same order.
        /// </summary>
        private void RenderRecord(RenderTreeBuilder builder, CallTranscriptionRecord rec)
        {
            bool isExpanded = _expandedId == rec.Id;
            bool isPlaying = _playingId == rec.Id;

            builder.OpenElement(19, "div");
            builder.AddAttribute(20, "class", "tr-card");

            // Header row: number, time, category and status badge
            builder.OpenElement(21, "div");
            builder.AddAttribute(22, "class", "tr-row1");
            builder.AddMarkupContent(23, "<span class=\"tr-phone-icon\">📞</span>\n                        ");
            builder.OpenElement(24, "div");
            builder.AddAttribute(25, "class", "tr-contact");
            builder.OpenElement(26, "span");
            builder.AddAttribute(27, "class", "tr-number");
            builder.AddContent(28, rec.PhoneNumber);
            builder.CloseElement();
            builder.AddMarkupContent(29, "\n                            ");
            builder.OpenElement(30, "span");
            builder.AddAttribute(31, "class", "tr-meta");
            // CallTime is shown in device local time, for example "07 Mar 2025 14:05" with a
            // 24-hour clock.
            builder.AddContent(32, rec.CallTime.ToLocalTime().ToString("dd MMM yyyy HH:mm"));
            if (!string.IsNullOrEmpty(rec.Category))
            {
                builder.AddMarkupContent(33, "&nbsp;·&nbsp;");
                builder.AddContent(34, rec.Category);
            }
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(35, "\n                        ");
            builder.OpenElement(36, "span");
            builder.AddAttribute(37, "class", "tr-badge " + GetStatusClass(rec.Status));
            builder.AddContent(38, GetStatusText(rec.Status));
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(39, "\n\n                    \n                    ");

            // Audio section
            builder.OpenElement(40, "div");
            builder.AddAttribute(41, "class", "tr-audio");
            // The player appears only for the record that was toggled and only after its file
            // loaded; a failed load leaves the data URL null, so no player shows.
            if (isPlaying && !string.IsNullOrEmpty(_audioDataUrl))
            {
                builder.OpenElement(42, "audio");
                builder.AddAttribute(43, "controls");
                builder.AddAttribute(44, "autoplay");
                // The whole file is inlined as base64, so the src grows by about a third over the
                // file size; a 3 MB recording gives a roughly 4 MB string.
                builder.AddAttribute(45, "src", _audioDataUrl);
                builder.AddAttribute(46, "style", "width:100%; height:36px;");
                builder.CloseElement();
            }
            builder.OpenElement(47, "div");
            builder.AddAttribute(48, "class", "tr-actions");
            // This checks the disk on every render, so a recording deleted after the list loaded
            // hides the buttons at the next render.
            if (File.Exists(rec.RecordingPath))
            {
                builder.OpenElement(49, "button");
                builder.AddAttribute(50, "class", "tr-btn tr-btn--play");
                // The lambda captures this card's rec, so each button toggles its own record.
                builder.AddAttribute(51, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => TogglePlayAsync(rec)));
                if (isPlaying)
                    builder.AddMarkupContent(52, "<span>◼ Stop</span>");
                else
                    builder.AddMarkupContent(53, "<span>▶ Play</span>");
                builder.CloseElement();
                builder.AddMarkupContent(54, "\n                                ");
                builder.OpenElement(55, "button");
                builder.AddAttribute(56, "class", "tr-btn tr-btn--open");
                builder.AddAttribute(57, "title", "Open in music player");
                builder.AddAttribute(58, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OpenExternalAsync(rec)));
                builder.AddMarkupContent(59, "\n                                    🔊 Open in player\n                                ");
                builder.CloseElement();
            }
            else
            {
                builder.AddMarkupContent(60, "<span class=\"tr-no-audio\">Recording file not available</span>");
            }
            builder.CloseElement();
            if (isPlaying && !string.IsNullOrEmpty(_audioError))
            {
                builder.OpenElement(61, "div");
                builder.AddAttribute(62, "class", "tr-audio-error");
                builder.AddContent(63, _audioError);
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.AddMarkupContent(64, "\n\n                    \n                    ");

            // Text section: summary and transcript
            builder.OpenElement(65, "div");
            builder.AddAttribute(66, "class", "tr-text");
            if (!string.IsNullOrEmpty(rec.Summary))
            {
                builder.OpenElement(67, "div");
                builder.AddAttribute(68, "class", "tr-summary");
                builder.AddMarkupContent(69, "<span class=\"tr-label\">Summary</span>\n                                ");
                builder.OpenElement(70, "p");
                builder.AddContent(71, rec.Summary);
                builder.CloseElement();
                builder.CloseElement();
            }
            if (!string.IsNullOrEmpty(rec.Transcription))
            {
                builder.OpenElement(72, "div");
                builder.AddAttribute(73, "class", "tr-transcript");
                builder.AddMarkupContent(74, "<span class=\"tr-label\">Full text</span>\n                                ");
                builder.OpenElement(75, "p");
                // Collapsed text is cut to three lines by the tr-clamp style; an empty class
                // removes the clamp.
                builder.AddAttribute(76, "class", isExpanded ? "" : "tr-clamp");
                builder.AddContent(77, rec.Transcription);
                builder.CloseElement();
                // The toggle is offered only past 160 characters; shorter text is assumed to fit
                // the three clamped lines, so it gets no button.
                if (rec.Transcription.Length > 160)
                {
                    builder.OpenElement(78, "button");
                    builder.AddAttribute(79, "class", "tr-toggle");
                    builder.AddAttribute(80, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ToggleExpand(rec.Id)));
                    builder.AddContent(81, isExpanded ? "Show less ▲" : "Show more ▼");
                    builder.CloseElement();
                }
                builder.CloseElement();
            }
            else
            {
                // With no transcript text, any status other than Failed, Synced and Transcribed
                // included, is reported as still in progress.
                string waitingText = rec.Status == TranscriptionStatus.Failed
                    ? "Transcription failed" + (string.IsNullOrEmpty(rec.LastError) ? "" : ": " + rec.LastError)
                    : "Transcription in progress…";
                builder.OpenElement(82, "p");
                builder.AddAttribute(83, "class", "tr-waiting");
                builder.AddContent(84, waitingText);
                builder.CloseElement();
            }
            builder.CloseElement();

            builder.CloseElement();
        }

        protected override async Task OnInitializedAsync()
        {
            // GetService returns null when no store is registered, which leaves the page in its
            // "Not available" state.
            _store = ServiceProvider.GetService(typeof(ITranscriptionStore)) as ITranscriptionStore;
            await LoadAsync();
        }

        /// <summary>
        /// Also the Refresh handler. A null store, or an exception from the store, leaves the
        /// previous records in place; the finally block always clears the spinner.
        /// </summary>
        private async Task LoadAsync()
        {
            _isLoading = true;

            try
            {
                if (_store != null)
                {
                    var all = await _store.GetAllAsync();
                    // Newest call first; records with equal CallTime keep the store's order
                    // because OrderByDescending is stable.
                    _records = all.OrderByDescending(r => r.CallTime).ToList();
                }
            }
            catch (Exception)
            {
                // suppress
            }
            finally
            {
                _isLoading = false;
            }
        }

        /// <summary>
        /// Clicking the record that is playing stops it. Clicking another record moves playback
        /// there and drops the previous data URL first, so that player is removed.
        /// </summary>
        private async Task TogglePlayAsync(CallTranscriptionRecord rec)
        {
            if (_playingId == rec.Id)
            {
                _playingId = null;
                _audioDataUrl = null;
                _audioError = null;
                return;
            }

            _playingId = rec.Id;
            // Cleared before reading, so a stale URL or error from an earlier attempt never shows
            // while this file loads.
            _audioDataUrl = null;
            _audioError = null;

            // Read the audio file and embed it as a base64 data URL.
            try
            {
                byte[] bytes = await File.ReadAllBytesAsync(rec.RecordingPath);
                string mime = GetMimeType(rec.RecordingPath);
                // A click on another record while this file loaded moved playback there.
                if (_playingId == rec.Id) _audioDataUrl = $"data:{mime};base64,{Convert.ToBase64String(bytes)}";
            }
            catch (Exception ex)
            {
                // The message is shown only while this record stays the playing one; stopping it
                // clears the message.
                if (_playingId == rec.Id) _audioError = "Could not load audio: " + ex.Message;
            }
        }

        /// <summary>
        /// Hands the file to the platform's external player. Failures are swallowed, so the button
        /// gives no feedback when it does not work.
        /// </summary>
        private async Task OpenExternalAsync(CallTranscriptionRecord rec)
        {
            try { await CallListenerService.PlayRecordingAsync(rec.RecordingPath); }
            catch (Exception) { }
        }

        /// <summary>
        /// Maps the extension case-insensitively, so ".MP3" also gives audio/mpeg. Unknown or
        /// missing extensions fall back to audio/mp4.
        /// </summary>
        private static string GetMimeType(string path) =>
            Path.GetExtension(path).ToLowerInvariant() switch
            {
                ".mp3"  => "audio/mpeg",
                ".m4a"  => "audio/mp4",
                ".aac"  => "audio/aac",
                ".wav"  => "audio/wav",
                ".ogg"  => "audio/ogg",
                ".opus" => "audio/ogg",
                ".amr"  => "audio/amr",
                ".3gp"  => "audio/3gpp",
                _       => "audio/mp4"
            };

        /// <summary>
        /// Clicking the card that is open collapses it; clicking another card opens that one and
        /// collapses the first.
        /// </summary>
        private void ToggleExpand(string id)
        {
            _expandedId = _expandedId == id ? null : id;
        }

        /// <summary>
        /// Values outside the four known statuses show their enum name, so a new status still gets
        /// a label.
        /// </summary>
        private static string GetStatusText(TranscriptionStatus status) => status switch
        {
            TranscriptionStatus.Pending     => "Processing",
            TranscriptionStatus.Transcribed => "Ready",
            TranscriptionStatus.Synced      => "Synced",
            TranscriptionStatus.Failed      => "Failed",
            _                               => status.ToString()
        };

        /// <summary>
        /// Unknown statuses get no modifier class, so the badge shows only the base tr-badge style.
        /// </summary>
        private static string GetStatusClass(TranscriptionStatus status) => status switch
        {
            TranscriptionStatus.Pending     => "tr-badge--pending",
            TranscriptionStatus.Transcribed => "tr-badge--ready",
            TranscriptionStatus.Synced      => "tr-badge--synced",
            TranscriptionStatus.Failed      => "tr-badge--failed",
            _                               => ""
        };

        /// <summary>
        /// Emitted as raw markup after the container on every render; the tr- prefix keeps these
        /// rules from colliding with other pages' classes.
        /// </summary>
        private const string PageStyles =
            "<style>\n" +
            "    .tr-container {\n        padding: 8px 0 80px;\n        background: #f4f6fa;\n        min-height: 100vh;\n    }\n\n" +
            "    .tr-header {\n        display: flex;\n        align-items: center;\n        justify-content: space-between;\n        padding: 12px 16px 4px;\n    }\n\n" +
            "    .tr-title { margin: 0; font-weight: 700; color: #333; }\n\n" +
            "    .tr-refresh {\n        border: none;\n        background: #667eea;\n        color: white;\n        border-radius: 8px;\n        width: 34px;\n        height: 34px;\n        font-size: 1.1rem;\n        cursor: pointer;\n    }\n\n" +
            "    /* Empty state */\n" +
            "    .tr-empty {\n        text-align: center;\n        padding: 60px 24px 40px;\n        color: #666;\n    }\n" +
            "    .tr-empty-icon { font-size: 3rem; margin-bottom: 12px; }\n" +
            "    .tr-empty h5   { color: #333; }\n\n" +
            "    /* List + card */\n" +
            "    .tr-list {\n        padding: 12px 12px 0;\n        display: flex;\n        flex-direction: column;\n        gap: 10px;\n    }\n\n" +
            "    .tr-card {\n        background: white;\n        border-radius: 12px;\n        padding: 12px 14px;\n        box-shadow: 0 2px 8px rgba(0,0,0,.07);\n        border-left: 4px solid #6f42c1;\n    }\n\n" +
            "    .tr-row1 {\n        display: flex;\n        align-items: flex-start;\n        gap: 10px;\n    }\n\n" +
            "    .tr-phone-icon { font-size: 1.3rem; min-width: 30px; text-align: center; }\n\n" +
            "    .tr-contact {\n        flex: 1;\n        display: flex;\n        flex-direction: column;\n        gap: 1px;\n    }\n\n" +
            "    .tr-number { font-weight: 700; font-size: 0.95rem; color: #222; }\n" +
            "    .tr-meta   { font-size: 0.73rem; color: #999; margin-top: 2px; }\n\n" +
            "    .tr-badge {\n        font-size: 0.68rem;\n        font-weight: 700;\n        padding: 3px 8px;\n        border-radius: 20px;\n        white-space: nowrap;\n        align-self: flex-start;\n    }\n" +
            "    .tr-badge--pending { background: #fff3cd; color: #856404; }\n" +
            "    .tr-badge--ready   { background: #cce5ff; color: #004085; }\n" +
            "    .tr-badge--synced  { background: #d4edda; color: #155724; }\n" +
            "    .tr-badge--failed  { background: #f8d7da; color: #721c24; }\n\n" +
            "    /* Audio */\n" +
            "    .tr-audio { margin-top: 10px; }\n\n" +
            "    .tr-actions {\n        display: flex;\n        gap: 7px;\n        margin-top: 6px;\n        flex-wrap: wrap;\n        align-items: center;\n    }\n\n" +
            "    .tr-btn {\n        display: inline-flex;\n        align-items: center;\n        justify-content: center;\n        border: none;\n        border-radius: 8px;\n        cursor: pointer;\n        font-size: 0.8rem;\n        font-weight: 600;\n        padding: 6px 12px;\n        gap: 4px;\n        color: white;\n    }\n" +
            "    .tr-btn:active { transform: scale(.95); }\n" +
            "    .tr-btn--play  { background: #6f42c1; }\n" +
            "    .tr-btn--open  { background: #17a2b8; }\n\n" +
            "    .tr-no-audio {\n        font-size: 0.78rem;\n        color: #999;\n        font-style: italic;\n    }\n\n" +
            "    .tr-audio-error {\n        margin-top: 6px;\n        font-size: 0.78rem;\n        color: #dc3545;\n    }\n\n" +
            "    /* Text */\n" +
            "    .tr-text { margin-top: 10px; }\n\n" +
            "    .tr-label {\n        display: block;\n        font-size: 0.68rem;\n        font-weight: 700;\n        text-transform: uppercase;\n        letter-spacing: 0.5px;\n        color: #6f42c1;\n        margin-bottom: 2px;\n    }\n\n" +
            "    .tr-summary {\n        background: #f6f3ff;\n        border-radius: 8px;\n        padding: 8px 10px;\n        margin-bottom: 8px;\n    }\n" +
            "    .tr-summary p { margin: 0; font-size: 0.85rem; color: #333; font-weight: 500; }\n\n" +
            "    .tr-transcript p {\n        margin: 0;\n        font-size: 0.82rem;\n        color: #555;\n        white-space: pre-wrap;\n    }\n\n" +
            "    .tr-clamp {\n        display: -webkit-box;\n        -webkit-line-clamp: 3;\n        -webkit-box-orient: vertical;\n        overflow: hidden;\n    }\n\n" +
            "    .tr-toggle {\n        border: none;\n        background: transparent;\n        color: #667eea;\n        font-size: 0.78rem;\n        font-weight: 600;\n        cursor: pointer;\n        padding: 4px 0 0;\n    }\n\n" +
            "    .tr-waiting {\n        margin: 0;\n        font-size: 0.8rem;\n        color: #999;\n        font-style: italic;\n    }\n" +
            "</style>";
    }
}
