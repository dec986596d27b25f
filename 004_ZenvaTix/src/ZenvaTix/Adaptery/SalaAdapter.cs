/*
 * Shows one tile per Stolik entry, labelled with its UKS_Nazwa, and raises ItemClick with the view
 * and position on a tap. The flag passed to Ustaw is true when STO_UKSID equals Stale.SalaID at
 * bind time. A change of Stale.SalaID therefore appears only after the rows are rebound.
 */
using System;
using System.Collections.Generic;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using TelraLia;

namespace ZenvaTix
{
    /// <summary>
    /// Sale (układy stolików), po jednym stoliku z każdej; wybrana to Stale.SalaID.
    /// </summary>
    public class SalaAdapter : RecyclerView.Adapter
    {
        public event EventHandler<SalaClickEventArgs> ItemClick;

        private readonly List<Stolik> lista;

        public SalaAdapter(List<Stolik> dane)
        {
            // A null list becomes empty, giving zero tiles.
            lista = dane ?? new List<Stolik>();
        }

        public override int ItemCount => lista.Count;

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            return KafelekViewHolder.Utworz(parent, (v, position) => ItemClick?.Invoke(this, new SalaClickEventArgs { View = v, Position = position }));
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder viewHolder, int position)
        {
            try
            {
                var holder = viewHolder as KafelekViewHolder;
                var sala = lista[position];
                // Stale.SalaID is read on every bind, not stored in the adapter.
                holder.Ustaw(sala.UKS_Nazwa, sala.STO_UKSID == Stale.SalaID);
            }
            catch (Exception ex)
            {
                Logging.Error(this, ex, "OnBindViewHolder");
            }
        }
    }

    /// <summary>
    /// Position indexes the Stolik list, not a room id.
    /// </summary>
    public class SalaClickEventArgs : EventArgs
    {
        public View View { get; set; }
        public int Position { get; set; }
    }
}
