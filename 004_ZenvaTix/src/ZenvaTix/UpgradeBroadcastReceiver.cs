/*
 * Logs the action of each broadcast it receives and forwards the intent to UpgradeReceived
 * subscribers. Exceptions from logging or from any handler are caught, so they never escape
 * OnReceive.
 */
using Android.Content;
using Android.Util;
using System;
using AndroidX.Fragment.App;

namespace ZenvaTix
{
    [BroadcastReceiver(Enabled = true, Exported = false)]
    public class UpgradeBroadcastReceiver : BroadcastReceiver
    {
        public const string ACTION_UPGRADE = "pl.zaltaren.s4mobilex.UPGRADE";

        public event EventHandler UpgradeReceived;

        public override void OnReceive(Context context, Intent intent)
        {
            try
            {
                Android.Util.Log.Debug("UPDATE", "UpgradeBroadcastReceiver.OnReceive: " + (intent?.Action ?? "null"));
            }
            catch (Exception)
            {
            }

            try
            {
                // The intent is passed as the sender argument, so handlers get its extras by
                // casting sender to Intent.
                UpgradeReceived?.Invoke(intent, EventArgs.Empty);
            }
            catch (Exception ex)
            {
                try { Android.Util.Log.Error("UPDATE", "UpgradeBroadcastReceiver event error: " + ex); } catch (Exception) { }
            }
        }
    }
}
