/*
 * Shows waiters as tiles named by OPR_NazwiskoIIMie from a list of Rachunek entries, and forwards
 * clicks as KelnerClickEventArgs. A tile is highlighted when its DSR_OPRID equals Stale.KelnerID.
 */
using System;
using System.Collections.Generic;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using TelraLia;

namespace ZenvaTix
{
    /// <summary>
    /// Kelnerzy z listy rachunków (filtr listy); wybrany to Stale.KelnerID, 0 = wszyscy.
    /// </summary>
    public class KelnerAdapter : RecyclerView.Adapter
    {
        public event EventHandler<KelnerClickEventArgs> ItemClick;

        /// <summary>
        /// One tile per Rachunek given; nothing here removes repeats, so the caller must pass one
        /// entry per waiter.
        /// </summary>
        private readonly List<Rachunek> lista;

        public KelnerAdapter(List<Rachunek> dane)
        {
            lista = dane ?? new List<Rachunek>();
        }

        public override int ItemCount => lista.Count;

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            return KafelekViewHolder.Utworz(parent, (v, position) => ItemClick?.Invoke(this, new KelnerClickEventArgs { View = v, Position = position }));
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder viewHolder, int position)
        {
            try
            {
                var holder = viewHolder as KafelekViewHolder;
                var kelner = lista[position];
                // The highlight is read while binding, so changing Stale.KelnerID needs a rebind
                // to show up.
                holder.Ustaw(kelner.OPR_NazwiskoIIMie, kelner.DSR_OPRID == Stale.KelnerID);
            }
            catch (Exception ex)
            {
                Logging.Error(this, ex, "OnBindViewHolder");
            }
        }
    }

    public class KelnerClickEventArgs : EventArgs
    {
        public View View { get; set; }
        public int Position { get; set; }
    }
}
