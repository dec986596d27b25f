/*
 * Lists Kategoria items in item_kategoria rows with the name and an empty price column. The
 * sibling adapters copy the holder's data into their own event args, but this one passes
 * KategorieViewHolder's KategorieClickEventArgs to ItemClick unchanged. The list is fixed at
 * construction.
 */
using System;
using System.Collections.Generic;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using TelraLia;

namespace ZenvaTix
{
    /// <summary>
    /// Lista kategorii (szuflada ekranu rachunku): wiersz item_kategoria, KategorieViewHolder.
    /// </summary>
    public class KategoriaAdapter : RecyclerView.Adapter
    {
        public event EventHandler<KategorieClickEventArgs> ItemClick;
        readonly List<Kategoria> Kategorie;

        public KategoriaAdapter(List<Kategoria> kategorie)
        {
            Kategorie = kategorie ?? new List<Kategoria>();
        }

        public override int ItemCount => Kategorie.Count;

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.item_kategoria, parent, false);
            // The holder's own event args are raised as they are, so subscribers get exactly the
            // view and position the holder reports.
            return new KategorieViewHolder(itemView, e => ItemClick?.Invoke(this, e), e => { });
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            try
            {
                KategorieViewHolder vh = holder as KategorieViewHolder;
                Kategoria k = Kategorie[position];
                vh.opis.Text = k.KAT_Nazwa;
                // The shared layout's price field is cleared because categories carry no price
                // here.
                vh.cena.Text = string.Empty;
                // KAT_Kolor 0 means no colour, and CzySlepy mode skips colours; in both cases
                // Transparent resets a recycled row.
                if (!Stale.CzySlepy && k.KAT_Kolor != 0)
                {
                    // The integer is taken as a packed ARGB colour value.
                    vh.ItemView.SetBackgroundColor(new Android.Graphics.Color(k.KAT_Kolor));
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
