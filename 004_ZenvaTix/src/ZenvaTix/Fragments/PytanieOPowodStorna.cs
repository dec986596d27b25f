using System;
using AndroidX.Fragment.App;
using ZenvaTix.Fragments;

namespace ZenvaTix
{
    /// <summary>
    /// Pytanie o powód storna linijki (linijka już zamówiona, PAR_PytanieOPowodStorna > 0) w oknie
    /// PytanieOPowodStornaFragment; bez pytania Koniec od razu z pustym powodem.
    /// </summary>
    public class PytanieOPowodStorna : PytanieOPowodStornaFragment
    {
        public event EventHandler<PowodStornaEventArgs> Koniec;

        public PytanieOPowodStorna()
        {
            ZdarzenieKonca += (s, e) => Koniec?.Invoke(s, e);
        }

        public void PodajPowodStorna(FragmentActivity activity, long dslId, long dsrId, bool czyZamowione)
        {
            DSLID = dslId;
            DSRID = dsrId;

            int pytanie = Stale.Parametry != null ? (dslId > 0 ? Stale.Parametry.PAR_PytanieOPowodStorna : Stale.Parametry.PAR_PytanieOPowodStornaCalosci) : 0;
            if (!czyZamowione || pytanie <= 0)
            {
                Koniec?.Invoke(this, new PowodStornaEventArgs { DSLID = dslId, DSRID = dsrId, PowodStorna = string.Empty });
                return;
            }

            Show(activity.SupportFragmentManager, "powod_storna");
        }
    }
}
