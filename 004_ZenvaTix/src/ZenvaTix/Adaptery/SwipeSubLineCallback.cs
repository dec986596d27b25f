/*
 * Edits the components of the active line on a swipe. The line is taken from
 * Stale.Rachunek.Linijki at index Stale.AktywnaLinijka + Stale.AktualnaCzescPizzy, and the Subline
 * at the swiped adapter position. GetMovementFlags stores the RecyclerView's adapter, which
 * OnSwiped later refreshes. Every path through OnSwiped ends in SafeNotifyReset, including early
 * exits and errors, so the swiped row is redrawn. After a handled swipe, a SublinesFragment found
 * in frameProgress refreshes its groups and recalculates the set.
 */
using System;
using System.Linq;
using Android.Views;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using TelraLia;
using ZenvaTix.Fragments;

namespace ZenvaTix
{
    /// <summary>
    /// Przesunięcie składnika zestawu na liście składników (SublinesFragment): w lewo usuwa składnik
    /// (domyślny zostaje oznaczony do usunięcia, dodany traci jedną sztukę), w prawo przywraca usunięty
    /// albo dodaje kolejną sztukę dodanego, w granicach grupy modyfikacji. Tło i ikony rysuje SwipeLineCallback.
    /// </summary>
    public class SwipeSubLineCallback : SwipeLineCallback
    {
        private readonly FragmentActivity _activity;

        /// <summary>
        /// Null until GetMovementFlags has run; while null, the resets do nothing.
        /// </summary>
        private RecyclerView.Adapter _adapter;

        public SwipeSubLineCallback(Android.Content.Context ctx, FragmentActivity activity)
            : base(ctx, activity)
        {
            _activity = activity;
        }

        public override int GetMovementFlags(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder)
        {
            _adapter = recyclerView?.GetAdapter();
            return base.GetMovementFlags(recyclerView, viewHolder);
        }

        public override void OnSwiped(RecyclerView.ViewHolder viewHolder, int direction)
        {
            try
            {
                int idx = Stale.AktywnaLinijka + Stale.AktualnaCzescPizzy;
                // A missing bill or line list, or an index out of range, only redraws the list and
                // changes nothing.
                if (Stale.Rachunek?.Linijki == null || idx < 0 || idx >= Stale.Rachunek.Linijki.Count)
                {
                    SafeNotifyReset();
                    return;
                }

                Linijka lin = Stale.Rachunek.Linijki[idx];
                // The position is checked against this line's sublines, so a stale or -1 position
                // also just redraws.
                int pos = viewHolder.AdapterPosition;
                if (lin.sublines == null || pos < 0 || pos >= lin.sublines.Count)
                {
                    SafeNotifyReset();
                    return;
                }

                Subline sub = lin.sublines[pos];

                if (direction == ItemTouchHelper.Left)
                {
                    // Left on a default part keeps the row but marks it Usuwany; left on an added
                    // part calls Add(-1) when more than one remains, otherwise removes the row.
                    // Other operations are left unchanged.
                    if (sub.Operacja == EnumRodzajPodlinijkiZestawu.Domyslna)
                    {
                        sub.Operacja = EnumRodzajPodlinijkiZestawu.Usuwany;
                    }
                    else if (sub.Operacja == EnumRodzajPodlinijkiZestawu.DodajOczekujaca)
                    {
                        if (sub.DSL_Ilosc > 1)
                            sub.Add(-1);
                        else
                            lin.sublines.RemoveAt(pos);
                    }
                }
                else if (direction == ItemTouchHelper.Right)
                {
                    // Right acts only on removed or added parts; a default part is unchanged.
                    if (sub.Operacja == EnumRodzajPodlinijkiZestawu.Usuwany || sub.Operacja == EnumRodzajPodlinijkiZestawu.DodajOczekujaca)
                    {
                        // The limit group must match both the part's ZGM_ID and the line's
                        // article; with no match the limit check is skipped.
                        GrupaModyfikacji grupa = Stale.Zgm.FirstOrDefault(g => g.ZGM_ID == sub.ZGM_ID && g.ART_ID == lin.DSL_ARTID);
                        // Counts quantities already chosen in the same group, leaving out removed
                        // parts, so an added row counts itself.
                        decimal wybrane = lin.sublines
                            .Where(x => x.ZGM_ID == sub.ZGM_ID && x.Operacja != EnumRodzajPodlinijkiZestawu.Usuwany)
                            .Sum(x => x.DSL_Ilosc);

                        // Restoring adds the row's full quantity and adding adds 1. With a maximum
                        // of 3 and 2 chosen, restoring a removed row of 2 gives 4 > 3, which shows
                        // the message and changes nothing; adding one to an added row gives 3,
                        // which is allowed.
                        if (grupa != null && wybrane + (sub.Operacja == EnumRodzajPodlinijkiZestawu.Usuwany ? sub.DSL_Ilosc : 1) > grupa.ZGM_MaxIloscDoWybrania)
                        {
                            PokazInfo(Napisy.Singleton.Get("ingrediends_max_qty"));
                        }
                        else if (sub.Operacja == EnumRodzajPodlinijkiZestawu.Usuwany)
                        {
                            sub.Operacja = EnumRodzajPodlinijkiZestawu.Domyslna;
                        }
                        else
                        {
                            sub.Add(1);
                        }
                    }
                }

                SafeNotifyReset();
                // Any other fragment in frameProgress casts to null and is skipped.
                SublinesFragment f = _activity?.SupportFragmentManager.FindFragmentById(Resource.Id.frameProgress) as SublinesFragment;
                if (f != null)
                {
                    // Called in this order after every handled swipe, even when nothing changed.
                    f.refreshZgm();
                    f.PrzeliczZestaw();
                }
            }
            catch (Exception ex)
            {
                Logging.Error(this, ex, "OnSwiped");
                SafeNotifyReset();
            }
        }

        private void PokazInfo(string msg)
        {
            try
            {
                // The dialog cannot be cancelled, so only OK closes it; any failure to show it is
                // swallowed.
                var builder = new Android.App.AlertDialog.Builder(_activity);
                builder.SetMessage(msg)
                       .SetPositiveButton(Napisy.Singleton.Get("ok"), delegate { })
                       .SetCancelable(false)
                       .Show();
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Exceptions from the refresh are swallowed so they cannot escape a swipe or the catch
        /// block.
        /// </summary>
        private void SafeNotifyReset()
        {
            try
            {
                _adapter?.NotifyDataSetChanged();
            }
            catch (Exception) { }
        }
    }
}
