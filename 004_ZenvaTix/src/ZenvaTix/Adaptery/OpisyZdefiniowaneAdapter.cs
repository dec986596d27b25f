/*
 * Shows predefined OpisDoKuchni descriptions as tiles with no highlight. Clicks are forwarded as
 * OpisyZdefiniowaneAdapterClickEventArgs carrying the position, from which the caller takes the
 * chosen description.
 */
using System;
using System.Collections.Generic;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using TelraLia;

namespace ZenvaTix
{
    /// <summary>
    /// Zdefiniowane opisy do kuchni w menu linijki; wybrany trafia do pola opisu.
    /// </summary>
    public class OpisyZdefiniowaneAdapter : RecyclerView.Adapter
    {
        public event EventHandler<OpisyZdefiniowaneAdapterClickEventArgs> ItemClick;

        /// <summary>
        /// Fixed at construction; a null list becomes empty, giving zero tiles.
        /// </summary>
        private readonly List<OpisDoKuchni> lista;

        public OpisyZdefiniowaneAdapter(List<OpisDoKuchni> dane)
        {
            lista = dane ?? new List<OpisDoKuchni>();
        }

        public override int ItemCount => lista.Count;

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            return KafelekViewHolder.Utworz(parent, (v, position) => ItemClick?.Invoke(this, new OpisyZdefiniowaneAdapterClickEventArgs { View = v, Position = position }));
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder viewHolder, int position)
        {
            // A failure while binding, such as a null holder or index out of range, is only
            // logged.
            try
            {
                (viewHolder as KafelekViewHolder).Ustaw(lista[position].Opis, false);
            }
            catch (Exception ex)
            {
                Logging.Error(this, ex, "OnBindViewHolder");
            }
        }
    }

    /// <summary>
    /// Click data for a description tile: the tile view and its adapter position, which indexes the
    /// caller's list.
    /// </summary>
    public class OpisyZdefiniowaneAdapterClickEventArgs : EventArgs
    {
        public View View { get; set; }
        public int Position { get; set; }
    }
}
