/*
 * Binds each bill in the list to an item_rachunek row and raises ItemClick when a row reports a
 * click. The row shows the number with the table abbreviation, the amount, a description, the
 * opening type name looked up in Stale.TypyOtwarcia, the waiter, and the last service time. The
 * background comes from two bill flags or from the waiter colour. Lookups in the Stale lists
 * tolerate null lists and missing entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using TelraLia;
using ZenvaTix.KlasyPomocnicze;

namespace ZenvaTix
{
    /// <summary>
    /// Lista otwartych rachunków: numer i stolik, kwota, opis, typ otwarcia, kelner, ostatnia obsługa;
    /// tło w kolorze kelnera, czerwone po przekroczeniu czasu, zielone gdy rachunek czeka na odbiór.
    /// </summary>
    public class RachunekListaAdapter : RecyclerView.Adapter
    {
        public event EventHandler<RachunekListaClickEventArgs> ItemClick;

        /// <summary>
        /// The adapter keeps the caller's list, not a copy; a null list becomes an empty one, so
        /// ItemCount is 0.
        /// </summary>
        private readonly List<Rachunek> lista;

        public RachunekListaAdapter(List<Rachunek> dane, Context context)
        {
            lista = dane ?? new List<Rachunek>();
        }

        public override int ItemCount => lista.Count;

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.item_rachunek, parent, false);
            return new RachunekListaViewHolder(itemView, OnClick, args => { });
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder viewHolder, int position)
        {
            try
            {
                var holder = viewHolder as RachunekListaViewHolder;
                var rach = lista[position];
                // An empty DSR_NrPelny falls back to the numeric DSR_NrRachunku as text, e.g. 17
                // gives "17".
                string numer = string.IsNullOrEmpty(rach.DSR_NrPelny) ? rach.DSR_NrRachunku.ToString() : rach.DSR_NrPelny;
                string stolik = rach.STO_Skrot;
                // The Stale.stoliki lookup runs only when the bill has no abbreviation but a
                // positive STO_ID; if the result is still empty, only the number is shown,
                // otherwise e.g. "17 / A3".
                if (string.IsNullOrEmpty(stolik) && rach.STO_ID > 0)
                {
                    stolik = Stale.stoliki?.FirstOrDefault(x => x.STO_ID == rach.STO_ID)?.STO_Skrot;
                }
                holder.TvNumer.Text = string.IsNullOrEmpty(stolik) ? numer : numer + " / " + stolik;
                holder.TvKwota.Text = PrezentacjaDecimal.PrezentujKwote(rach.DSR_KwotaRachunku);
                // POB_Opis wins over DSR_Opis whenever it is non-empty.
                holder.TvOpis.Text = string.IsNullOrEmpty(rach.POB_Opis) ? rach.DSR_Opis : rach.POB_Opis;
                // An unknown TOR_ID or a null list gives empty text rather than an exception.
                holder.TvTypOtwarcia.Text = Stale.TypyOtwarcia?.FirstOrDefault(x => x.TOR_ID == rach.TOR_ID)?.TOR_Nazwa ?? string.Empty;
                holder.TvOperator.Text = rach.OPR_NazwiskoIIMie;
                holder.TvData.Text = rach.DSR_DataOstatniejObslugi;
                // Overtime red takes priority over ready-for-pickup green; only when both flags
                // are false is the int colour Kolor converted.
                Color tlo = rach.DSR_CzyPrzekroczonyCzas ? Color.Red
                    : rach.DSR_CzyGotowyDoOdbioru ? Color.Green
                    : KonwersjaKolorow.FromIntToColorAndroid(rach.Kolor);
                // When MBack is null the background is left as it was.
                holder.MBack?.SetBackgroundColor(tlo);
            }
            catch (Exception ex)
            {
                // A null holder from the cast throws here and is only logged, so that row stays
                // partly bound.
                Logging.Error(this, ex, "OnBindViewHolder");
            }
        }

        /// <summary>
        /// Raised with this adapter as sender; with no subscribers the click is dropped.
        /// </summary>
        void OnClick(RachunekListaClickEventArgs args) => ItemClick?.Invoke(this, args);
    }
}
