/*
 * Shows LinijkaZestawu components in item_kategoria rows with the article name. A "+price"
 * surcharge is added when the component's price is added to the sold article's price. Clicks are
 * forwarded as LinijkaZestawuClickEventArgs. The row colour comes from ART_Kolor unless CzySlepy
 * mode is on.
 */
using System;
using System.Collections.Generic;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using TelraLia;

namespace ZenvaTix
{
    /// <summary>
    /// Składniki grupy modyfikacji do wyboru (SublinesFragment): nazwa i dopłata, gdy cena składnika jest doliczana.
    /// </summary>
    public class LinijkaZestawuAdapter : RecyclerView.Adapter
    {
        public event EventHandler<LinijkaZestawuClickEventArgs> ItemClick;
        readonly List<LinijkaZestawu> Lista;

        public LinijkaZestawuAdapter(List<LinijkaZestawu> lista)
        {
            Lista = lista ?? new List<LinijkaZestawu>();
        }

        public override int ItemCount => Lista.Count;

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.item_kategoria, parent, false);
            return new KategorieViewHolder(itemView,
                e => ItemClick?.Invoke(this, new LinijkaZestawuClickEventArgs { View = e.View, Position = e.Position }), e => { });
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            try
            {
                KategorieViewHolder vh = holder as KategorieViewHolder;
                LinijkaZestawu z = Lista[position];
                vh.opis.Text = z.ART_Nazwa;
                // ZEL_Cena is used only when it is positive, otherwise CEL_Cena; with ZEL_Cena 0
                // and CEL_Cena 3.50 the price is 3.50.
                decimal cena = z.ZEL_Cena > 0 ? z.ZEL_Cena : z.CEL_Cena;
                // The surcharge shows only when the price-adding flag is set and the chosen price
                // is non-zero; with the flag on and price 2 the text is "+" followed by the
                // formatted 2.
                vh.cena.Text = z.ZEL_CzyCenaDodawanaDoCenyArtykuluSprzedawanego && cena != 0 ? "+" + PrezentacjaDecimal.PrezentujKwote(cena) : string.Empty;
                // Colour 0 or CzySlepy mode gives Transparent, which also clears a colour left on
                // a recycled row.
                if (!Stale.CzySlepy && z.ART_Kolor != 0)
                {
                    vh.ItemView.SetBackgroundColor(new Android.Graphics.Color(z.ART_Kolor));
                }
                else
                {
                    vh.ItemView.SetBackgroundColor(Android.Graphics.Color.Transparent);
                }
            }
            catch (Exception ex) { Logging.Error(this, ex, "OnBindViewHolder"); }
        }
    }

    public class LinijkaZestawuClickEventArgs : System.EventArgs
    {
        public View View { get; set; }
        public int Position { get; set; }
    }
}
