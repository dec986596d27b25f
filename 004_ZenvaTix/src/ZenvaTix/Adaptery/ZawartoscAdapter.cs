/*
 * Shows the price lines (CEL) of an article as item_kategoria rows through KategorieViewHolder. A
 * row tap is re-raised as ItemClick; the second holder callback is empty. Each row is labelled
 * with the CTL abbreviation when the line points at one, otherwise with the formatted content,
 * next to the formatted price.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using TelraLia;

namespace ZenvaTix
{
    /// <summary>
    /// Ceny artykułu do wyboru (ZawartoscFragment): rodzaj linijki cennika albo zawartość i cena, wiersz item_kategoria.
    /// </summary>
    public class ZawartoscAdapter : RecyclerView.Adapter
    {
        public event EventHandler<ZawartoscClickEventArgs> ItemClick;
        readonly List<CEL> Ceny;

        public ZawartoscAdapter(List<CEL> ceny)
        {
            // A null list becomes empty, so ItemCount is 0.
            Ceny = ceny ?? new List<CEL>();
        }

        public override int ItemCount => Ceny.Count;

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.item_kategoria, parent, false);
            // The holder's click arguments are copied field by field into a new
            // ZawartoscClickEventArgs, with this adapter as sender.
            return new KategorieViewHolder(itemView,
                e => ItemClick?.Invoke(this, new ZawartoscClickEventArgs { View = e.View, Position = e.Position }), e => { });
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            try
            {
                KategorieViewHolder vh = holder as KategorieViewHolder;
                CEL c = Ceny[position];
                // The Stale.listaCtl lookup runs only when CEL_CTLID has a value; a null list or a
                // missing id gives null.
                CTL ctl = c.CEL_CTLID.HasValue ? Stale.listaCtl?.FirstOrDefault(x => x.CTL_ID == c.CEL_CTLID.Value) : null;
                // Without a CTL entry the content is shown with up to three decimals and no
                // trailing zeros, e.g. 0.5 gives "0.5" and 250 gives "250".
                vh.opis.Text = ctl != null ? ctl.CTL_Skrot : c.CEL_Zawartosc.ToString("0.###");
                // The price is shown whichever label was chosen.
                vh.cena.Text = PrezentacjaDecimal.PrezentujKwote(c.CEL_Cena);
            }
            catch (Exception ex) { Logging.Error(this, ex, "OnBindViewHolder"); }
        }
    }

    /// <summary>
    /// Position indexes the price list passed to the constructor.
    /// </summary>
    public class ZawartoscClickEventArgs : System.EventArgs
    {
        public View View { get; set; }
        public int Position { get; set; }
    }
}
