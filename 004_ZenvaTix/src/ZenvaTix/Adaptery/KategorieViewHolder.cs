/*
 * Sets up one RecyclerView row, binding its two TextViews and turning row clicks and long clicks
 * into callbacks that carry the row view and its current adapter position.
 */
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using System;

namespace ZenvaTix
{
    public class KategorieViewHolder : RecyclerView.ViewHolder
    {
        public TextView cena { get; set; }
        public TextView opis { get; set; }
        public KategorieViewHolder(View itemView, Action<KategorieClickEventArgs> clickListener, Action<KategorieClickEventArgs> longClickListener)
            : base(itemView)
        {
            try
            {
                cena = itemView.FindViewById<TextView>(Resource.Id.textViewCena);
                opis = itemView.FindViewById<TextView>(Resource.Id.textViewB5);
                if (Stale.CzySlepy)
                {
                    // A separate try keeps a failure here from skipping the click wiring below.
                    try
                    {
                        DlaSlepego.Singleton.Ustaw(cena);
                        DlaSlepego.Singleton.Ustaw(opis);
                    }
                    catch (Exception exw)
                    { }
                }

                // The position is read at click time because a recycled holder shows different
                // rows; NoPosition (-1) means the row has no current item, so no callback fires
                // and handler errors are swallowed.
                itemView.Click += (sender, e) => { try { int position = AdapterPosition; if (position != RecyclerView.NoPosition) { clickListener(new KategorieClickEventArgs { View = itemView, Position = position }); } } catch (Exception exw) { } };
                itemView.LongClick += (sender, e) => { try { int position = AdapterPosition; if (position != RecyclerView.NoPosition) { longClickListener(new KategorieClickEventArgs { View = itemView, Position = position }); } } catch (Exception exw) { } };
            }
            catch (Exception ex) { Logging.Error(this, ex); }
        }
    }

    public class KategorieClickEventArgs : System.EventArgs
    {
        public View View { get; set; }
        public int Position { get; set; }
    }
}
