using System.Text.Json.Nodes;
using CallstoLeadsApp.Services;
using CallstoLeadsApp.Shared.Models;
using CallstoLeadsApp.Shared.ViewModels;

namespace CallstoLeadsApp.Tests;

public class CallListenerTests : IDisposable
{
    private readonly TestHost _host = new();
    private readonly CallListenerService _listener = new();
    private readonly DateTimeOffset _start = new(2026, 12, 1, 10, 0, 0, TimeSpan.Zero);

    public void Dispose() => _host.Dispose();

    [Fact]
    public async Task ReadsTheHundredNewestCallsNewestFirst()
    {
        // As 37 shares no factor with 105, every call gets its own key and they are added out of
        // time order: keys 0, 6, 12 put calls 0, 3, 6 first.
        foreach (var i in Enumerable.Range(0, 105).OrderBy(i => i * 37 % 105))
            TestHost.AddCall($"+9198000{i:00000}", _start.AddMinutes(i), 10);

        var calls = await _listener.GetCallHistoryAsync();

        // Only the newest hundred are kept, minutes 5 to 104; minutes 0 to 4 are dropped.
        Assert.Equal(100, calls.Count);
        Assert.Equal(_start.AddMinutes(104).UtcDateTime, calls[0].CallTime);
        // The list is already sorted newest first, so sorting it again must leave the ids in
        // place.
        Assert.Equal(calls.OrderByDescending(c => c.CallTime).Select(c => c.Id), calls.Select(c => c.Id));
        Assert.DoesNotContain(calls, c => c.CallTime < _start.AddMinutes(5).UtcDateTime);
        Assert.All(calls, c => Assert.Equal("📞", c.CallTypeIcon));
    }

    [Fact]
    public async Task CachedNameComesBeforeTheContactsAndUnknownNumbersHaveNone()
    {
        TestHost.AddRow("contacts", new JsonObject { ["display_name"] = "Contact Name", ["data1"] = "98765 43210" });
        TestHost.AddCall("+919876543210", _start, 10, name: "Cached Name");
        TestHost.AddCall("+919876543210", _start.AddMinutes(1), 10);
        TestHost.AddCall("+919000000000", _start.AddMinutes(2), 10);

        var calls = await _listener.GetCallHistoryAsync();

        // Newest first: the unknown number, then the call with no cached name, which takes the
        // contact's, then the call whose log row carries its own.
        Assert.Equal(new string?[] { null, "Contact Name", "Cached Name" }, calls.Select(c => c.ContactName));
        // Looked up by itself, the full number finds no contact stored as "98765 43210"; only the
        // stored form does, though the call history matched them.
        Assert.Null(await _listener.GetContactNameAsync("+919876543210"));
        Assert.Equal("Contact Name", await _listener.GetContactNameAsync("98765 43210"));
    }

    [Fact]
    public async Task SimSlotComesFromTheSubscriptionIdIccIdOrPrefix()
    {
        TestHost.AddRow("subscriptions", new JsonObject { ["subscription_id"] = 7, ["sim_slot_index"] = 0, ["icc_id"] = "8991AAA" });
        TestHost.AddRow("subscriptions", new JsonObject { ["subscription_id"] = 8, ["sim_slot_index"] = 1, ["icc_id"] = "8991BBB" });
        var subscriptions = new[] { "8", "8991BBB", "8991BBB0042", "7", "55" };
        for (var i = 0; i < subscriptions.Length; i++)
            TestHost.AddCall("+91990000000" + i, _start.AddMinutes(-i), 10, subscription: subscriptions[i]);

        var calls = await _listener.GetCallHistoryAsync();
        // The slot is sim_slot_index + 1, found by subscription id, by ICC id or by a number
        // starting with one; the unknown "55" falls to slot 1.
        Assert.Equal(new[] { 2, 2, 2, 1, 1 }, calls.Select(c => c.SimSlot));

        // A fresh call log, so the call without any subscription is the only one read back.
        File.Delete(Path.Combine(_host.Root, "device", "call_log.json"));
        TestHost.AddCall("+919900000000", _start, 10, subscription: null);
        Assert.Equal(1, Assert.Single(await _listener.GetCallHistoryAsync()).SimSlot);
    }

