/*
 * Lists Kontrahent entries in item_operator rows with the name and, when a card date is set, the
 * card's expiry date. The entry whose KON_ID equals Stale.Rachunek.DSR_KONID is painted
 * YellowGreen and the others Gainsboro. KontrahentViewHolder finds the two text views, applies
 * DlaSlepego in CzySlepy mode and turns a row click into KontrahentClickEventArgs. The adapter's
 * OnClick then re-raises those args through ItemClick. ZmienDane replaces the list and redraws
 * every row.
 */
using System;
using System.Collections.Generic;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using TelraLia;

namespace ZenvaTix
{
    /// <summary>
    /// Kontrahenci do wskazania na rachunku (nazwa, ważność karty); wybrany to Stale.Rachunek.DSR_KONID.
    /// </summary>
    public class KontrahentAdapter : RecyclerView.Adapter
    {
        public event EventHandler<KontrahentClickEventArgs> ItemClick;

        /// <summary>
        /// Not readonly, because ZmienDane swaps it; null is replaced by an empty list.
        /// </summary>
        private List<Kontrahent> lista;

        public KontrahentAdapter(List<Kontrahent> dane)
        {
            lista = dane ?? new List<Kontrahent>();
        }

        public void ZmienDane(List<Kontrahent> dane)
        {
            lista = dane ?? new List<Kontrahent>();
            // The whole list changes, so every row is rebound.
            NotifyDataSetChanged();
        }

        public override int ItemCount => lista.Count;

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.item_operator, parent, false);
            // OnClick is passed as a method, so a holder click reaches whoever is subscribed to
            // ItemClick at the moment of the click.
            return new KontrahentViewHolder(itemView, OnClick);
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder viewHolder, int position)
        {
            try
            {
                var holder = viewHolder as KontrahentViewHolder;
                var kon = lista[position];
                holder.tvNazwa.Text = kon.KON_Nazwa;
                // DateTime.MinValue marks a contractor without a card; any later date counts as a
                // card.
                bool karta = kon.KON_DataWaznosciKarty > DateTime.MinValue;
                // Visibility is set both ways because holders are recycled; Gone also removes the
                // field's space from the row.
                holder.tvDataWaznosciKarty.Visibility = karta ? ViewStates.Visible : ViewStates.Gone;
                // The date is shown as year-month-day with no time part.
                holder.tvDataWaznosciKarty.Text = karta ? kon.KON_DataWaznosciKarty.ToString("yyyy-MM-dd") : string.Empty;
                // With no open bill no row is highlighted.
                bool wybrany = Stale.Rachunek != null && Stale.Rachunek.DSR_KONID == kon.KON_ID;
                holder.ItemView.SetBackgroundColor(wybrany ? Color.YellowGreen : Color.Gainsboro);
            }
            catch (Exception ex)
            {
                Logging.Error(this, ex, "OnBindViewHolder");
            }
        }

        void OnClick(KontrahentClickEventArgs args) => ItemClick?.Invoke(this, args);
    }

    public class KontrahentViewHolder : RecyclerView.ViewHolder
    {
        /// <summary>
        /// Both text views may stay null if the layout lacks the ids; the constructor logs any
        /// failure instead of throwing.
        /// </summary>
        public TextView tvNazwa { get; set; }
        public TextView tvDataWaznosciKarty { get; set; }

        public KontrahentViewHolder(View itemView, Action<KontrahentClickEventArgs> clickListener) : base(itemView)
        {
            try
            {
                tvNazwa = itemView.FindViewById<TextView>(Resource.Id.tvNazwa);
                tvDataWaznosciKarty = itemView.FindViewById<TextView>(Resource.Id.tvDataWaznosciKarty);
                // In CzySlepy mode both text views go through DlaSlepego, and a failure there is
                // ignored so the click handler is still attached.
                if (Stale.CzySlepy)
                {
                    try
                    {
                        DlaSlepego.Singleton.Ustaw(tvNazwa);
                        DlaSlepego.Singleton.Ustaw(tvDataWaznosciKarty);
                    }
                    catch (Exception) { }
                }
                itemView.Click += (sender, e) =>
                {
                    try
                    {
                        // The position is read at click time because the holder is reused for
                        // other rows; NoPosition during layout changes is skipped.
                        int position = AdapterPosition;
                        if (position != RecyclerView.NoPosition)
                        {
                            // Only the view and position are sent; the adapter's subscriber looks
                            // the contractor up in its own list by position.
                            clickListener(new KontrahentClickEventArgs { View = itemView, Position = position });
                        }
                    }
                    catch (Exception ex) { Logging.Error(this, ex, "Click"); }
                };
            }
            catch (Exception ex)
            {
                Logging.Error(this, ex, ".ctor");
            }
        }
    }

    /// <summary>
    /// Click data for a contractor row: the row view and its adapter position.
    /// </summary>
    public class KontrahentClickEventArgs : EventArgs
    {
        public View View { get; set; }
        public int Position { get; set; }
    }
}
