/*
 * Shows one tile per opening type, labelled with TOR_Nazwa, and raises ItemClick with the view and
 * position on a tap. The flag passed to Ustaw compares each type's TOR_ID with the current
 * Stale.Rachunek. A new choice shows only after the rows are rebound.
 */
using System;
using System.Collections.Generic;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using TelraLia;

namespace ZenvaTix
{
    /// <summary>
    /// Typy otwarcia rachunku; wybrany to Stale.Rachunek.TOR_ID.
    /// </summary>
    public class TypOtwarciaAdapter : RecyclerView.Adapter
    {
        public event EventHandler<TypOtwarciaClickEventArgs> ItemClick;

        private readonly List<TypOtwarcia> lista;

        public TypOtwarciaAdapter(List<TypOtwarcia> dane)
        {
            // A null list becomes empty, giving zero tiles.
            lista = dane ?? new List<TypOtwarcia>();
        }

        public override int ItemCount => lista.Count;

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            return KafelekViewHolder.Utworz(parent, (v, position) => ItemClick?.Invoke(this, new TypOtwarciaClickEventArgs { View = v, Position = position }));
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder viewHolder, int position)
        {
            try
            {
                var holder = viewHolder as KafelekViewHolder;
                var typ = lista[position];
                // With no current bill no type is flagged; the null check comes before TOR_ID is
                // read.
                holder.Ustaw(typ.TOR_Nazwa, Stale.Rachunek != null && Stale.Rachunek.TOR_ID == typ.TOR_ID);
            }
            catch (Exception ex)
            {
                // A null holder or bad position is only logged, and that tile stays as it was last
                // bound.
                Logging.Error(this, ex, "OnBindViewHolder");
            }
        }
    }

    /// <summary>
    /// Position indexes the type list given to the constructor.
    /// </summary>
    public class TypOtwarciaClickEventArgs : EventArgs
    {
        public View View { get; set; }
        public int Position { get; set; }
    }
}
