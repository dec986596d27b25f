/*
 * Shows one tile per closing type, labelled with TZR_Nazwa, and raises ItemClick with the view and
 * position on a tap. The flag passed to Ustaw compares each type's TZR_ID with the current
 * Stale.Rachunek. Changing the bill's TZR_ID shows only after the rows are rebound.
 */
using System;
using System.Collections.Generic;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using TelraLia;

namespace ZenvaTix
{
    /// <summary>
    /// Typy zamknięcia rachunku (paragon, faktura, ...) na ekranie zamknięcia; wybrany to Stale.Rachunek.TZR_ID.
    /// </summary>
    public class TypZamknieciaAdapter : RecyclerView.Adapter
    {
        public event EventHandler<TypZamknieciaClickEventArgs> ItemClick;

        private readonly List<TypZamkniecia> lista;

        public TypZamknieciaAdapter(List<TypZamkniecia> dane)
        {
            // A null list becomes empty, giving zero tiles.
            lista = dane ?? new List<TypZamkniecia>();
        }

        public override int ItemCount => lista.Count;

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            return KafelekViewHolder.Utworz(parent, (v, position) => ItemClick?.Invoke(this, new TypZamknieciaClickEventArgs { View = v, Position = position }));
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder viewHolder, int position)
        {
            try
            {
                var holder = viewHolder as KafelekViewHolder;
                var typ = lista[position];
                // When Stale.Rachunek is null the flag is false for every type; the null check
                // guards the TZR_ID read.
                holder.Ustaw(typ.TZR_Nazwa, Stale.Rachunek != null && Stale.Rachunek.TZR_ID == typ.TZR_ID);
            }
            catch (Exception ex)
            {
                // Errors are only logged; the tile keeps its previous text.
                Logging.Error(this, ex, "OnBindViewHolder");
            }
        }
    }

    /// <summary>
    /// Position indexes the closing type list, not a TZR_ID.
    /// </summary>
    public class TypZamknieciaClickEventArgs : System.EventArgs
    {
        public View View { get; set; }
        public int Position { get; set; }
    }
}
