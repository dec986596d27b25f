/*
 * Handles horizontal swipes on the rows of lines in Stale.Rachunek.Linijki. A right swipe raises a
 * line's quantity by one, and a left swipe lowers it by one or, at quantity 1 or less, asks
 * whether to remove the line, after first checking the user's rights in Stale.ListaUprawnien. The
 * swiped holder is matched to its line by DSL_ID, changes go through RestApi, and the adapter
 * captured in GetMovementFlags is told to rebind the row or recalculate. Removal runs as a chain:
 * a confirm dialog, then PytanieOPowodStorna, then ObiektPytaniaOPowod_Koniec, which deletes the
 * line on the server and in the list. While a row slides, OnChildDraw paints a coloured strip with
 * an icon behind it.
 */
using System;
using System.Linq;
using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using AndroidX.Core.App;
using AndroidX.Core.Content;
using AndroidX.RecyclerView.Widget;
using TelraLia;
using Xamarin.Essentials;

namespace ZenvaTix
{
    public class SwipeLineCallback : ItemTouchHelper.SimpleCallback
    {
        private readonly Android.Content.Context _ctx;
        private readonly Android.App.Activity _activity;

        /// <summary>
        /// Set in GetMovementFlags and null until that first call. Every Safe* helper and the
        /// no-access dialog skip the adapter while it is null.
        /// </summary>
        private RachunekLinijkaAdapter _adapter;

        /// <summary>
        /// Either icon may be null if loading failed. OnChildDraw then draws only the coloured
        /// strip.
        /// </summary>
        private Drawable _iconAdd;
        private Drawable _iconDelete;
        /// <summary>
        /// A single drawable is reused for both directions and recoloured and resized on every draw
        /// call.
        /// </summary>
        private ColorDrawable _background;

        /// <summary>
        /// No drag directions are given and both horizontal swipe directions are enabled, which is
        /// why OnMove never reorders.
        /// </summary>
        public SwipeLineCallback(Android.Content.Context ctx, Android.App.Activity activity)
            : base(0, ItemTouchHelper.Right | ItemTouchHelper.Left)
        {
            _ctx = ctx;
            _activity = activity;

            try
            {
                _iconAdd = ContextCompat.GetDrawable(_ctx, Resource.Drawable.ikona_zwieksz_bialy20);
                _iconDelete = ContextCompat.GetDrawable(_ctx, Resource.Drawable.ikona_skasuj_bialy);
                _background = new ColorDrawable(Color.Transparent);
            }
            catch (Exception ex)
            {
                _iconAdd = null;
                _iconDelete = null;
                _background = new ColorDrawable(Color.Transparent);
            }
        }

        public override bool OnMove(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder, RecyclerView.ViewHolder target)
        {
            return false;
        }

        /// <summary>
        /// ItemTouchHelper asks for movement flags before it starts a swipe, so refreshing _adapter
        /// here gives OnSwiped the adapter currently attached to the list. The returned flags are
        /// the ones given to the base constructor.
        /// </summary>
        public override int GetMovementFlags(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder)
        {
            try
            {
                _adapter = (recyclerView?.GetAdapter()) as RachunekLinijkaAdapter;
            }
            catch (Exception ex)
            {
                _adapter = null;
            }
            return base.GetMovementFlags(recyclerView, viewHolder);
        }

