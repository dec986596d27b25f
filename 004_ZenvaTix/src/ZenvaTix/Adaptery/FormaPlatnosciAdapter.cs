/*
 * Shows FormaPlatnosci entries as KafelekViewHolder tiles and forwards clicks as
 * FormaPlatnosciClickEventArgs carrying the position. A tile is highlighted when the open
 * Stale.Rachunek holds its FPL_ID as either FPLID or DSR_FPLID2, so two tiles can be highlighted
 * at once. When there is no Rachunek, no tile is highlighted.
 */
using System;
using System.Collections.Generic;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using TelraLia;

namespace ZenvaTix
{
    /// <summary>
    /// Formy płatności na ekranie zamknięcia rachunku; wybrane to Stale.Rachunek.FPLID i DSR_FPLID2.
    /// </summary>
    public class FormaPlatnosciAdapter : RecyclerView.Adapter
    {
        public event EventHandler<FormaPlatnosciClickEventArgs> ItemClick;

        private readonly List<FormaPlatnosci> lista;

        public FormaPlatnosciAdapter(List<FormaPlatnosci> dane)
        {
            lista = dane ?? new List<FormaPlatnosci>();
        }

        public override int ItemCount => lista.Count;

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            return KafelekViewHolder.Utworz(parent, (v, position) => ItemClick?.Invoke(this, new FormaPlatnosciClickEventArgs { View = v, Position = position }));
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder viewHolder, int position)
        {
            try
            {
                var holder = viewHolder as KafelekViewHolder;
                var forma = lista[position];
                // Selection is worked out only during binding; after changing either payment id
                // the caller must notify the adapter for the highlights to change.
                holder.Ustaw(forma.FPL_Nazwa, Stale.Rachunek != null && (Stale.Rachunek.FPLID == forma.FPL_ID || Stale.Rachunek.DSR_FPLID2 == forma.FPL_ID));
            }
            catch (Exception ex)
            {
                Logging.Error(this, ex, "OnBindViewHolder");
            }
        }
    }
}
