/*
 * Shows each pending Rozkaz as a KafelekViewHolder tile whose text is POB_Polecenie and POB_Dane
 * joined by a space. The second argument to Ustaw is always false. A tile click raises ItemClick
 * with the clicked view and its position.
 */
using System;
using System.Collections.Generic;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using TelraLia;

namespace ZenvaTix
{
    /// <summary>
    /// Niewykonane polecenia rachunku (kolejka POB); wybrane jest usuwane.
    /// </summary>
    public class RozkazAdapter : RecyclerView.Adapter
    {
        public event EventHandler<RozkazClickEventArgs> ItemClick;

        private readonly List<Rozkaz> lista;

        public RozkazAdapter(List<Rozkaz> dane)
        {
            lista = dane ?? new List<Rozkaz>();
        }

        public override int ItemCount => lista.Count;

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // A new RozkazClickEventArgs is built per click from the view and position the holder
            // passes in.
            return KafelekViewHolder.Utworz(parent, (v, position) => ItemClick?.Invoke(this, new RozkazClickEventArgs { View = v, Position = position }));
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder viewHolder, int position)
        {
            try
            {
                var holder = viewHolder as KafelekViewHolder;
                var rozkaz = lista[position];
                // Null command or data parts concatenate as empty text, e.g. "X " when POB_Dane is
                // null.
                holder.Ustaw(rozkaz.POB_Polecenie + " " + rozkaz.POB_Dane, false);
            }
            catch (Exception ex)
            {
                Logging.Error(this, ex, "OnBindViewHolder");
            }
        }
    }

    /// <summary>
    /// Position indexes the list given to the constructor.
    /// </summary>
    public class RozkazClickEventArgs : EventArgs
    {
        public View View { get; set; }
        public int Position { get; set; }
    }
}
