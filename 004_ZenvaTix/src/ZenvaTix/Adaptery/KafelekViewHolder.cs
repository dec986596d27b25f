/*
 * A one-text tile holder used by several adapters. Utworz inflates item_nazwa and builds the
 * holder, and Ustaw sets the text and the highlight colour. On a click the holder passes its view
 * and current AdapterPosition to the callback the adapter supplied, and the adapter maps that
 * position to its own list.
 */
using System;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;

namespace ZenvaTix
{
    /// <summary>
    /// Kafelek z nazwą (item_nazwa) dla list wyboru: kelnerzy, sale, stoliki, typy otwarcia, rabaty, rozkazy.
    /// </summary>
    public class KafelekViewHolder : RecyclerView.ViewHolder
    {
        public TextView tvNazwa { get; set; }

        public KafelekViewHolder(View itemView, Action<View, int> clickListener) : base(itemView)
        {
            try
            {
                tvNazwa = itemView.FindViewById<TextView>(Resource.Id.tvNazwa);
                // In CzySlepy mode the text view is handed to DlaSlepego.Singleton.Ustaw; a
                // failure there is swallowed so the holder is still built.
                if (Stale.CzySlepy)
                {
                    try
                    {
                        DlaSlepego.Singleton.Ustaw(tvNazwa);
                    }
                    catch (Exception) { }
                }
                itemView.Click += (sender, e) =>
                {
                    try
                    {
                        // The position is read at click time, not at construction, because one
                        // holder is reused for different rows; a click that comes while the
                        // position is NoPosition is ignored.
                        int position = AdapterPosition;
                        if (position != RecyclerView.NoPosition)
                        {
                            clickListener(itemView, position);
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

        public static KafelekViewHolder Utworz(ViewGroup parent, Action<View, int> clickListener)
        {
            View itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.item_nazwa, parent, false);
            return new KafelekViewHolder(itemView, clickListener);
        }

        public void Ustaw(string nazwa, bool wybrany)
        {
            tvNazwa.Text = nazwa;
            // Both states set a colour, so a recycled tile never keeps the previous row's
            // highlight.
            ItemView.SetBackgroundColor(wybrany ? Android.Graphics.Color.YellowGreen : Android.Graphics.Color.Gainsboro);
        }
    }
}
