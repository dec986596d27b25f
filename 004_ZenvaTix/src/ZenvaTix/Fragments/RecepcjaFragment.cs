/*
 * Assigns the current bill in Stale.Rachunek to one entry of ListaMeldunkow and records a drawn
 * signature. Tapping an entry runs a series of checks in Adapter_ItemClick: PozostalyLimit against
 * KwotaRachunku, an optional server check for the RZL id parsed from Ids, and a server
 * recalculation of the bill. Only after all of them pass is the list narrowed to that entry, OK
 * made visible and the signature bitmap prepared. Touches draw onto that bitmap. Confirming OK
 * runs KoncowkaPozytywna, which saves the assignment, uploads the signature as PNG and calls
 * WstepnyRachunek. Every path ends in Dismiss, and OnDismiss reports _wynik through
 * ZostalZakonczony. Stale.RZM_IDWybrane is cleared when the view is created and set to the chosen
 * entry's RZM_ID.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using TelraLia;
using ZenvaTix.Adapters;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;

namespace ZenvaTix.Fragments
{
	public class RecepcjaFragment : DialogFragment
    {
        /// <summary>
        /// Must be filled before the view is created; after a successful selection it is replaced
        /// by a list holding only the matching RZM_ID.
        /// </summary>
        public List<Meldunek> ListaMeldunkow = new List<Meldunek>();
        public int TZRID = 0;
        public bool CzyNapiwekWlaczony = false;
        public byte FPLID = 0;
        /// <summary>
        /// Compared against the entry's PozostalyLimit; an entry whose limit equals the amount
        /// still passes.
        /// </summary>
        public decimal KwotaRachunku = 0;

        private Meldunek _wybranyMeldunek = null;
        private long _rzlId = 0;
        /// <summary>
        /// Outcome reported to ZostalZakonczony; stays false unless the recalculation succeeds and,
        /// later, the save succeeds.
        /// </summary>
        private bool _wynik = false;

        private RecyclerView _listaGosci;
        private RecepcjaAdapter _adapter;
        private Button _btnOk;
        private ImageView _podpis;
        private Paint _paint;
        private Canvas _canvas;
        private Bitmap _bitmap;
        private float _xPrev;
        private float _yPrev;

        public event EventHandler ZostalZakonczony;

        public override void OnDismiss(IDialogInterface dialog)
        {
            base.OnDismiss(dialog);
            // The sender is the boxed _wynik value, not this fragment, so subscribers read the
            // outcome by casting sender to bool. The event fires on every dismissal, including
            // cancel and error paths.
            try { ZostalZakonczony?.Invoke(_wynik, EventArgs.Empty); } catch { }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Cleared on each view creation so an id chosen in an earlier dialog does not carry
            // over when this one is cancelled.
            Stale.RZM_IDWybrane = 0;

            var view = inflater.Inflate(Resource.Layout.recepcja, container, false);

            var btnCancel = view.FindViewById<Button>(Resource.Id.btnCancel);
            _btnOk = view.FindViewById<Button>(Resource.Id.btnOk);
           
            _listaGosci = view.FindViewById<RecyclerView>(Resource.Id.listaGosci);
            _podpis = view.FindViewById<ImageView>(Resource.Id.preview);

            btnCancel.Text = Napisy.Singleton.Get(KodyNapisow.cancel.ToString());
            btnCancel.SetBackgroundColor(Android.Graphics.Color.ParseColor("#ef4444"));
            btnCancel.Visibility = ViewStates.Visible;
            btnCancel.Click += (_, __) => { _wynik = false; Dismiss(); };

            _btnOk.Text = Napisy.Singleton.Get(KodyNapisow.ok.ToString());
            // OK stays hidden until an entry has passed all checks in Adapter_ItemClick.
            _btnOk.Visibility = ViewStates.Gone;
            _btnOk.Click += BtnOk_Click;

            _listaGosci.SetLayoutManager(new LinearLayoutManager(Context));
            _adapter = new RecepcjaAdapter(ListaMeldunkow);
            _adapter.ItemClick += Adapter_ItemClick;
            _listaGosci.SetAdapter(_adapter);

            // Touch obsługiwany bezpiecznie; surface inicjalizowany gdy ma wymiary
            _podpis.Touch += Podpis_Touch;

            return view;
        }

        /// <summary>
        /// Creates the drawing bitmap only once, sized to the ImageView. If the view has not been
        /// laid out yet (width or height 0), it reposts itself to the view's queue and retries
        /// later. Example: called right after selection, before layout, it returns; on the next
        /// pass with 600x300 it creates a 600x300 ARGB bitmap.
        /// </summary>
        private void InitSignatureSurfaceIfNeeded()
        {
            if (_podpis == null || _bitmap != null) return;

            if (_podpis.Width <= 0 || _podpis.Height <= 0)
            {
                _podpis.Post(() => InitSignatureSurfaceIfNeeded());
                return;
            }

            _bitmap = Bitmap.CreateBitmap(_podpis.Width, _podpis.Height, Bitmap.Config.Argb8888);
            _canvas = new Canvas(_bitmap);
            _paint = new Paint(PaintFlags.AntiAlias) { Color = Color.Black, StrokeWidth = 6f, StrokeJoin = Paint.Join.Round, StrokeCap = Paint.Cap.Round };
            _paint.SetStyle(Paint.Style.Stroke);
            _podpis.SetImageBitmap(_bitmap);
        }

        private void BtnOk_Click(object sender, EventArgs e)
        {
            // Style 0 leaves the builder on its default theme; CzySlepy selects TabletDialog
            // instead.
            var alert = new AlertDialog.Builder(Activity, Stale.CzySlepy ? Resource.Style.TabletDialog : 0);
            alert.SetMessage(Napisy.Singleton.Get(KodyNapisow.signature_ok.ToString()));
            alert.SetPositiveButton(Napisy.Singleton.Get(KodyNapisow.ok.ToString()), (_, __) => { KoncowkaPozytywna(); });
            alert.SetNegativeButton(Napisy.Singleton.Get(KodyNapisow.cancel.ToString()), (_, __) => { });
            alert.SetCancelable(true);
            alert.Show();
        }

        private void Podpis_Touch(object sender, View.TouchEventArgs e)
        {
            // Touches that arrive before the bitmap exists are ignored, so nothing is drawn until
            // an entry has been selected.
            if (_paint == null || _canvas == null || _bitmap == null) return;

            float x = e.Event.GetX();
            float y = e.Event.GetY();

            // Down only records the start point. Move and Up each draw a segment from the previous
            // point. Example: Down at (10,10), then Move to (20,15), draws the line from (10,10)
            // to (20,15) and makes (20,15) the new start.
            switch (e.Event.Action)
            {
                case MotionEventActions.Down:
                    _xPrev = x; _yPrev = y; break;
                case MotionEventActions.Up:
                case MotionEventActions.Move:
                    _canvas.DrawLine(_xPrev, _yPrev, x, y, _paint);
                    _podpis.SetImageBitmap(_bitmap);
                    _xPrev = x; _yPrev = y;
                    break;
            }
        }

        private async void Adapter_ItemClick(object sender, RecepcjaAdapterClickEventArgs e)
        {
            // An out-of-range position closes the dialog with a failed result.
            if (e.Position < 0 || e.Position >= ListaMeldunkow.Count)
            {
                _wynik = false; Dismiss(); return;
            }

            _wybranyMeldunek = ListaMeldunkow[e.Position];

            // Example: PozostalyLimit 50.00 and KwotaRachunku 80.00 shows the limit message
            // followed by "50.00" and closes with _wynik false.
            if (_wybranyMeldunek.PozostalyLimit < KwotaRachunku)
            {
                ShowAlert(Napisy.Singleton.Get(KodyNapisow.limit_exceeded.ToString()) + " " + _wybranyMeldunek.PozostalyLimit.ToString("F2"));
                _wynik = false; Dismiss(); return;
            }


            // Example: Ids "7|123" gives _rzlId 123. "7", or a non-numeric second part, leaves it
            // at 0 because TryParse writes 0 on failure, and the server check below is skipped.
            _rzlId = 0;
            if (!string.IsNullOrEmpty(_wybranyMeldunek.Ids))
            {
                var parts = _wybranyMeldunek.Ids.Split('|');
                if (parts.Length >= 2) long.TryParse(parts[1], out _rzlId);
            }

            if (_rzlId > 0)
            {
                try
                {
                    var dane = new SprawdzenieRZL { DSRID = Stale.Rachunek.DSR_ID, RZLID = _rzlId };
                    // A negative answer closes with the same limit message as the local check
                    // above.
                    if (!await RestApi.CzyMoznaDodacRachunekDoRZLzRestrykcjaDlaROW(dane))
                    {
                        ShowAlert(Napisy.Singleton.Get(KodyNapisow.limit_exceeded.ToString()) + " " + _wybranyMeldunek.PozostalyLimit.ToString("F2"));
                        _wynik = false; Dismiss(); return;
                    }
                }
                catch { ShowAlert(Napisy.Singleton.Get(KodyNapisow.comm_error.ToString())); _wynik = false; Dismiss(); return; }
            }

            try
            {
                var dane = new PrzeliczenieRachunku
                {
                    DSRID = Stale.Rachunek.DSR_ID,
                    FRBID = Stale.Rachunek.DSR_FRBID,
                    CzyWartoscUstalona = Stale.Rachunek.DSR_CzyWartoscUstalona,
                    WartoscUstalona = Stale.Rachunek.DSR_WartoscUstalona,
                    CzyNapiwek = CzyNapiwekWlaczony,
                    KwotaNapiwku = Stale.Rachunek.KwotaNapiwku,
                    FPLID = FPLID
                };
                // The server result becomes _wynik directly, so a false result is already the
                // failure outcome when the dialog closes.
                _wynik = await RestApi.PrzeliczRachunek(dane);
                if (!_wynik)
                {
                    ShowAlert(Napisy.Singleton.Get(KodyNapisow.comm_error.ToString()) + " " + PrezentacjaDecimal.PrezentujKwote(_wybranyMeldunek.PozostalyLimit));
                    Dismiss(); return;
                }
            }
            catch { ShowAlert(Napisy.Singleton.Get(KodyNapisow.comm_error.ToString())); _wynik = false; Dismiss(); return; }

            Stale.RZM_IDWybrane = _wybranyMeldunek.RZM_ID;

            // The list is narrowed to the chosen RZM_ID, and the click handler moves from the old
            // adapter to a new one built on the filtered list.
            _listaGosci.Enabled = false;
            _adapter.ItemClick -= Adapter_ItemClick;
            ListaMeldunkow = ListaMeldunkow.Where(x => x.RZM_ID == Stale.RZM_IDWybrane).ToList();
            _adapter = new RecepcjaAdapter(ListaMeldunkow);
            _adapter.ItemClick += Adapter_ItemClick;
            _listaGosci.SetAdapter(_adapter);

            _btnOk.Visibility = ViewStates.Visible;

            // inicjalizuj powierzchnię podpisu po tym jak widok uzyska wymiary
            InitSignatureSurfaceIfNeeded();
        }

        /// <summary>
        /// Runs after the OK confirmation. Pokoj joins the trimmed ZAS_Nazwa and Opis, e.g. "12 "
        /// and "Suite" give "12 - Suite". FPLID here comes from Stale.Rachunek, while the
        /// recalculation used this fragment's FPLID field. Only the DopiszHotel result decides
        /// _wynik; failures of the signature upload and WstepnyRachunek are swallowed. The finally
        /// block dismisses the dialog on every path.
        /// </summary>
        private async void KoncowkaPozytywna()
        {
            if (_wybranyMeldunek == null)
            {
                ShowAlert(Napisy.Singleton.Get(KodyNapisow.comm_error.ToString()));
                return;
            }

            bool wynik = false;
            try
            {
                var dane = new ZapisRachunkuDoHotelu
                {
                    Pokoj = (_wybranyMeldunek.ZAS_Nazwa ?? string.Empty).Trim() + " - " + (_wybranyMeldunek.Opis ?? string.Empty),
                    KONID = _wybranyMeldunek.RZN_KONID,
                    RZNID = _wybranyMeldunek.RZN_ID,
                    RZLID = _rzlId,
                    RZMID = _wybranyMeldunek.RZM_ID,
                    DSRID = Stale.Rachunek.DSR_ID,
                    FPLID = (byte)Stale.Rachunek.FPLID,
                    TZRID = TZRID
                };
                wynik = await RestApi.DopiszHotel(dane);
                if (!wynik)
                {
                    ShowAlert(Napisy.Singleton.Get(KodyNapisow.comm_error.ToString()));
                    _wynik = false; Dismiss(); return;
                }

                // Whatever bitmap the ImageView holds is sent, even an undrawn one. If the surface
                // was never created, the drawable is null and the upload is skipped.
                BitmapDrawable drawable = _podpis?.Drawable as BitmapDrawable;
                Bitmap bmp = drawable?.Bitmap;
                if (bmp != null)
                {
                    var podpis = new Podpis { DSRID = dane.DSRID };
                    using (MemoryStream stream = new MemoryStream())
                    {
                        bmp.Compress(Bitmap.CompressFormat.Png, 100, stream);
                        podpis.Dane = stream.ToArray();
                    }
                    try { await RestApi.DopiszPodpis(podpis); } catch { }
                }
                try { await RestApi.WstepnyRachunek(dane.DSRID); } catch { }

                _wynik = true;
            }
            catch
            {
                _wynik = false;
                ShowAlert(Napisy.Singleton.Get(KodyNapisow.comm_error.ToString()));
            }
            finally { Dismiss(); }
        }

        /// <summary>
        /// A non-cancelable alert with a single OK button; every error path above shows one and
        /// then dismisses this dialog.
        /// </summary>
        private void ShowAlert(string message)
        {
            var alert = new AlertDialog.Builder(Activity, Stale.CzySlepy ? Resource.Style.TabletDialog : 0);
            alert.SetMessage(message);
            alert.SetPositiveButton(Napisy.Singleton.Get(KodyNapisow.ok.ToString()), (_, __) => { });
            alert.SetCancelable(false);
            alert.Show();
        }

        public override void OnDestroyView()
        {
            // Detaches both handlers, then clears the image before recycling the bitmap. Nulling
            // the fields lets InitSignatureSurfaceIfNeeded build a fresh surface for any new view.
            base.OnDestroyView();

            try
            {
                if (_adapter != null) _adapter.ItemClick -= Adapter_ItemClick;
            }
            catch { }

            try
            {
                if (_podpis != null) _podpis.Touch -= Podpis_Touch;
            }
            catch { }

            try
            {
                if (_bitmap != null)
                {
                    // próbowanie zwolnienia
                    _podpis?.SetImageDrawable(null);
                    _canvas?.Dispose();
                    _bitmap?.Recycle();
                    _bitmap?.Dispose();
                }
            }
            catch { }

            _bitmap = null;
            _canvas = null;
            _paint = null;
        }
    }
}