        /// <summary>
        /// After a swipe, ItemTouchHelper leaves the row moved out of view, so the branches finish
        /// by notifying the adapter to rebind the row and bring it back. Because the method is
        /// async void, every await returns here, and exceptions are caught inside rather than
        /// passed to the caller.
        /// </summary>
        public override async void OnSwiped(RecyclerView.ViewHolder viewHolder, int direction)
        {
            try
            {
                var linijkaVH = viewHolder as LinijkaViewHolder;
                if (linijkaVH == null)
                {
                    SafeNotifyReset(viewHolder);
                    return;
                }

                // The visual position is captured before any await, because the holder may be
                // rebound later. The list index is found separately by DSL_ID, since the data list
                // and the adapter positions are matched only through the id.
                int visualPos = linijkaVH.AdapterPosition;
                long DSLID = linijkaVH.DSLID;
                int pos = Stale.Rachunek.Linijki.FindIndex(l => l.DSL_ID == DSLID);

                if (!IsValidLineIndex(pos))
                {
                    SafeNotifyReset(viewHolder);
                    return;
                }

                if (direction == ItemTouchHelper.Left)
                {
                    try
                    {
                        var line = Stale.Rachunek.Linijki[pos];

                        // A line at quantity 1 or less is offered for removal instead of being
                        // lowered toward zero.
                        if (line.DSL_Ilosc <= 1)
                        {
                            bool czyZamowione = false;
                            try
                            {
                                // If the check fails, the line is treated as ordered, so the right
                                // ZamowieniaUsuwaniePozycji is required instead of
                                // ZamowieniaUsuwaniePozycjiNiezamowionej.
                                czyZamowione = await RestApi.CzyJestZamowione(line.DSL_ID, 0);
                            }
                            catch (Exception)
                            {
                                czyZamowione = true;
                            }
                            bool maUprawneniaDoUsunieciaPozycji = MaUprawnienie(czyZamowione ? EnumUprawnienia.ZamowieniaUsuwaniePozycji : EnumUprawnienia.ZamowieniaUsuwaniePozycjiNiezamowionej);
                            if (maUprawneniaDoUsunieciaPozycji)
                            {
                                try
                                {
                                    var builder = new Android.App.AlertDialog.Builder(_ctx);
                                    builder.SetMessage(Napisy.Singleton.Get("ask_storno_line"))
                                    .SetPositiveButton(Napisy.Singleton.Get("yes"), delegate
                                    {
                                        try
                                        {
                                            // The index is looked up again inside the dialog
                                            // callback because the list may have changed while the
                                            // dialog was open. If the line is gone, the code only
                                            // recalculates.
                                            if ((pos = Stale.Rachunek.Linijki.FindIndex(l => l.DSL_ID == DSLID)) >= 0)
                                            {
                                                var linijka = Stale.Rachunek.Linijki[pos];
                                                var obiektPytaniaOPowod = new PytanieOPowodStorna();
                                                // A new question object and subscription are created
                                                // for each confirmation. The actual removal happens
                                                // later in ObiektPytaniaOPowod_Koniec.
                                                obiektPytaniaOPowod.Koniec += ObiektPytaniaOPowod_Koniec;
                                                obiektPytaniaOPowod.PodajPowodStorna((AndroidX.Fragment.App.FragmentActivity)_activity, linijka.DSL_ID, 0, czyZamowione);
                                            }
                                            else
                                            {
                                                SafePrzelicz();
                                            }
                                        }
                                        catch (Exception)
                                        {
                                            SafePrzelicz();
                                        }
                                    })
                                    .SetNegativeButton(Napisy.Singleton.Get("no"), delegate
                                    {
                                        // Answering no rebinds the row, which slides it back into
                                        // place.
                                        SafeNotifyChanged(visualPos);
                                    })
                                    .SetCancelable(false)
                                    .Show();
                                }
                                catch (Exception ex)
                                {
                                    SafeNotifyChanged(visualPos);
                                }
                            }
                            else
                            {
                                PokazBrakDostepu();
                                SafeNotifyReset(viewHolder);
                            }
                        }
                        else
                        {
                            // Which right is needed depends on whether the line is already ordered
                            // (DSL_CzyZamowiony).
                            bool maUprawneniaDoZmniejszania = line.DSL_CzyZamowiony ? MaUprawnienie(EnumUprawnienia.ZmianaIlosciZmniejszanie_WZamowieniu) : MaUprawnienie(EnumUprawnienia.ZmianaIlosciZmniejszanie_NieWZamowieniu);
                            if (maUprawneniaDoZmniejszania)
                            {
                                try
                                {
                                    // The quantity is changed on the local line object before it
                                    // is sent, so ZmienIlosc receives the new value. For example,
                                    // a quantity of 3 goes out as 2.
                                    line.Add(-1);
                                    var wykonaj = await RestApi.ZmienIlosc(line);
                                    if (!wykonaj.Wynik)
                                    {
                                        PokazInfo(Napisy.Singleton.Get("quantity_change_error") + " " + wykonaj.OpisBledu);
                                    }
                                    SafeNotifyChanged(visualPos);
                                    SafePrzelicz();
                                }
                                catch (Exception ex)
                                {
                                    SafeNotifyChanged(visualPos);
                                }
                            }
                            else
                            {
                                // Without the right, the row is only reset, with no message,
                                // unlike the increase path.
                                SafeNotifyReset(viewHolder);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        SafeNotifyReset(viewHolder);
                    }
                }
                else if (direction == ItemTouchHelper.Right)
                {
                    try
                    {
                        var line = Stale.Rachunek.Linijki[pos];

                        bool maUprawneniaDoZwiekszania = line.DSL_CzyZamowiony ? MaUprawnienie(EnumUprawnienia.ZmianaIlosciPoZamowieniu) : MaUprawnienie(EnumUprawnienia.ZmianaIlosciPrzedZamowieniem);
                        if (maUprawneniaDoZwiekszania)
                        {
                            try
                            {
                                // A non-null result marks an article whose stock is checked before
                                // increasing. This check needs the app to be online, and a missing
                                // connection or a stock of zero or less stops the increase with a
                                // message.
                                var art = Stale.DaneArtykuluDlaGarmazerki(line.DSL_ARTID);
                                if (art != null)
                                {
                                    bool jestOnline = false;
                                    try { jestOnline = await RestApi.IsOnline(); } catch (Exception) { jestOnline = false; }
                                    if (!jestOnline)
                                    {
                                        PokazInfo(Napisy.Singleton.Get("counted_atricles_only_online"));
                                        SafeNotifyChanged(visualPos);
                                        return;
                                    }
                                    decimal stan = decimal.Zero;
                                    try
                                    {
                                        // A failed stock query counts as zero stock, which blocks
                                        // the increase.
                                        stan = await RestApi.ArtGarmaz(art.SXA_ARTID);
                                    }
                                    catch (Exception) { stan = decimal.Zero; }
                                    if (stan <= decimal.Zero)
                                    {
                                        PokazInfo(Napisy.Singleton.Get("stock_empty"));
                                        SafeNotifyChanged(visualPos);
                                        return;
                                    }
                                }
                            }
                            catch (Exception) { }
                            try
                            {
                                
                                line.Add(1);
                                var wykonaj = await RestApi.ZmienIlosc(line);
                                if (!wykonaj.Wynik)
                                {
                                    PokazInfo(Napisy.Singleton.Get("quantity_change_error") + " " + wykonaj.OpisBledu);
                                }
                                SafePrzelicz();
                            }
                            catch (Exception ex)
                            {
                            }
                        }
                        else
                        {
                            PokazBrakDostepu();
                        }
                        // Reached after both the allowed and the denied paths, so the row is
                        // rebound in either case.
                        SafeNotifyChanged(visualPos);
                    }
                    catch (Exception ex)
                    {
                        SafeNotifyReset(viewHolder);
                    }
                }
            }
            catch (Exception ex)
            {
                SafeNotifyReset(viewHolder);
            }
        }

        /// <summary>
        /// Runs when the reason dialog finishes. A non-zero Wartosc from UsunLinijke is taken as
        /// success, and the first line with a matching DSL_ID is then removed from the local list.
        /// The adapter recalculates whether or not anything was removed.
        /// </summary>
        private async void ObiektPytaniaOPowod_Koniec(object sender, PowodStornaEventArgs e)
        {
            try
            {
                var wykonaj = await RestApi.UsunLinijke(e.DSLID, e.PowodStorna);
                if (wykonaj.Wartosc != 0)
                {
                    try
                    {
                        int _pos = -1;
                        for (int i = 0; i < Stale.Rachunek.Linijki.Count; i++)
                        {
                            if (Stale.Rachunek.Linijki[i].DSL_ID == e.DSLID)
                            {
                                _pos = i;
                                break;
                            }
                        }
                        if (_pos >= 0)
                        {
                            Stale.Rachunek.Linijki.RemoveAt(_pos);
                        }
                    }
                    catch (Exception) { }
                }
                SafePrzelicz();
            }
            catch (Exception ex)
            {
                SafePrzelicz();
            }
        }

        /// <summary>
        /// The base call moves the row by dX. The strip and icon are then drawn on the canvas in
        /// the area the row has uncovered.
        /// </summary>
        public override void OnChildDraw(Canvas c, RecyclerView recyclerView,
                                         RecyclerView.ViewHolder viewHolder,
                                         float dX, float dY, int actionState,
                                         bool isCurrentlyActive)
        {
            base.OnChildDraw(c, recyclerView, viewHolder, dX, dY, actionState, isCurrentlyActive);

            try
            {
                View item = viewHolder.ItemView;
                if (item == null) return;

                // The strip extends 20 px past the row's moving edge so that no gap shows between
                // the two.
                int padding = 20;

                if (dX > 0)
                {
                    _background.Color = Color.Green;
                    // Right swipe: the strip runs from the row's left edge to 20 px beyond the
                    // offset. For example, Left 0 and dX 100 give 0 to 120.
                    _background.SetBounds(item.Left, item.Top, item.Left + (int)dX + padding, item.Bottom);

                    if (_iconAdd != null)
                    {
                        int intrinsicW = _iconAdd.IntrinsicWidth;
                        int intrinsicH = _iconAdd.IntrinsicHeight;
                        // The icon is centred vertically, and the same margin is used from the
                        // left edge. For example, a row height of 120 and an icon height of 48
                        // give a margin of 36, so the icon sits 36 to 84 px in from the top and
                        // left edges.
                        int iconMargin = (item.Height - intrinsicH) / 2;
                        int left = item.Left + iconMargin;
                        int right = left + intrinsicW;
                        int top = item.Top + iconMargin;
                        int bottom = top + intrinsicH;

                        _iconAdd.SetBounds(left, top, right, bottom);
                    }

                    _background.Draw(c);
                    if (_iconAdd != null) _iconAdd.Draw(c);
                }
                else if (dX < 0)
                {
                    _background.Color = Color.Red;
                    // Left swipe: dX is negative, so the strip runs from 20 px before the row's
                    // shifted right edge to its original right edge. For example, Right 1080 and
                    // dX -100 give 960 to 1080.
                    _background.SetBounds(item.Right + (int)dX - padding, item.Top, item.Right, item.Bottom);

                    if (_iconDelete != null)
                    {
                        int intrinsicW = _iconDelete.IntrinsicWidth;
                        int intrinsicH = _iconDelete.IntrinsicHeight;
                        int iconMargin = (item.Height - intrinsicH) / 2;
                        // The delete icon mirrors the add icon, placed one vertical margin in from
                        // the right edge.
                        int right = item.Right - iconMargin;
                        int left = right - intrinsicW;
                        int top = item.Top + iconMargin;
                        int bottom = top + intrinsicH;

                        _iconDelete.SetBounds(left, top, right, bottom);
                    }

                    _background.Draw(c);
                    if (_iconDelete != null) _iconDelete.Draw(c);
                }
                else
                {
                    // With no offset, nothing is drawn and the shared drawable is cleared.
                    _background.Color = Color.Transparent;
                    _background.SetBounds(0, 0, 0, 0);
                }
            }
            catch (Exception ex)
            {
                // ignoruj chwilowe wyjątki geometrii
            }
        }

        // --- Helpers ---

        private bool IsValidLineIndex(int idx)
        {
            try
            {
                // Returns false when there is no bill or line list, or when the index is out of
                // range, including the -1 that FindIndex returns for a missing DSL_ID.
                if (Stale.Rachunek == null || Stale.Rachunek.Linijki == null) return false;
                if (idx < 0 || idx >= Stale.Rachunek.Linijki.Count) return false;
                return true;

            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Returns true only if the first non-null entry with a matching Nr has strength Dostep or
        /// PelnyDostep. Later entries with the same Nr are never looked at, and a missing list or
        /// no matching entry means no right.
        /// </summary>
        private bool MaUprawnienie(EnumUprawnienia nr)
        {
            try
            {
                if (Stale.ListaUprawnien == null) return false;
                for (int i = 0; i < Stale.ListaUprawnien.Count; i++)
                {
                    var p = Stale.ListaUprawnien[i];
                    if (p == null) continue;
                    if (p.Nr == nr)
                    {
                        return p.Moc == EnumMocUprawnien.Dostep || p.Moc == EnumMocUprawnien.PelnyDostep;
                    }
                }
                return false;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        private void PokazInfo(string msg)
        {
            try
            {
                var builder = new Android.App.AlertDialog.Builder(_activity);
                builder.SetMessage(msg)
                       .SetPositiveButton(Napisy.Singleton.Get("ok"), delegate { })
                       .SetCancelable(false)
                       .Show();
            }
            catch (Exception) { }
        }

        private void PokazBrakDostepu()
        {
            try
            {
                // Pressing OK redraws the whole list, so a row left swiped out of view returns.
                var builder = new Android.App.AlertDialog.Builder(_ctx);
                builder.SetMessage(Napisy.Singleton.Get("no_access"))
                       .SetPositiveButton(Napisy.Singleton.Get("ok"), delegate
                       {
                           try { if (_adapter != null) _adapter.NotifyDataSetChanged(); } catch (Exception) { }
                       })
                       .SetCancelable(false)
                       .Show();
            }
            catch (Exception ex)
            {
            }
        }

        private void SafePrzelicz()
        {
            try
            {
                // Przelicz is run on the adapter captured in GetMovementFlags.
                if (_adapter != null) _adapter.Przelicz();
            }
            catch (Exception ex)
            {
            }
        }

        private void SafeNotifyChanged(int visualPos)
        {
            try
            {
                // NoPosition is skipped because the row is no longer bound, so there is nothing to
                // rebind.
                if (_adapter != null && visualPos != RecyclerView.NoPosition)
                {
                    _adapter.NotifyItemChanged(visualPos);
                }
            }
            catch (Exception ex)
            {
            }
        }

        private void SafeNotifyReset(RecyclerView.ViewHolder vh)
        {
            try
            {
                // Uses the holder's current position and falls back to a full redraw when it is
                // unknown.
                int pos = vh != null ? vh.AdapterPosition : RecyclerView.NoPosition;
                if (_adapter != null)
                {
                    if (pos != RecyclerView.NoPosition) _adapter.NotifyItemChanged(pos);
                    else _adapter.NotifyDataSetChanged();
                }
            }
            catch (Exception ex)
            {
            }
        }
    }

    /// <summary>
    /// Pairs an integer id with a string Wartosc. The parameterless constructor gives 0 and an
    /// empty string.
    /// </summary>
    public class DanaKonfiguracyjna
    {
        private int m_id = 0;
        public int id { get => m_id; set => m_id = value; }

        public string Wartosc { get => m_Wartosc; set => m_Wartosc = value; }
        private string m_Wartosc = string.Empty;

        public DanaKonfiguracyjna()
        {
            id = 0;
            Wartosc = string.Empty;
        }

        public DanaKonfiguracyjna(int p_id, string p_Wartosc)
        {
            id = p_id;
            // The value is trimmed, so p_Wartosc must not be null, or Trim throws a
            // NullReferenceException.
            Wartosc = p_Wartosc.Trim();
        }
    }
}
