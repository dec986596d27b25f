using System;
using System.Collections.Generic;
using System.Linq;
using TelraLia;

namespace ZenvaTix;

public static partial class Stale
{
    #region NFC

    /// <summary>Sposób zamiany UID taga NFC na numer karty (ustawienie NFC_TAG, domyślnie 1).</summary>
    public enum eSposobyOdczytuTaguNFC
    {
        hex_0_1_2_3_4_5_6_7 = 1,
        hex_7_6_5_4_3_2_1_0 = 2,
        int_0_1_2_3_4_5_6_7 = 3,
        int_7_6_5_4_3_2_1_0 = 4
    }

    #endregion

    #region Cennik

    /// <summary>Cena artykułu w cenniku CENID teraz (dzień tygodnia i godzina z CEL).</summary>
    public static decimal CenaTowaruDlaCennika(int ARTID, int CENID, out EnumWynikSzukaniaCeny Wynik)
    {
        return CenaTowaruDlaCennika(ARTID, CENID, 0, out Wynik);
    }

    /// <summary>
    /// Cena artykułu w cenniku CENID teraz; CTLID &gt; 0 zawęża do tej linii cenowej.
    /// BrakTowaru: artykułu nie ma; WiemNaPewnoZeArtPosiadaDowolnaCenePBC: cena otwarta;
    /// DlaCennikaBieżącego: cena z cennika; JestCenaWInnymCzasie: w cenniku jest, ale nie o tej porze (0);
    /// OgolnyCennikOBN: cennik nie zna artykułu, cena katalogowa (0, gdy katalogowe są ukryte).
    /// </summary>
    public static decimal CenaTowaruDlaCennika(int ARTID, int CENID, int CTLID, out EnumWynikSzukaniaCeny Wynik)
    {
        Artykul A;
        if (!Artykuly.TryGetValue(ARTID, out A))
        {
            Wynik = EnumWynikSzukaniaCeny.BrakTowaru;
            return 0;
        }

        DateTime D = DateTime.Now;
        Int16 Godzina = (Int16)(D.Minute + D.Hour * 60);

        List<CEL> wCenniku = (from X in CenyFullDlaCennika(CENID) where X.CEL_ARTID == ARTID && (CTLID <= 0 || X.CEL_CTLID == CTLID) select X).ToList();
        CEL teraz = (from X in wCenniku where Godzina >= X.CEL_GodzinaOd && Godzina <= X.CEL_GodzinaDo && CzyPasujeDoDnia(X, D.DayOfWeek) select X).FirstOrDefault();

        if (A.ART_CzyCenaOtwarta)
        {
            Wynik = EnumWynikSzukaniaCeny.WiemNaPewnoZeArtPosiadaDowolnaCenePBC;
            return teraz != null ? teraz.CEL_Cena : A.ART_CenaKatalogowa;
        }
        if (teraz != null)
        {
            Wynik = EnumWynikSzukaniaCeny.DlaCennikaBieżącego;
            return teraz.CEL_Cena;
        }
        if (wCenniku.Count > 0)
        {
            Wynik = EnumWynikSzukaniaCeny.JestCenaWInnymCzasie;
            return 0;
        }
        Wynik = EnumWynikSzukaniaCeny.OgolnyCennikOBN;
        if (Parametry != null && Parametry.PAR_CzyUkrywacCenyKatalogoweWPOS) return 0;
        return A.ART_CenaKatalogowa;
    }

    #endregion
}
