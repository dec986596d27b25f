/*
 * Shows OpisDoKuchni entries as tiles with their Opis text, none of them highlighted. Clicks are
 * forwarded as OpisClickEventArgs with the position, so the caller reads the chosen description
 * from its own list.
 */
using System;
using System.Collections.Generic;
using AndroidX.RecyclerView.Widget;
using TelraLia;

namespace ZenvaTix
{
    /// <summary>
    /// Opisy do kuchni do wyboru przy dopisywaniu opisu do linijki (ekran linijek).
    /// </summary>
    public class OpisAdapter : RecyclerView.Adapter
    {
        public event EventHandler<OpisClickEventArgs> ItemClick;

        /// <summary>
        /// Fixed at construction; a null list becomes empty, giving zero tiles.
        /// </summary>
        private readonly List<OpisDoKuchni> lista;

        public OpisAdapter(List<OpisDoKuchni> dane)
        {
            lista = dane ?? new List<OpisDoKuchni>();
        }

        public override int ItemCount => lista.Count;

        public override RecyclerView.ViewHolder OnCreateViewHolder(Android.Views.ViewGroup parent, int viewType)
        {
            return KafelekViewHolder.Utworz(parent, (v, position) => ItemClick?.Invoke(this, new OpisClickEventArgs { View = v, Position = position }));
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder viewHolder, int position)
        {
            // Passing false gives every tile the unselected colour.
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
}
