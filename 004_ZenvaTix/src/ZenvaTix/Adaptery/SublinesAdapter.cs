/*
 * Binds each Subline of a set to an item_kategoria row through KategorieViewHolder. Both holder
 * callbacks are empty, so taps raise nothing here. Each row shows a sign for added or removed
 * parts, the quantity and name, and a price only for parts that change the price.
 */
using System;
using System.Collections.Generic;
using Android.Views;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using TelraLia;

namespace ZenvaTix
{
    /// <summary>
    /// Składniki zestawu na linijce (SublinesFragment): dodane z "+", usunięte z "-", ilość i cena.
    /// </summary>
    public class SublinesAdapter : RecyclerView.Adapter
    {
        readonly List<Subline> Lista;
        readonly FragmentActivity Aktywnosc;

        public SublinesAdapter(List<Subline> lista, FragmentActivity aktywnosc)
        {
            // A null list becomes empty; the activity may be null.
            Lista = lista ?? new List<Subline>();
            Aktywnosc = aktywnosc;
        }

        public override int ItemCount => Lista.Count;

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // The layout is inflated from the activity when one was given, otherwise from the
            // parent's context.
            View itemView = LayoutInflater.From(Aktywnosc ?? parent.Context).Inflate(Resource.Layout.item_kategoria, parent, false);
            return new KategorieViewHolder(itemView, e => { }, e => { });
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            try
            {
                KategorieViewHolder vh = holder as KategorieViewHolder;
                Subline s = Lista[position];
                // "- " marks Usuwany and "+ " marks DodajOczekujaca; any other operation, such as
                // Domyslna, gets no sign.
                string znak = s.Operacja == EnumRodzajPodlinijkiZestawu.Usuwany ? "- "
                    : s.Operacja == EnumRodzajPodlinijkiZestawu.DodajOczekujaca ? "+ " : string.Empty;
                // The "0.###" format drops trailing zeros and keeps at most three decimals: 2
                // gives "2 x …" and 1.5 gives "1.5 x …".
                vh.opis.Text = znak + s.DSL_Ilosc.ToString("0.###") + " x " + s.DSL_Nazwa;
                // The price is unit price times quantity, e.g. 3.50 × 2 = 7.00; parts that neither
                // raise nor lower the price show empty text.
                vh.cena.Text = s.CzyZwiekszaCene || s.CzyZmniejszaCene ? PrezentacjaDecimal.PrezentujKwote(s.DSL_Cena * s.DSL_Ilosc) : string.Empty;
            }
            catch (Exception ex) { Logging.Error(this, ex, "OnBindViewHolder"); }
        }
    }
}
