/*
 * Binds Klawisz entries to KafelekViewHolder tiles and re-raises tile clicks as
 * ButtonsClickEventArgs through ItemClick. A key whose TypKlawisza is not 1 is looked up in
 * Stale.Artykuly by its Dana value. That lookup can supply a missing caption and, when the
 * parameter is on, append the price. Keys of type 1 keep their own Opis and are drawn highlighted.
 */
using System;
using System.Collections.Generic;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using TelraLia;

namespace ZenvaTix
{
    /// <summary>
    /// Klawisze bonowania (Stale.Klawisze): foldery i artykuły, z ceną gdy PAR_CzyCenyNaKlawiszach.
    /// </summary>
    public class ButtonsAdapter : RecyclerView.Adapter
    {
        public event EventHandler<ButtonsClickEventArgs> ItemClick;

        /// <summary>
        /// Readonly, so the key set is fixed for the adapter's lifetime; showing other keys needs a
        /// new adapter.
        /// </summary>
        private readonly List<Klawisz> lista;

        public ButtonsAdapter(List<Klawisz> dane)
        {
            lista = dane ?? new List<Klawisz>();
        }

        public override int ItemCount => lista.Count;

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            return KafelekViewHolder.Utworz(parent, (v, position) => ItemClick?.Invoke(this, new ButtonsClickEventArgs { View = v, Position = position }));
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder viewHolder, int position)
        {
            try
            {
                var holder = viewHolder as KafelekViewHolder;
                Klawisz k = lista[position];
                string opis = k.Opis;

                // When the article is missing from Stale.Artykuly, the key shows only its own Opis
                // and no price.
                if (k.TypKlawisza != 1 && Stale.Artykuly.TryGetValue(k.Dana, out Artykul art))
                {
                    if (string.IsNullOrWhiteSpace(opis))
                    {
                        opis = art.ART_Nazwa;
                    }

                    if (Stale.Parametry != null && Stale.Parametry.PAR_CzyCenyNaKlawiszach)
                    {
                        // The price goes on a second line, so a caption "Cola" becomes "Cola", a
                        // line break and the formatted price.
                        opis += "\n" + PrezentacjaDecimal.PrezentujKwote(art.CenaSprzedazy);
                    }
                }

                // A null caption is shown as empty text; the highlight flag is simply whether
                // TypKlawisza equals 1.
                holder.Ustaw(opis ?? string.Empty, k.TypKlawisza == 1);
            }
            catch (Exception ex)
            {
                Logging.Error(this, ex, "OnBindViewHolder");
            }
        }
    }

    public class ButtonsClickEventArgs : EventArgs
    {
        public View View { get; set; }
        public int Position { get; set; }
    }
}
