/*
 * Shows one tile per table, labelled with STO_Skrot, and raises ItemClick with the view and
 * position on a tap. The flag passed to Ustaw compares each table's STO_ID with the current
 * Stale.Rachunek. A change of that bill's table shows only after the rows are rebound.
 */
using System;
using System.Collections.Generic;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using TelraLia;

namespace ZenvaTix
{
    /// <summary>
    /// Stoliki wybranej sali przy otwieraniu rachunku; wybrany to Stale.Rachunek.STO_ID.
    /// </summary>
    public class StolikiAdapter : RecyclerView.Adapter
    {
        public event EventHandler<StolikiClickEventArgs> ItemClick;

        private readonly List<Stolik> lista;

        public StolikiAdapter(List<Stolik> dane)
        {
            // A null list becomes empty, giving zero tiles.
            lista = dane ?? new List<Stolik>();
        }

        public override int ItemCount => lista.Count;

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            return KafelekViewHolder.Utworz(parent, (v, position) => ItemClick?.Invoke(this, new StolikiClickEventArgs { View = v, Position = position }));
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder viewHolder, int position)
        {
            try
            {
                var holder = viewHolder as KafelekViewHolder;
                var stolik = lista[position];
                // With no current bill the flag is false for every table; the null check comes
                // first so STO_ID is never read from null.
                holder.Ustaw(stolik.STO_Skrot, Stale.Rachunek != null && Stale.Rachunek.STO_ID == stolik.STO_ID);
            }
            catch (Exception ex)
            {
                Logging.Error(this, ex, "OnBindViewHolder");
            }
        }
    }

    /// <summary>
    /// Position indexes the table list passed to the constructor.
    /// </summary>
    public class StolikiClickEventArgs : EventArgs
    {
        public View View { get; set; }
        public int Position { get; set; }
    }
}
