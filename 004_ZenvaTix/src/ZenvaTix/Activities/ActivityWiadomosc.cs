/*
 * Builds its view in code: a text view with the locally queued messages and an OK button that
 * closes the screen. Server messages are appended later, as the asynchronous fetch completes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.OS;
using Android.Widget;
using AndroidX.AppCompat.App;
using TelraLia;

namespace ZenvaTix
{
    /// <summary>
    /// Nieprzeczytane wiadomości operatora: te, które odebrał SyncService (Stale.WiadomosciDoPokazania),
    /// i te, które jeszcze czekają na serwerze; pokazane są oznaczane jako przeczytane.
    /// </summary>
    [Activity(Label = "ZALTAREN")]
    public class ActivityWiadomosc : AppCompatActivity
    {
        TextView tvWiadomosci;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            List<string> wiadomosci;
            // Copy and clear happen under one lock, so a message added concurrently by code using
            // the same lock is not dropped between them.
            lock (Stale.WiadomosciDoPokazania)
            {
                wiadomosci = new List<string>(Stale.WiadomosciDoPokazania);
                Stale.WiadomosciDoPokazania.Clear();
            }

            var layout = new LinearLayout(this) { Orientation = Orientation.Vertical };
            tvWiadomosci = new TextView(this) { Text = string.Join(System.Environment.NewLine, wiadomosci) };
            tvWiadomosci.SetTextSize(Android.Util.ComplexUnitType.Sp, 20f);
            var btnOK = new Button(this) { Text = Napisy.Singleton.Get("ok") };
            btnOK.Click += (s, e) => Finish();
            layout.AddView(tvWiadomosci);
            layout.AddView(btnOK);
            SetContentView(layout);

            OdczytajZSerwera();
        }

        private async void OdczytajZSerwera()
        {
            try
            {
                List<Wiadomosc> nowe = await RestApi.Wiadomosci();
                // A null reply is treated as an empty list.
                foreach (Wiadomosc w in nowe ?? new List<Wiadomosc>())
                {
                    // With a sender the line reads "Nadawca: WIA_Tresc", without one just the
                    // content.
                    string tekst = string.IsNullOrEmpty(w.Nadawca) ? w.WIA_Tresc : w.Nadawca + ": " + w.WIA_Tresc;
                    tvWiadomosci.Text = string.IsNullOrEmpty(tvWiadomosci.Text) ? tekst : tvWiadomosci.Text + System.Environment.NewLine + tekst;
                    // Each message is marked read only after it has been displayed; if a later
                    // call fails, the messages already handled stay read and the rest stay unread.
                    await RestApi.OdczytajWiadomosci(w.WIA_ID);
                }
            }
            catch (Exception ex)
            {
                // This is an async void method, so the catch keeps a network error from escaping
                // and crashing the activity.
                Logging.Error(this, ex, nameof(OdczytajZSerwera));
            }
        }
    }
}
