/*
 * Shows Rabat entries as tiles named by FRB_Nazwa, none of them highlighted. Clicks are forwarded
 * as RabatClickEventArgs carrying the position, which the caller uses to pick the discount from
 * its own list.
 */
using System;
using System.Collections.Generic;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using TelraLia;

namespace ZenvaTix
{
    /// <summary>
    /// Rabaty i napiwki do wyboru (napiwki rachunku, rabat rachunku przy zamknięciu, rabat linijki).
    /// </summary>
    public class RabatAdapter : RecyclerView.Adapter
    {
        public event EventHandler<RabatClickEventArgs> ItemClick;

        /// <summary>
        /// Fixed at construction; a null list becomes empty, giving zero tiles.
        /// </summary>
        private readonly List<Rabat> lista;

        public RabatAdapter(List<Rabat> dane)
        {
            lista = dane ?? new List<Rabat>();
        }

        public override int ItemCount => lista.Count;

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            return KafelekViewHolder.Utworz(parent, (v, position) => ItemClick?.Invoke(this, new RabatClickEventArgs { View = v, Position = position }));
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder viewHolder, int position)
        {
            try
            {
                var holder = viewHolder as KafelekViewHolder;
                // No selection is shown; every tile uses the unselected colour.
                holder.Ustaw(lista[position].FRB_Nazwa, false);
            }
            catch (Exception ex)
            {
                Logging.Error(this, ex, "OnBindViewHolder");
            }
        }
    }

    /// <summary>
    /// Click data for a discount tile: the tile view and its adapter position.
    /// </summary>
    public class RabatClickEventArgs : EventArgs
    {
        public View View { get; set; }
        public int Position { get; set; }
    }
}
