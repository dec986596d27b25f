/*
 * Lists GrupaModyfikacji groups in item_kategoria rows. Each row shows the group's short name and
 * a "chosen/maximum" counter, and the group whose ZGM_ID equals Stale.zgmId is painted green. The
 * counter sums sublines of one line of Stale.Rachunek, found by adding Stale.AktywnaLinijka and
 * Stale.AktualnaCzescPizzy. ZmienZrodloDanych swaps the group list and redraws every row, which
 * also refreshes all counters.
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
    /// Grupy modyfikacji zestawu (SublinesFragment): skrót grupy i ile składników z niej wybrano / ile można;
    /// grupa, której składniki są pokazane (Stale.zgmId), jest zaznaczona.
    /// </summary>
    public class GrupaModyfikacjiAdapter : RecyclerView.Adapter
    {
        public event EventHandler<GrupaClickEventArgs> ItemClick;
        /// <summary>
        /// Not readonly, because ZmienZrodloDanych replaces it; null is turned into an empty list
        /// in both places.
        /// </summary>
        List<GrupaModyfikacji> Grupy;

        public GrupaModyfikacjiAdapter(List<GrupaModyfikacji> grupy)
        {
            Grupy = grupy ?? new List<GrupaModyfikacji>();
        }

        public void ZmienZrodloDanych(List<GrupaModyfikacji> grupy)
        {
            Grupy = grupy ?? new List<GrupaModyfikacji>();
            NotifyDataSetChanged();
        }

        public override int ItemCount => Grupy.Count;

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.item_kategoria, parent, false);
            return new KategorieViewHolder(itemView,
                e => ItemClick?.Invoke(this, new GrupaClickEventArgs { View = e.View, Position = e.Position }), e => { });
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            try
            {
                KategorieViewHolder vh = holder as KategorieViewHolder;
                GrupaModyfikacji g = Grupy[position];
                decimal wybrane = 0;
                int idx = Stale.AktywnaLinijka + Stale.AktualnaCzescPizzy;
                // A missing bill, missing lines, an index out of range or null sublines leave the
                // counter at 0 instead of throwing.
                if (Stale.Rachunek?.Linijki != null && idx >= 0 && idx < Stale.Rachunek.Linijki.Count && Stale.Rachunek.Linijki[idx].sublines != null)
                {
                    // Sums DSL_Ilosc of this group's sublines, leaving out those marked Usuwany;
                    // quantities 1 and 0.5 give 1.5.
                    wybrane = Stale.Rachunek.Linijki[idx].sublines
                        .Where(x => x.ZGM_ID == g.ZGM_ID && x.Operacja != EnumRodzajPodlinijkiZestawu.Usuwany)
                        .Sum(x => x.DSL_Ilosc);
                }
                vh.opis.Text = g.ZGM_Skrot;
                // "0.###" drops trailing zeros and keeps up to three decimals, so 1.5 with a
                // maximum of 3 shows "1.5/3" and 2 shows "2/3".
                vh.cena.Text = wybrane.ToString("0.###") + "/" + g.ZGM_MaxIloscDoWybrania;
                vh.ItemView.SetBackgroundColor(g.ZGM_ID == Stale.zgmId ? Android.Graphics.Color.Green : Android.Graphics.Color.Transparent);
            }
            catch (Exception ex) { Logging.Error(this, ex, "OnBindViewHolder"); }
        }
    }

    public class GrupaClickEventArgs : System.EventArgs
    {
        public View View { get; set; }
        public int Position { get; set; }
    }
}
