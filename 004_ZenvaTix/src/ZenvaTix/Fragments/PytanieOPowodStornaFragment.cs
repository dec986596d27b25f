/*
 * A dialog that collects a free-text description, with an optional list from Stale.OpisyStorn
 * whose tapped entry copies its OST_Nazwa into the text field. The caller sets DSLID and/or DSRID
 * and subscribes to ZdarzenieKonca before showing it. On OK the trimmed text is checked against
 * two Stale.Parametry values. If a required description is missing, an alert appears and the
 * dialog stays open. Otherwise ZdarzenieKonca carries both ids and the text, and the dialog
 * closes. OnDestroyView detaches the handlers attached in OnCreateView and drops the list's
 * adapter.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using System;
using System.Collections.Generic;
using System.Linq;
using AndroidX.AppCompat.App;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using TelraLia;
using ZenvaTix.Adapters;
using Android.Content;

namespace ZenvaTix.Fragments
{
	public class PytanieOPowodStornaFragment : DialogFragment
    {
        /// <summary>
        /// Each id greater than zero turns on its own description check in BtnOK_Click. Both are
        /// copied unchanged into the event arguments.
        /// </summary>
        public long DSLID = 0;
        public long DSRID = 0;

        Button btnOK;
        EditText lblOpis;
        RecyclerView rvOpisy;
        /// <summary>
        /// Holds a ToList copy of Stale.OpisyStorn, and the adapter is given this same list, so
        /// adapter positions index directly into it.
        /// </summary>
        private List<OpisyStorn> ListaOpisow = new List<OpisyStorn>();
        private OpisyStornAdapter _adapter;

        /// <summary>
        /// Raised only from BtnOK_Click after validation passes; closing the dialog any other way
        /// raises nothing.
        /// </summary>
        public event EventHandler<PowodStornaEventArgs> ZdarzenieKonca;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = null;
            try
            {
                view = inflater.Inflate(Resource.Layout.pytanieoPowodStorna, container, false);
                btnOK = view.FindViewById<Button>(Resource.Id.btnOK);
                lblOpis = view.FindViewById<EditText>(Resource.Id.lblOpis);
                rvOpisy = view.FindViewById<RecyclerView>(Resource.Id.rvOpisyStorn);

                if (btnOK != null)
                {
                    try
                    {
                        btnOK.Text = Napisy.Singleton.Get(KodyNapisow.ok.ToString());
                        btnOK.Click += BtnOK_Click;
                    }
                    catch (Exception ex)
                    {
                        Logging.Error(this, ex, "OnCreateView");
                    }
                }

                if (lblOpis != null)
                {
                    try
                    {
                        lblOpis.Text = string.Empty;
                    }
                    catch (Exception ex)
                    {
                        Logging.Error(this, ex, "OnCreateView");
                    }
                }

                // dane opisów storna
                try
                {
                    if (Stale.OpisyStorn != null)
                        ListaOpisow = Stale.OpisyStorn.ToList();
                    else
                        ListaOpisow = new List<OpisyStorn>();
                }
                catch (Exception ex)
                {
                    Logging.Error(this, ex, "OnCreateView");
                    ListaOpisow = new List<OpisyStorn>();
                }

                if (rvOpisy != null)
                {
                    // With no predefined entries the list is hidden, leaving only the free-text
                    // field.
                    if (ListaOpisow.Count == 0)
                    {
                        rvOpisy.Visibility = ViewStates.Gone;
                    }
                    else
                    {
                        try
                        {
                            var layoutManager = new LinearLayoutManager(rvOpisy.Context);
                            rvOpisy.SetLayoutManager(layoutManager);
                            _adapter = new OpisyStornAdapter();
                            _adapter.Dane = ListaOpisow;
                            _adapter.ItemClick += Adapter_ItemClick;
                            rvOpisy.SetAdapter(_adapter);
                        }
                        catch (Exception ex)
                        {
                            Logging.Error(this, ex, "OnCreateView");
                            // If adapter setup fails, the list is hidden rather than left
                            // half-configured.
                            rvOpisy.Visibility = ViewStates.Gone;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logging.Error(this, ex, "OnCreateView");
            }

            return view;
        }

        public override void OnDestroyView()
        {
            try
            {
                if (_adapter != null)
                {
                    try
                    {
                        _adapter.ItemClick -= Adapter_ItemClick;
                    }
                    catch (Exception)
                    {
                        // ignoruj pojedyncze błędy odpinania handlerów
                    }
                }

                if (btnOK != null)
                {
                    try
                    {
                        btnOK.Click -= BtnOK_Click;
                    }
                    catch (Exception)
                    {
                    }
                }

                if (rvOpisy != null)
                {
                    try
                    {
                        // Detaching the adapter lets the RecyclerView release it together with its
                        // reference to ListaOpisow.
                        rvOpisy.SetAdapter(null);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            catch (Exception ex)
            {
                Logging.Error(this, ex, "OnDestroyView");
            }

            base.OnDestroyView();
        }

        private void Adapter_ItemClick(object sender, CtlClickEventArgs e)
        {
            try
            {
                if (e == null)
                    return;

                // zabezpieczenie indeksu (e.Position jest 0-based)
                if (ListaOpisow == null || e.Position < 0 || e.Position >= ListaOpisow.Count)
                    return;

                if (lblOpis != null)
                {
                    // Replaces any typed text rather than appending to it; the user can still edit
                    // the result before OK.
                    lblOpis.Text = ListaOpisow[e.Position].OST_Nazwa;
                }
            }
            catch (Exception ex)
            {
                Logging.Error(this, ex, "Adapter_ItemClick");
            }
        }

        private void BtnOK_Click(object sender, EventArgs e)
        {
            try
            {
                // defensywne odczytanie opisu
                string opis = string.Empty;
                if (lblOpis != null && lblOpis.Text != null)
                {
                    // Leading and trailing spaces are trimmed, so a text of only spaces counts as
                    // missing.
                    try { opis = lblOpis.Text.Trim(); } catch (Exception) { opis = string.Empty; }
                }

                bool brakOpisu = false;

                // ostrożne sprawdzenie konfiguracji i stanu kontrolki opisu
                try
                {
                    if (Stale.Parametry != null)
                    {
                        // Example: PAR_PytanieOPowodStorna is 2, DSLID is 15 and the field holds "
                        // ". Trimming leaves it empty, so brakOpisu becomes true. A parameter
                        // value of 1 or 0 never blocks. Either rule alone is enough to block.
                        if (string.IsNullOrWhiteSpace(opis))
                        {
                            // pozycja: jeśli parametr wymaga opisu (wartość > 1) i DSLID > 0
                            if (DSLID > 0 && Stale.Parametry.PAR_PytanieOPowodStorna > 1)
                                brakOpisu = true;

                            // całość rachunku: jeśli parametr wymaga opisu dla całości i DSRID > 0
                            if (DSRID > 0 && Stale.Parametry.PAR_PytanieOPowodStornaCalosci > 1)
                                brakOpisu = true;
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logging.Error(this, ex, "BtnOK_Click");
                    // An error while reading the parameters lets the dialog continue as if no
                    // description were required.
                    brakOpisu = false;
                }

                if (brakOpisu)
                {
                    try
                    {
                        AndroidX.AppCompat.App.AlertDialog.Builder alert;
                        if (Stale.CzySlepy)
                            alert = new AndroidX.AppCompat.App.AlertDialog.Builder(Activity, Resource.Style.TabletDialog);
                        else
                            alert = new AndroidX.AppCompat.App.AlertDialog.Builder(Activity);

                        // Both buttons only close the alert; the user stays in this dialog to type
                        // a description.
                        alert.SetMessage(Napisy.Singleton.Get(KodyNapisow.void_description_required.ToString()))
                            .SetPositiveButton(Napisy.Singleton.Get("yes"), (senderAlert, args2) => { })
                            .SetNegativeButton(Napisy.Singleton.Get("no"), (senderAlert, args2) => { })
                            .Show();
                    }
                    catch (Exception ex)
                    {
                        Logging.Error(this, ex, "BtnOK_Click");
                    }

                    // pozostajemy w dialogu (nie wysyłamy eventu)
                    return;
                }

                // zwracamy zdarzenie tylko gdy nie ma warunku blokującego
                try
                {
                    if (ZdarzenieKonca != null)
                    {
                        PowodStornaEventArgs args = new PowodStornaEventArgs();
                        args.DSLID = DSLID;
                        args.DSRID = DSRID;
                        // opis is already trimmed and non-null here; an empty string is passed
                        // when no description was required.
                        args.PowodStorna = opis ?? string.Empty;
                        ZdarzenieKonca(this, args);
                    }
                }
                catch (Exception ex)
                {
                    Logging.Error(this, ex, "BtnOK_Click");
                }

                // zamykamy dialog bezpiecznie
                try
                {
                    // Dismiss comes after the event, so subscribers run while the dialog is still
                    // showing.
                    this.Dismiss();
                }
                catch (Exception)
                {
                    // ignoruj pojedyncze błędy zamykania dialogu
                }
            }
            catch (Exception ex)
            {
                Logging.Error(this, ex, "BtnOK_Click");
                // Even after an unexpected error the dialog still attempts to close, so it does
                // not remain on screen.
                try { this.Dismiss(); } catch (Exception) { }
            }
        }
    }
}
