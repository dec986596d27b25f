using System;
using System.Linq;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using AndroidX.Core.Content;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using TelraLia;
using ZenvaTix.Fragments;

namespace ZenvaTix
{
    /// <summary>
    /// Przesunięcie składnika zestawu na liście składników (SublinesFragment): w lewo usuwa składnik
    /// (domyślny zostaje oznaczony do usunięcia, dodany traci jedną sztukę), w prawo przywraca usunięty
    /// albo dodaje kolejną sztukę dodanego, w granicach grupy modyfikacji.
    /// </summary>
    public class SwipeSubLineCallback : ItemTouchHelper.SimpleCallback
    {
        private readonly Android.Content.Context _ctx;
        private readonly FragmentActivity _activity;

        private RecyclerView.Adapter _adapter;

        private Drawable _iconAdd;
        private Drawable _iconDelete;
        private ColorDrawable _background;

        public SwipeSubLineCallback(Android.Content.Context ctx, FragmentActivity activity)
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
            catch (Exception)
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
                if (Stale.Rachunek?.Linijki == null || idx < 0 || idx >= Stale.Rachunek.Linijki.Count)
                {
                    SafeNotifyReset();
                    return;
                }

                Linijka lin = Stale.Rachunek.Linijki[idx];
                int pos = viewHolder.AdapterPosition;
                if (lin.sublines == null || pos < 0 || pos >= lin.sublines.Count)
                {
                    SafeNotifyReset();
                    return;
                }

                Subline sub = lin.sublines[pos];

                if (direction == ItemTouchHelper.Left)
                {
                    if (sub.Operacja == EnumRodzajPodlinijkiZestawu.Domyslna)
                    {
                        sub.Operacja = EnumRodzajPodlinijkiZestawu.EdytuPoprzednia;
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
                    if (sub.Operacja == EnumRodzajPodlinijkiZestawu.EdytuPoprzednia || sub.Operacja == EnumRodzajPodlinijkiZestawu.DodajOczekujaca)
                    {
                        GrupaModyfikacji grupa = Stale.Zgm.FirstOrDefault(g => g.ZGM_ID == sub.ZGM_ID && g.ART_ID == lin.DSL_ARTID);
                        decimal wybrane = lin.sublines
                            .Where(x => x.ZGM_ID == sub.ZGM_ID && x.Operacja != EnumRodzajPodlinijkiZestawu.EdytuPoprzednia)
                            .Sum(x => x.DSL_Ilosc);

                        if (grupa != null && wybrane + (sub.Operacja == EnumRodzajPodlinijkiZestawu.EdytuPoprzednia ? sub.DSL_Ilosc : 1) > grupa.ZGM_MaxIloscDoWybrania)
                        {
                            PokazInfo(Napisy.Singleton.Get("ingrediends_max_qty"));
                        }
                        else if (sub.Operacja == EnumRodzajPodlinijkiZestawu.EdytuPoprzednia)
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
                SublinesFragment f = _activity?.SupportFragmentManager.FindFragmentById(Resource.Id.frameProgress) as SublinesFragment;
                if (f != null)
                {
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

                int padding = 20;
                Drawable icon = dX > 0 ? _iconAdd : _iconDelete;

                if (dX > 0)
                {
                    _background.Color = Color.Green;
                    _background.SetBounds(item.Left, item.Top, item.Left + (int)dX + padding, item.Bottom);
                }
                else if (dX < 0)
                {
                    _background.Color = Color.Red;
                    _background.SetBounds(item.Right + (int)dX - padding, item.Top, item.Right, item.Bottom);
                }
                else
                {
                    _background.Color = Color.Transparent;
                    _background.SetBounds(0, 0, 0, 0);
                    return;
                }

                if (icon != null)
                {
                    int iconMargin = (item.Height - icon.IntrinsicHeight) / 2;
                    int left = dX > 0 ? item.Left + iconMargin : item.Right - iconMargin - icon.IntrinsicWidth;
                    int top = item.Top + iconMargin;
                    icon.SetBounds(left, top, left + icon.IntrinsicWidth, top + icon.IntrinsicHeight);
                }

                _background.Draw(c);
                icon?.Draw(c);
            }
            catch (Exception)
            {
                // ignoruj chwilowe wyjątki geometrii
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
