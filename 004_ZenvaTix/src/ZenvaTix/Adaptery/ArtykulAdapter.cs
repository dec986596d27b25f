/*
 * Shows a list of Artykul items in item_kategoria rows through the shared KategorieViewHolder, and
 * turns that holder's click into an ArtykulClickEventArgs raised through ItemClick. UpdateData
 * swaps the whole list and redraws every row. Binding reads Stale each time a row is bound, so
 * price hiding and colours follow whatever values Stale holds at that moment.
 */
using System;
using System.Collections.Generic;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using TelraLia;

namespace ZenvaTix
{
    /// <summary>
    /// Lista artykułów do wyboru (ArtykulFragment): nazwa i cena, wiersz item_kategoria.
    /// </summary>
    public class ArtykulAdapter : RecyclerView.Adapter
    {
        public event EventHandler<ArtykulClickEventArgs> ItemClick;
        List<Artykul> Artykuly;

        public ArtykulAdapter(List<Artykul> artykuly)
        {
            // A null list becomes an empty one, so ItemCount and indexing never meet a null
            // reference.
            Artykuly = artykuly ?? new List<Artykul>();
        }

        public void UpdateData(List<Artykul> artykuly)
        {
            Artykuly = artykuly ?? new List<Artykul>();
            // The whole list is replaced, so every row is rebound instead of reporting single-item
            // changes.
            NotifyDataSetChanged();
        }

        public override int ItemCount => Artykuly.Count;

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.item_kategoria, parent, false);
            // Only the holder's position and view are copied into the adapter's own event args;
            // the second callback given to the holder does nothing here.
            return new KategorieViewHolder(itemView,
                e => ItemClick?.Invoke(this, new ArtykulClickEventArgs { View = e.View, Position = e.Position }), e => { });
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            try
            {
                KategorieViewHolder vh = holder as KategorieViewHolder;
                Artykul a = Artykuly[position];
                vh.opis.Text = a.ART_Nazwa;
                // The price is blank only when parameters are loaded and
                // PAR_CzyUkrywacCenyKatalogoweWPOS is set; if Stale.Parametry is null the price is
                // shown.
                vh.cena.Text = Stale.Parametry != null && Stale.Parametry.PAR_CzyUkrywacCenyKatalogoweWPOS ? string.Empty : PrezentacjaDecimal.PrezentujKwote(a.CenaSprzedazy);
                // The item colour is used only outside CzySlepy mode and when ART_Kolor holds a
                // non-zero value. Otherwise Transparent is set explicitly, because a recycled row
                // would keep the previous item's colour.
                if (!Stale.CzySlepy && a.ART_Kolor.HasValue && a.ART_Kolor.Value != 0)
                {
                    vh.ItemView.SetBackgroundColor(new Android.Graphics.Color(a.ART_Kolor.Value));
                }
                else
                {
                    vh.ItemView.SetBackgroundColor(Android.Graphics.Color.Transparent);
                }
            }
            catch (Exception ex) { Logging.Error(this, ex, "OnBindViewHolder"); }
        }
    }
}
