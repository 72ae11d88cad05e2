using Android.Content;
using Android.Telephony;
using Microsoft.Extensions.DependencyInjection;

namespace CallstoLeadsApp.Services
{
    /// <summary>
    /// Follows the phone-state broadcasts (ringing, off-hook, idle) and, when a call ends, raises
    /// CallEnded on the registered CallListenerService. Android makes a new receiver for each
    /// broadcast, so the call in progress is kept in static fields.
    /// </summary>
    public class PhoneStateReceiver : BroadcastReceiver
    {
        private static string _lastState = TelephonyManager.ExtraStateIdle;
        private static bool _isIncoming;
        private static DateTime _callStartTime;
        private static string? _phoneNumber;

        public override void OnReceive(Context? context, Intent? intent)
        {
            var state = intent?.GetStringExtra(TelephonyManager.ExtraState);
            var number = intent?.GetStringExtra(TelephonyManager.ExtraIncomingNumber);
            if (state == null) return;

            // A second call ringing while one is off-hook is waiting; the call in progress goes on.
            if (state == TelephonyManager.ExtraStateRinging && _lastState == TelephonyManager.ExtraStateOffhook) return;

            // Android repeats a state with the number once the app may read it.
            if (state == _lastState)
            {
                if (!string.IsNullOrEmpty(number) && state != TelephonyManager.ExtraStateIdle) _phoneNumber = number;
                return;
            }

            if (state == TelephonyManager.ExtraStateRinging)
            {
                _isIncoming = true;
                _callStartTime = DateTime.UtcNow;
                _phoneNumber = number;
            }
            else if (state == TelephonyManager.ExtraStateOffhook)
            {
                if (_lastState != TelephonyManager.ExtraStateRinging)
                {
                    _isIncoming = false;
                    _callStartTime = DateTime.UtcNow;
                    _phoneNumber = number;
                }
                else if (!string.IsNullOrEmpty(number))
                {
                    _phoneNumber = number;
                }
            }
            else if (state == TelephonyManager.ExtraStateIdle)
            {
                var callType = _lastState == TelephonyManager.ExtraStateRinging ? "Missed" : _isIncoming ? "Incoming" : "Outgoing";
                var listener = IPlatformApplication.Current?.Services.GetService<CallListenerService>();
                listener?.OnCallEnded(_phoneNumber ?? string.Empty, _callStartTime, callType);
            }

            _lastState = state;
        }
    }
}
