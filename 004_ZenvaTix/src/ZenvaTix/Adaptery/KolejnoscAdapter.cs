/*
 * Shows a list of strings as tiles and highlights the one at index wybrany. Clicks are forwarded
 * as KolejnoscClickEventArgs carrying the position, which the caller maps back to its own list.
 */
using System;
using System.Collections.Generic;
using AndroidX.RecyclerView.Widget;

namespace ZenvaTix
{
    /// <summary>
    /// Numery do wyboru: kolejność podawania albo numer gościa; zaznaczony obecny.
    /// </summary>
    public class KolejnoscAdapter : RecyclerView.Adapter
    {
        public event EventHandler<KolejnoscClickEventArgs> ItemClick;

        private readonly List<string> lista;
        /// <summary>
        /// Index of the highlighted entry, fixed at construction; for example 2 highlights the
        /// third string. A negative value or one past the end highlights nothing.
        /// </summary>
        private readonly int wybrany;

        public KolejnoscAdapter(List<string> dane, int wybrany)
        {
            lista = dane ?? new List<string>();
            this.wybrany = wybrany;
        }

        public override int ItemCount => lista.Count;

        public override RecyclerView.ViewHolder OnCreateViewHolder(Android.Views.ViewGroup parent, int viewType)
        {
            return KafelekViewHolder.Utworz(parent, (v, position) => ItemClick?.Invoke(this, new KolejnoscClickEventArgs { View = v, Position = position }));
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder viewHolder, int position)
        {
            // Any failure while binding, such as an index out of range, is only logged and the
            // tile keeps what it showed before.
            try
            {
                (viewHolder as KafelekViewHolder).Ustaw(lista[position], position == wybrany);
            }
            catch (Exception ex)
            {
                Logging.Error(this, ex, "OnBindViewHolder");
            }
        }
    }
}
