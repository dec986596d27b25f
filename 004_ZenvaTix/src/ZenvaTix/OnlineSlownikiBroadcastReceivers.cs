/*
 * Two non-exported receivers are filtered on the same broadcast action, so one broadcast reaches
 * both. Each forwards the Intent to its event subscribers and does nothing when there are none.
 */
using System;
using Android.App;
using Android.Content;

namespace ZenvaTix
{
    /// <summary>Wrażliwość na zmianę online.</summary>
    [IntentFilter(new[] { "pl.zaltaren.s4mobilex.SLOWNIKI" }), BroadcastReceiver(Enabled = true, Exported = false)]
    class OnlineBroadcastReceiver : BroadcastReceiver
    {
        public override void OnReceive(Context context, Intent intent)
        {
            // The Intent is passed as the event sender, so handlers can read its extras from it.
            OnlineReceived?.Invoke(intent, EventArgs.Empty);
        }
        public event EventHandler OnlineReceived;
    }

    /// <summary>Wrażliwość na zmianę słowników.</summary>
    [IntentFilter(new[] { "pl.zaltaren.s4mobilex.SLOWNIKI" })]
    [BroadcastReceiver(Enabled = true, Exported = false)]
    class SlownikiBroadcastReceiver : BroadcastReceiver
    {
        public override void OnReceive(Context context, Intent intent)
        {
            SlownikiReceived?.Invoke(intent, EventArgs.Empty);
        }
        public event EventHandler SlownikiReceived;
    }
}