    [Fact]
    public async Task RecordingsAreMatchedByNumberOrByTimeAndDuration()
    {
        // By number: saved two hours later, but the file name holds the number.
        TestHost.AddCall("+91 98111 11111", _start, 120);
        var byNumber = _host.AddRecording("Call/919811111111_a.m4a", _start.AddHours(2), 0);
        // By time and duration: no number, saved 30 s after the call ended, same length.
        TestHost.AddCall("+919822222222", _start.AddHours(3), 60);
        var byTime = _host.AddRecording("Recordings/voice_0001.m4a", _start.AddHours(3).AddSeconds(90), 60);
        // Time alone is not enough.
        TestHost.AddCall("+919833333333", _start.AddHours(4), 60);
        // Saved 10 s after the 60 s call ended, but 300 s long against the call's 60.
        _host.AddRecording("Recordings/voice_0002.m4a", _start.AddHours(4).AddSeconds(70), 300);
        // A missed call gets no recording, even one named after it.
        TestHost.AddCall("+919844444444", _start.AddHours(5), 0, type: 3);
        _host.AddRecording("Call/919844444444.m4a", _start.AddHours(5), 0);
        // One file for two calls of one number: the newer call takes it.
        TestHost.AddCall("+919855555555", _start.AddHours(6), 30);
        TestHost.AddCall("+919855555555", _start.AddHours(7), 30);
        // Saved at 6:30, before the newer call began, yet by name the newer call takes it and the
        // older one gets none.
        var shared = _host.AddRecording("Call/919855555555.m4a", _start.AddHours(6).AddMinutes(30), 30);
        // A file that is gone from the disk.
        TestHost.AddCall("+919866666666", _start.AddHours(8), 30);
        File.Delete(_host.AddRecording("Call/919866666666.m4a", _start.AddHours(8), 30));
        // Not a recording folder or name.
        TestHost.AddCall("+919877777777", _start.AddHours(9), 30);
        // Saved as the 30 s call ended, with its length and number, yet outside a recording folder
        // it is not matched.
        _host.AddRecording("Music/919877777777.m4a", _start.AddHours(9).AddSeconds(30), 30);

        // Keyed by number and time as well, since one number has two calls.
        var calls = (await _listener.GetCallHistoryAsync()).ToDictionary(c => (c.PhoneNumber, c.CallTime));
        string? RecordingOf(string number, int hours) => calls[(number, _start.AddHours(hours).UtcDateTime)].AudioFilePath;

        Assert.Equal(byNumber, RecordingOf("+91 98111 11111", 0));
        Assert.Equal(4096, calls[("+91 98111 11111", _start.UtcDateTime)].AudioFileSize);
        Assert.Equal(byTime, RecordingOf("+919822222222", 3));
        Assert.Null(RecordingOf("+919833333333", 4));
        Assert.Null(RecordingOf("+919844444444", 5));
        Assert.Null(RecordingOf("+919855555555", 6));
        Assert.Equal(shared, RecordingOf("+919855555555", 7));
        Assert.Null(RecordingOf("+919866666666", 8));
        Assert.Null(RecordingOf("+919877777777", 9));
    }

    [Fact]
    public async Task WhatsAppGoesToTheClipboardTheOneBuildOrTheUsersChoice()
    {
        await _listener.ShareToWhatsAppAsync("+91 98765-43210", "Hi there");
        Assert.Contains("Clipboard: WA Message: Hi there", _host.Log.ToString());
        Assert.Contains("Toast: WhatsApp not found. Message copied to clipboard.", _host.Log.ToString());

        TestHost.Install("com.whatsapp");
        await _listener.ShareToWhatsAppAsync("+91 98765-43210", "Hi there");
        // Only the digits of the number are kept, and with one build installed it opens directly
        // in that package.
        Assert.Contains("dat=whatsapp://send?phone=919876543210&text=Hi%20there pkg=com.whatsapp flg", _host.Log.ToString());

        TestHost.Install("com.whatsapp.w4b");
        Microsoft.Maui.ApplicationModel.Platform.CurrentActivity = new MainActivity();
        await _listener.ShareToWhatsAppAsync("+91 98765-43210", "Hi there");
        // With both builds installed a dialog lists them in this order, and tapping index 1 opens
        // WhatsApp Business.
        Assert.Contains("Dialog: Open with: 0) WhatsApp | 1) WhatsApp Business", _host.Log.ToString());
        Android.App.AlertDialog.Shown!.Tap(1);
        Assert.Contains("dat=whatsapp://send?phone=919876543210&text=Hi%20there pkg=com.whatsapp.w4b", _host.Log.ToString());
    }

    [Fact]
    public async Task FiltersKeepTheChosenTypesSimsAndWholeDays()
    {
        TestHost.AddCall("+919811111111", _start, 10, type: 1, subscription: "1");
        TestHost.AddCall("+919822222222", _start.AddDays(1), 10, type: 2, subscription: "2");
        TestHost.AddCall("+919833333333", _start.AddDays(2).AddHours(13), 0, type: 3, subscription: "1");
        // Only subscription 2 is listed, as slot 2; the calls on subscription 1 fall to slot 1.
        TestHost.AddRow("subscriptions", new JsonObject { ["subscription_id"] = 2, ["sim_slot_index"] = 1 });
        var viewModel = new CallHistoryViewModel(_listener, null!);
        await viewModel.LoadCallHistoryAsync();
        string[] Shown() => viewModel.FilteredCallHistory.Select(c => c.PhoneNumber).ToArray();

        Assert.Equal(new[] { "+919833333333", "+919822222222", "+919811111111" }, Shown());
        viewModel.Filter = new CallHistoryFilterModel { ShowIncoming = false };
        Assert.Equal(new[] { "+919833333333", "+919822222222" }, Shown());
        viewModel.Filter = new CallHistoryFilterModel { ShowSim1 = false };
        Assert.Equal(new[] { "+919822222222" }, Shown());
        // From 23:00 on the second day to midnight of the third, yet the calls at 10:00 on the
        // second and 13:00 on the third both stay: the filter keeps whole days.
        viewModel.Filter = new CallHistoryFilterModel { DateFrom = _start.AddDays(1).Date.AddHours(23), DateTo = _start.AddDays(2).Date };
        Assert.Equal(new[] { "+919833333333", "+919822222222" }, Shown());
        // Changing a property of the current filter in place does not re-filter; only assigning
        // Filter does, so the outgoing call still shows.
        viewModel.Filter.ShowOutgoing = false;
        Assert.Equal(2, Shown().Length);
    }
}
