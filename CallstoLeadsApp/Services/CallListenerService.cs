using Android.Content;
using CallstoLeadsApp.Shared.Models;
using CallstoLeadsApp.Shared.Services;

namespace CallstoLeadsApp.Services
{
    public class CallListenerService : ICallListenerService
    {
        public event EventHandler<(string PhoneNumber, DateTime CallTime, string CallType)>? CallEnded;

        /// <summary>
        /// Public accessor for Android permission request used by the UI layer.
        /// </summary>
        public Task<bool> RequestPermissionsAsync() => RequestAndroidPermissionsAsync();

        /// <summary>
        /// Starting does nothing here. CallEnded is raised only through OnCallEnded.
        /// </summary>
        public async Task StartListeningAsync()
        {
            await Task.CompletedTask;
        }

        public async Task StopListeningAsync()
        {
            await Task.CompletedTask;
        }

        public async Task<List<CallHistoryModel>> GetCallHistoryAsync()
        {
            return await GetAndroidCallHistoryAsync();
        }

        public async Task<string?> GetContactNameAsync(string phoneNumber)
        {
            return await GetAndroidContactNameAsync(phoneNumber);
        }

        public async Task<string?> PlayRecordingAsync(string recordingPath)
        {
            if (string.IsNullOrEmpty(recordingPath))
                return null;

            try
            {
                return await PlayAndroidRecordingAsync(recordingPath);
            }
            catch (Exception)
            {
                return null;
            }
        }

        public async Task ShareToWhatsAppAsync(string phoneNumber, string message)
        {
            await ShareToWhatsAppAndroidAsync(phoneNumber, message);
        }

        internal void OnCallEnded(string phoneNumber, DateTime callTime, string callType)
        {
            CallEnded?.Invoke(this, (phoneNumber, callTime, callType));
        }

        private async Task<bool> RequestAndroidPermissionsAsync()
        {
            try
            {
                var phoneStatus = await Microsoft.Maui.ApplicationModel.Permissions.CheckStatusAsync<Microsoft.Maui.ApplicationModel.Permissions.Phone>();
                if (phoneStatus != Microsoft.Maui.ApplicationModel.PermissionStatus.Granted)
                {
                    phoneStatus = await Microsoft.Maui.ApplicationModel.Permissions.RequestAsync<Microsoft.Maui.ApplicationModel.Permissions.Phone>();
                }

                return phoneStatus == Microsoft.Maui.ApplicationModel.PermissionStatus.Granted;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private async Task<List<CallHistoryModel>> GetAndroidCallHistoryAsync()
        {
            var calls = new List<CallHistoryModel>();
            
            try
            {
                var phoneStatus = await Microsoft.Maui.ApplicationModel.Permissions.CheckStatusAsync<Microsoft.Maui.ApplicationModel.Permissions.Phone>();
                if (phoneStatus != Microsoft.Maui.ApplicationModel.PermissionStatus.Granted)
                {
                    var requestResult = await Microsoft.Maui.ApplicationModel.Permissions.RequestAsync<Microsoft.Maui.ApplicationModel.Permissions.Phone>();
                    if (requestResult != Microsoft.Maui.ApplicationModel.PermissionStatus.Granted)
                    {
                        return calls;
                    }
                }

                // The cursor reads run on a worker thread. The permission check before them runs
                // on the caller's context.
                calls = await Task.Run(() => QueryCallLogs());
            }
            catch (Exception)
            {
            }

            return calls;
        }

        private List<CallHistoryModel> QueryCallLogs()
        {
            var calls = new List<CallHistoryModel>();
            
            try
            {
                var context = Android.App.Application.Context;
                if (context?.ContentResolver == null)
                {
                    return calls;
                }

                var callLogUri = Android.Provider.CallLog.Calls.ContentUri;

                var projection = new[]
                {
                    "number",      // PHONE_NUMBER
                    "date",        // DATE
                    "duration",    // CALL_DURATION
                    "type",        // CallLog.Calls.TYPE (INCOMING/OUTGOING/MISSED)
                    "name",        // CACHED_NAME (saved contact name)
                    "subscription_id"  // SIM slot / phone account (maps to 1 or 2)
                };

                var cursor = context.ContentResolver.Query(callLogUri, projection, null, null, "date DESC");
                if (cursor != null)
                {
                    // Memoise contact names: many call-log rows repeat the same few
                    // numbers, so cache the (saved/unsaved) lookup per number.
                    var nameCache = new Dictionary<string, string?>(StringComparer.OrdinalIgnoreCase);

                    // Map each active subscription to its SIM number (1 or 2).
                    var simMap = BuildSimSlotMap(context);

                    try
                    {
                        int numberIndex = cursor.GetColumnIndex("number");
                        int dateIndex = cursor.GetColumnIndex("date");
                        int durationIndex = cursor.GetColumnIndex("duration");
                        int typeIndex = cursor.GetColumnIndex("type");
                        int nameIndex = cursor.GetColumnIndex("name");
                        int subIdIndex = cursor.GetColumnIndex("subscription_id");
                        
                        // The scan stops after 100 rows are added. The cursor is sorted by "date
                        // DESC", so these are the 100 most recent calls. Rows that throw are
                        // skipped and do not count.
                        while (cursor.MoveToNext() && calls.Count < 100) // Limit to 100 calls
                        {
                            try
                            {
                                var phoneNumber = cursor.GetString(numberIndex);
                                var dateMs = cursor.GetLong(dateIndex);
                                var durationSec = cursor.GetInt(durationIndex);
                                var type = cursor.GetInt(typeIndex);
                                var cachedName = nameIndex >= 0 ? cursor.GetString(nameIndex) : null;
                                var simSlotRaw = subIdIndex >= 0 ? cursor.GetString(subIdIndex) : null;
                                
                                // Name priority: 1) the call log's own cached name,
                                // 2) the Contacts provider as fallback.
                                string? contactName = !string.IsNullOrWhiteSpace(cachedName) ? cachedName : null;
                                // A contact lookup runs only when the call log has no cached name.
                                // The cache also stores null results, so an unsaved number is
                                // queried once per scan, not once per row.
                                if (string.IsNullOrWhiteSpace(contactName) && !string.IsNullOrEmpty(phoneNumber)
                                    && !nameCache.TryGetValue(phoneNumber, out contactName))
                                {
                                    contactName = LookupContactName(context, phoneNumber);
                                    nameCache[phoneNumber] = contactName;
                                }
                                
                                // Call type mapping
                                var callTypeString = type switch
                                {
                                    1 => "Incoming",  // INCOMING_TYPE
                                    2 => "Outgoing",  // OUTGOING_TYPE  
                                    3 => "Missed",    // MISSED_TYPE
                                    _ => "Unknown"
                                };
                                
                                // Convert timestamp to DateTime
                                var callTime = DateTimeOffset.FromUnixTimeMilliseconds(dateMs).UtcDateTime;
                                
// With no subscription_id column, the call is put on SIM 1.
var simSlot = simSlotRaw != null ? ResolveSimSlot(simSlotRaw, simMap) : 1;

                                var call = new CallHistoryModel
                                {
                                    Id = Guid.NewGuid().ToString(),
                                    PhoneNumber = phoneNumber,
                                    ContactName = string.IsNullOrWhiteSpace(contactName)? null : contactName,
                                    CallTime = callTime,
                                    CallDuration = durationSec,
                                    CallType = callTypeString,
                                    SimSlot = simSlot,
                                    AudioFilePath = null, // Android call log doesn't provide audio path
                                    CallTypeIcon = GetCallTypeIcon(callTypeString)
                                };
                                
                                calls.Add(call);
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                    finally
                    {
                        cursor.Close();
                        cursor.Dispose();
                    }

                    // Link call-recording audio files: one MediaStore query finds
                    // recording-named audio, then each call is matched by phone
                    // number + time.
                    AttachRecordingPaths(calls);
                }
            }
            catch (Exception)
            {
            }

            return calls;
        }

        /// <summary>
        /// One MediaStore pass for recording-named audio, then per-call matching.
        /// </summary>
        private static void AttachRecordingPaths(List<CallHistoryModel> calls)
        {
            try
            {
                if (calls.Count == 0) return;

                // Query recordings saved since shortly before the oldest call;
                // matching does the fine filtering by time distance.
                var candidates = QueryRecordingCandidates(calls.Min(c => c.CallTime));
                if (candidates.Count == 0) return;

                var used = new HashSet<string>();
                // Most recent calls get the first pick of an ambiguous candidate.
                foreach (var call in calls.OrderByDescending(c => c.CallTime))
                {
                    if (call.CallDuration <= 0) continue; // no audio for unanswered calls
                    // Calls with zero duration are skipped, so missed and unanswered calls never
                    // get a recording. Calls are visited newest first, so when two calls could
                    // claim the same file, the later call wins.
                    var path = MatchRecording(call, candidates, used);
                    if (path != null)
                    {
                        call.AudioFilePath = path;
                        try { call.AudioFileSize = new System.IO.FileInfo(path).Length; } catch { }
                        // The path is marked as used whether or not the file size could be read.
                        used.Add(path); // one recording → one call
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        private static readonly string[] RecordingHints =
        {
            "call", "record", "phonerecord", "call_rec", "callrec",
            "miui/sound_recorder", "sound_recorder", "recordings"
        };

        internal sealed record RecordingCandidate(string Path, string Haystack, long DateAddedSec, long DurationSec);

        internal static List<RecordingCandidate> QueryRecordingCandidates(DateTime oldestCallUtc)
        {
            var list = new List<RecordingCandidate>();
            var context = Android.App.Application.Context;
            if (context?.ContentResolver == null) return list;

            // The window opens 5 minutes before the oldest call, so a recording stamped slightly
            // before its call's log time is still fetched.
            var sinceSec = new DateTimeOffset(oldestCallUtc.ToUniversalTime())
                .AddMinutes(-5).ToUnixTimeSeconds();
            var uri = Android.Provider.MediaStore.Audio.Media.ExternalContentUri;
            if (uri == null) return list;

            var projection = new[] { "_data", "_display_name", "date_added", "duration", "_size" };
            using var cursor = context.ContentResolver.Query(
                uri, projection, "date_added >= ?", new[] { sinceSec.ToString() }, "date_added DESC");
            if (cursor == null) return list;

            int iData = cursor.GetColumnIndex("_data");
            int iName = cursor.GetColumnIndex("_display_name");
            int iAdded = cursor.GetColumnIndex("date_added");
            int iDur = cursor.GetColumnIndex("duration");
            int iSize = cursor.GetColumnIndex("_size");

            // The scan stops after 500 accepted candidates. Rows are newest first, so recordings
            // from the oldest calls are the ones that can be left out.
            while (cursor.MoveToNext() && list.Count < 500)
            {
                var path = iData >= 0 ? cursor.GetString(iData) : null;
                var name = iName >= 0 ? cursor.GetString(iName) : null;
                var size = iSize >= 0 ? cursor.GetLong(iSize) : 0;
                // Files under 1 KB are treated as empty, and so are rows with no path.
                if (string.IsNullOrEmpty(path) || size < 1024) continue; // skip empty clips

                var haystack = (path + " " + name).ToLowerInvariant();
                // A file is only kept when its lowercased path plus name contains one of the
                // RecordingHints substrings.
                if (!RecordingHints.Any(haystack.Contains)) continue; // not a call recording

                list.Add(new RecordingCandidate(
                    path,
                    haystack,
                    iAdded >= 0 ? cursor.GetLong(iAdded) : 0,
                    iDur >= 0 ? cursor.GetLong(iDur) / 1000 : 0)); // MediaStore duration is ms
            }
            return list;
        }

        /// <summary>
        /// Best recording for a call: phone number in the filename + time proximity.
        /// </summary>
        internal static string? MatchRecording(CallHistoryModel call, List<RecordingCandidate> candidates, HashSet<string> used)
        {
            var digits = new string((call.PhoneNumber ?? "").Where(char.IsDigit).ToArray());
            // Only the last 10 digits are kept, so a country prefix does not block a filename
            // match. For example, "+44 7700 900123" gives digits 447700900123 and last10
            // 7700900123. Below 7 digits, no number match is tried at all.
            var last10 = digits.Length > 10 ? digits.Substring(digits.Length - 10) : digits;

            var callStart = new DateTimeOffset(call.CallTime.ToUniversalTime()).ToUnixTimeSeconds();
            var callEnd = callStart + call.CallDuration;

            RecordingCandidate? best = null;
            int bestScore = 0;
            long bestDelta = long.MaxValue;

            foreach (var rec in candidates)
            {
                if (used.Contains(rec.Path)) continue;

                // Distance from the recording's save time to the call, measured
                // both ways (recorders stamp the time the file was SAVED, which
                // can be slightly before OR after the call log's end/start).
                var delta = Math.Min(Math.Abs(rec.DateAddedSec - callEnd), Math.Abs(rec.DateAddedSec - callStart));

                int score = 0;
                // Phone number ANYWHERE in the filename is the strongest signal.
                if (last10.Length >= 7 && rec.Haystack.Contains(last10)) score += 5;
                // Saved within a few minutes of the call.
                if (delta <= 180) score += 3;
                else if (delta <= 600) score += 1;
                // Duration agreement when the recorder stored a duration.
                if (call.CallDuration > 0 && rec.DurationSec > 0)
                {
                    // The duration tolerance is a quarter of the call, but never less than 5
                    // seconds. For example, a 120 s call accepts recordings of 90 to 150 s, and a
                    // 12 s call accepts 7 to 17 s.
                    var tol = Math.Max(5, call.CallDuration / 4);
                    if (Math.Abs(rec.DurationSec - call.CallDuration) <= tol) score += 3;
                }

                // A score of 5 or more needs the number match (5), or both the time bonus (3) and
                // the duration bonus (3) for a total of 6. The time bonus alone (3 or 1) can never
                // pass, nor can duration alone (3).
                if (score < 5) continue; // need number match, or a full time+duration agreement

                // A higher score wins. On equal scores, the file saved closer to the call wins.
                // Because bestScore starts at 0, the first candidate that passes the threshold
                // always becomes the best.
                if (score > bestScore || (score == bestScore && delta < bestDelta))
                {
                    best = rec; bestScore = score; bestDelta = delta;
                }
            }

            // The file must still exist when it is picked. The MediaStore can list files that have
            // since been deleted, and in that case the call gets no recording.
            return best != null && System.IO.File.Exists(best.Path) ? best.Path : null;
        }

        /// <summary>
        /// Builds subscription-id → SIM-number (1 = first SIM slot, 2 = second),
        /// learned from the device's active subscriptions.
        /// </summary>
        internal static Dictionary<string, int> BuildSimSlotMap(Android.Content.Context context)
        {
            var map = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
            try
            {
                var sm = (Android.Telephony.SubscriptionManager?)context.GetSystemService(Android.Content.Context.TelephonySubscriptionService);
                var subs = sm?.ActiveSubscriptionInfoList; // null without permissions → everything maps to 1
                if (subs == null) return map;

                foreach (var s in subs)
                {
                    // SimSlotIndex is zero-based. Slot 0 becomes SIM 1 and slot 1 becomes SIM 2.
                    var simNo = s.SimSlotIndex + 1; // slot 0 → SIM 1, slot 1 → SIM 2
                    map[s.SubscriptionId.ToString()] = simNo;
                    // The IccId is stored as a second key because the call log's subscription_id
                    // may hold it instead of the numeric subscription id.
                    if (!string.IsNullOrEmpty(s.IccId)) map[s.IccId] = simNo; // fallback key
                }
            }
            catch (Exception)
            {
            }
            return map;
        }

        /// <summary>
        /// Resolves a call log's subscription_id through the subscription map.
        /// Unknown ids match by prefix in either direction; anything still
        /// unknown defaults to SIM 1.
        /// </summary>
        internal static int ResolveSimSlot(string phoneAccountId, Dictionary<string, int> map)
        {
            // An empty id or an empty map always gives SIM 1.
            if (string.IsNullOrEmpty(phoneAccountId) || map.Count == 0) return 1;

            if (map.TryGetValue(phoneAccountId, out var simNo)) return simNo;

            // The prefix match works in either direction and returns the first hit, so with
            // overlapping keys the result depends on dictionary order.
            foreach (var kv in map)
            {
                if (phoneAccountId.StartsWith(kv.Key, StringComparison.OrdinalIgnoreCase)
                    || kv.Key.StartsWith(phoneAccountId, StringComparison.OrdinalIgnoreCase))
                    return kv.Value;
            }
            return 1;
        }

        /// <summary>
        /// Looks up the display name of a phone number in the Contacts provider.
        /// Returns null when the number isn't a saved contact.
        /// </summary>
       private static string? LookupContactName(Android.Content.Context context, string phoneNumber)
       {
           try
           {
               // Encode the number so it can be appended as a URI path segment.
               var encoded = Android.Net.Uri.Encode(phoneNumber);
               var uri = Android.Net.Uri.WithAppendedPath(
                   Android.Provider.ContactsContract.PhoneLookup.ContentFilterUri, encoded);
               var projection = new[] { "display_name" };

               using var cursor = context.ContentResolver?.Query(uri, projection, null, null, null);
               if (cursor != null && cursor.MoveToFirst())
               {
                   var nameIndex = cursor.GetColumnIndex("display_name");
                   if (nameIndex >= 0)
                   {
                       return cursor.GetString(nameIndex);
                   }
               }
           }
           catch (Exception)
           {
           }

           return null;
       }

        private async Task<string?> GetAndroidContactNameAsync(string phoneNumber)
        {
            try
            {
                var contactsStatus = await Microsoft.Maui.ApplicationModel.Permissions.CheckStatusAsync<Microsoft.Maui.ApplicationModel.Permissions.ContactsRead>();
                if (contactsStatus != Microsoft.Maui.ApplicationModel.PermissionStatus.Granted)
                {
                    var requestResult = await Microsoft.Maui.ApplicationModel.Permissions.RequestAsync<Microsoft.Maui.ApplicationModel.Permissions.ContactsRead>();
                    if (requestResult != Microsoft.Maui.ApplicationModel.PermissionStatus.Granted)
                    {
                        return null;
                    }
                }

                return await Task.Run(() => QueryContactName(phoneNumber));
            }
            catch (Exception)
            {
                return null;
            }
        }

        private string? QueryContactName(string phoneNumber)
        {
            try
            {
                var context = Android.App.Application.Context;
                if (context?.ContentResolver == null)
                    return null;

                var uri = Android.Provider.ContactsContract.CommonDataKinds.Phone.ContentUri;
                var projection = new[] { "display_name" };
                // This is an exact text match on the stored number, so a number formatted
                // differently from the contact entry finds no name.
                var selection = "data1 = ?";
                var selectionArgs = new[] { phoneNumber };

                var cursor = context.ContentResolver.Query(uri, projection, selection, selectionArgs, null);
                if (cursor != null)
                {
                    try
                    {
                        if (cursor.MoveToFirst())
                        {
                            var nameIndex = cursor.GetColumnIndex("display_name");
                            if (nameIndex >= 0)
                            {
                                return cursor.GetString(nameIndex);
                            }
                        }
                    }
                    finally
                    {
                        cursor.Close();
                        cursor.Dispose();
                    }
                }
            }
            catch (Exception)
            {
            }

            return null;
        }

        private Task<string?> PlayAndroidRecordingAsync(string recordingPath)
        {
            try
            {
                var context = Android.App.Application.Context;
                var file = new Java.IO.File(recordingPath);
                
                // A missing file returns null and no player is started. The caller treats null as
                // "not played".
                if (!file.Exists())
                    return Task.FromResult<string?>(null);

                // Open with system's audio player. Another app can't be handed a file:// URI, so the
                // recording's MediaStore row gives the content:// URI that the player may read.
                var media = Android.Provider.MediaStore.Audio.Media.ExternalContentUri!;
                using var cursor = context?.ContentResolver?.Query(media, new[] { "_id" }, "_data = ?", new[] { recordingPath }, null);
                if (cursor == null || !cursor.MoveToFirst())
                    return Task.FromResult<string?>(null);
                var uri = Android.Net.Uri.WithAppendedPath(media, cursor.GetLong(0).ToString());
                var intent = new Intent(Intent.ActionView);
                intent.SetDataAndType(uri, "audio/*");
                // NewTask is needed because the activity is started from the application context,
                // not from an Activity.
                intent.AddFlags(ActivityFlags.NewTask | ActivityFlags.GrantReadUriPermission);
                
                context?.StartActivity(intent);
                return Task.FromResult<string?>(recordingPath);
            }
            catch (Exception)
            {
                return Task.FromResult<string?>(null);
            }
        }

        private string GetCallTypeIcon(string callType)
        {
            return callType switch
            {
                "Incoming" => "📞",
                "Outgoing" => "📲", 
                "Missed" => "❌",
                _ => "📱"
            };
        }

        // WhatsApp package names recognised as chat targets: the consumer
        // build, WhatsApp Business and well-known clones.
        private static readonly HashSet<string> WhatsAppPackages = new()
        {
            "com.whatsapp",
            "com.whatsapp.w4b",   // WhatsApp Business
            "com.gbwhatsapp",     // GB WhatsApp clone
            "com.whatsapp.plus",  // WhatsApp Plus
            "com.yowhatsapp"      // YoWhatsApp
        };

        private Task ShareToWhatsAppAndroidAsync(string phoneNumber, string message)
        {
            try
            {
                var context = Android.App.Application.Context;

                // WhatsApp send-link format: country code + number with NO '+'
                // and no spaces/dashes.
                var digits = System.Text.RegularExpressions.Regex.Replace(phoneNumber, @"[\s\-()]", "").TrimStart('+');

                // Ask the OS which whatsapp:// handlers are installed and
                // intersect them with the known package names.
                var probe = new Intent(Intent.ActionView, Android.Net.Uri.Parse("whatsapp://send?phone=0&text=test"));
                var handlers = context.PackageManager.QueryIntentActivities(probe, Android.Content.PM.PackageInfoFlags.MatchDefaultOnly);
                var installed = handlers
                    .Select(r => r.ActivityInfo?.PackageName)
                    .Where(pkg => pkg != null && WhatsAppPackages.Contains(pkg))
                    .Distinct()
                    .Cast<string>()
                    .ToList();

                // With no known handler installed, the message goes to the clipboard, and a toast
                // on the main thread tells the user.
                if (installed.Count == 0)
                {
                    // Fallback: copy message to clipboard for manual paste
                    var clipboardManager = (Android.Content.ClipboardManager?)context.GetSystemService(Android.Content.Context.ClipboardService);
                    if (clipboardManager != null)
                    {
                        var clipData = Android.Content.ClipData.NewPlainText("WA Message", message);
                        clipboardManager.PrimaryClip = clipData;
                    }
                    Microsoft.Maui.ApplicationModel.MainThread.BeginInvokeOnMainThread(() =>
                        Android.Widget.Toast.MakeText(context, "WhatsApp not found. Message copied to clipboard.", Android.Widget.ToastLength.Long)?.Show());
                    return Task.CompletedTask;
                }

                if (installed.Count == 1)
                {
                    LaunchWhatsAppDirect(context, installed[0], digits, message);
                    return Task.CompletedTask;
                }

                // Several WhatsApp builds are installed: the user picks which
                // one opens the chat.
                Microsoft.Maui.ApplicationModel.MainThread.BeginInvokeOnMainThread(() =>
                {
                    var activity = Microsoft.Maui.ApplicationModel.Platform.CurrentActivity;
                    if (activity == null) return;
                    var labels = installed.Select(pkg => pkg switch
                    {
                        "com.whatsapp" => "WhatsApp",
                        "com.whatsapp.w4b" => "WhatsApp Business",
                        "com.gbwhatsapp" => "GB WhatsApp",
                        "com.whatsapp.plus" => "WhatsApp Plus",
                        "com.yowhatsapp" => "YoWhatsApp",
                        _ => pkg
                    }).ToArray();
                    new Android.App.AlertDialog.Builder(activity)
                        .SetTitle("Open with")
                        .SetItems(labels, (_, args) => LaunchWhatsAppDirect(context, installed[args.Which], digits, message))
                        .SetNegativeButton("Cancel", (System.EventHandler<Android.Content.DialogClickEventArgs>?)null)
                        .Show();
                });
            }
            catch (Exception)
            {
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// Opens a chat with the message already typed, inside the specific
        /// WhatsApp build. Prefers the whatsapp:// scheme scoped to the package;
        /// if that build can't resolve it, falls back to the wa.me deep link
        /// with the same package scope.
        /// </summary>
        private static void LaunchWhatsAppDirect(Android.Content.Context context, string packageName, string digitsOnly, string plainMessage)
        {
            try
            {
                // The message is percent-encoded once and used in both URIs, so '&' or '#' in the
                // text cannot break the query string.
                var encodedMessage = Uri.EscapeDataString(plainMessage);

                var intent = new Intent(Intent.ActionView,
                    Android.Net.Uri.Parse($"whatsapp://send?phone={digitsOnly}&text={encodedMessage}"));
                intent.SetPackage(packageName);
                intent.AddFlags(ActivityFlags.NewTask | ActivityFlags.ClearTop);
                if (context.PackageManager.ResolveActivity(intent, Android.Content.PM.PackageInfoFlags.MatchDefaultOnly) != null)
                {
                    context.StartActivity(intent);
                    return;
                }

                var fallback = new Intent(Intent.ActionView,
                    Android.Net.Uri.Parse($"https://wa.me/{digitsOnly}?text={encodedMessage}"));
                fallback.SetPackage(packageName);
                fallback.AddFlags(ActivityFlags.NewTask);
                context.StartActivity(fallback);
            }
            catch (Exception)
            {
            }
        }
    }
}
