// SQL Server stand-in (not Microsoft's product): the ZALTAREN routines for bill lines (DSL), written from their callers in
// 001_DrariDex (KomendySQL.DodajLinijkeAPI and the line methods, DataLayer.LinijkiRachunku/DSLRecept, LinijkaController).
using System;
using System.Collections.Generic;
using System.Linq;
using static SqlServerStandIn.RachunkiWspolne;

namespace SqlServerStandIn
{
    /// <summary>
    /// Registers ZALTAREN's bill-line routines: adding a line with its set components, changing a
    /// line's quantity, discount, kitchen note and attributes, voiding it, and reading a bill's
    /// lines. Their statements use IFNULL, LIMIT and $n parameters, which SQL Server's T-SQL does
    /// not accept, so they cannot be copied into SQL Server unchanged.
    /// </summary>
    public sealed class Linijki : IRoutineModule
    {
        public void Register(Routines r)
        {
            // The long form (with @p_tiIloscTalerzy, which KomendySQL.UstawRodzajProcedury looks for) also takes the short one:
            // 13 arguments and "@I output", which then lands on @p_tiIloscCzesciKrojona (NULL) and leaves the rest to their defaults.
            r.Procedure("spPBI_ZAMLFull",
                "@p_iSTA_Nr int, @p_biDSR_ID bigint, @p_iART_ID int, @p_decCenaSprzedazyBrutto decimal(18,2), @p_decIlosc decimal(18,3), " +
                "@p_decZawartosc decimal(18,3), @p_strCTL_Skrot nvarchar(20), @p_strInformacjeDoKuchni nvarchar(500), @p_strSkladniki nvarchar(2000), " +
                "@p_tiKolejnoscPodawania tinyint, @p_tiNrGoscia tinyint, @p_strOPR nvarchar(20), @p_biDSLIDPowiazana bigint, " +
                "@p_tiIloscCzesciKrojona tinyint = 0, @p_tiIloscCzesciDzielona tinyint = 0, @p_tiIloscTalerzy tinyint = 0, " +
                "@p_dtDataZamowienia datetime = null, @p_bCzyZablokowacRabatowanie bit = 0, @p_biDSL_ID bigint output = null", DodajLinijke);
            r.Procedure("spDSL_ZmienIlosc", "@DSL_ID bigint, @STA_ID int, @OPR nvarchar(20), @Ilosc decimal(18,3), @DLSID tinyint", ZmienIlosc);
            r.Procedure("spDSL_Rabatuj", "@DSL_ID bigint, @STA_ID int, @OPR nvarchar(20), @FRB_ID int", Rabatuj);
            r.Procedure("spDSL_ZmienInformacjeDoKuchni", "@DSL_ID bigint, @STA_ID int, @OPR nvarchar(20), @Opis nvarchar(500)", ctx =>
            {
                long id = ctx.Arg<long>("@DSL_ID");
                int w = SprawdzLinijke(ctx, id, out var l);
                if (w < 0) return w;
                ctx.Execute("UPDATE DSL_DokumentySprzedazyLinijki SET DSL_InformacjeDoKuchni = $2, DSL_CzyWyslane = 0 WHERE DSL_ID = $1", id, ctx.Arg<string>("@Opis")?.Trim());
                Przelicz(ctx, Lon(l["DSL_DSRID"]));
                return 1;
            });
            r.Procedure("spDSL_ZmienAtrybuty", "@DSL_ID bigint, @STA_ID int, @OPR nvarchar(20), @KolejnoscPodawania tinyint, @NrGoscia tinyint, @DataZamowienia datetime = null", ctx =>
            {
                long id = ctx.Arg<long>("@DSL_ID");
                int w = SprawdzLinijke(ctx, id, out var l);
                if (w < 0) return w;
                ctx.Execute(@"UPDATE DSL_DokumentySprzedazyLinijki SET DSL_KolejnoscPodawania = $2, DSL_NrGoscia = $3, DSL_DataZamowienia = IFNULL($4, DSL_DataZamowienia), DSL_CzyWyslane = 0
                    WHERE DSL_ID = $1 OR DSL_DSLIDPowiazana = $1", id, ctx["@KolejnoscPodawania"], ctx["@NrGoscia"], ctx["@DataZamowienia"]);
                Przelicz(ctx, Lon(l["DSL_DSRID"]));
                return 1;
            });
            r.Procedure("spDSL_Stornuj", "@DSL_ID bigint, @STA_ID int, @OPR nvarchar(20), @Powod nvarchar(200)", Stornuj);
            r.TableFunction("fnDSL_LinijkiRachunkuBezStornMobile", "@DSR_ID bigint, @STA_ID int, @OPR nvarchar(20)", ctx =>
                ctx.Query(@"SELECT DSL_ID, DSL_DSRID, DSL_NrPozycji, DSL_ARTID, DSL_Nazwa, DSL_CTLID, IFNULL(CTL_Skrot, '') AS CTL_Skrot, DSL_DLTID, DSL_DLSID,
                        DSL_Ilosc, DSL_Zawartosc, DSL_Cena, DSL_CenaNominalnaBrutto, DSL_CenaSprzedazyBrutto, DSL_Wartosc, DSL_VATProcent, IFNULL(DSL_FRBID, 0) AS DSL_FRBID,
                        IFNULL(DSL_DSLIDPowiazana, 0) AS DSL_DSLIDPowiazana, IFNULL(DSL_DSLID2StopienPowiazania, 0) AS DSL_DSLID2StopienPowiazania,
                        IFNULL(DSL_InformacjeDoKuchni, '') AS DSL_InformacjeDoKuchni, DSL_Skladniki AS Skladniki,
                        IFNULL(DSL_KolejnoscPodawania, 0) AS DSL_KolejnoscPodawania, IFNULL(DSL_NrGoscia, 0) AS DSL_NrGoscia,
                        IFNULL(DSL_IloscCzesciKrojona, 0) AS DSL_IloscCzesciKrojona, IFNULL(DSL_IloscCzesciDzielona, 0) AS DSL_IloscCzesciDzielona,
                        IFNULL(DSL_IloscTalerzy, 0) AS DSL_IloscTalerzy, DSL_DataZamowienia, DSL_DataPrzygotowania, DSL_CzyZamowiony, DSL_CzyWydanieGratisu,
                        1 AS CzyPewny, DSL_OPRID AS OPR_ID
                    FROM DSL_DokumentySprzedazyLinijki LEFT JOIN CTL_CennikiTypyLinijek ON CTL_ID = DSL_CTLID
                    WHERE DSL_DSRID = $1 AND DSL_DataStorna IS NULL
                    ORDER BY DSL_NrPozycji", ctx.Arg<long>("@DSR_ID"))
                    .SetType("CTL_Skrot", SqlType.NVarChar).SetType("DSL_FRBID", SqlType.Int).SetType("DSL_DSLIDPowiazana", SqlType.BigInt)
                    .SetType("DSL_DSLID2StopienPowiazania", SqlType.BigInt).SetType("DSL_InformacjeDoKuchni", SqlType.NVarChar)
                    .SetType("DSL_KolejnoscPodawania", SqlType.TinyInt).SetType("DSL_NrGoscia", SqlType.TinyInt).SetType("DSL_IloscCzesciKrojona", SqlType.TinyInt)
                    .SetType("DSL_IloscCzesciDzielona", SqlType.TinyInt).SetType("DSL_IloscTalerzy", SqlType.TinyInt).SetType("CzyPewny", SqlType.Bit)
                    .SetType("Skladniki", SqlType.NVarChar).SetType("OPR_ID", SqlType.Int));
            r.TableFunction("fnDSL_SzczegolyLinijki", "@DSL_ID bigint, @STA_ID int", ctx =>
                ctx.Query(@"SELECT IFNULL(ART_Opis, '') AS ART_Opis, IFNULL(REN_Opis, '') AS REN_Opis, IFNULL(REN_Skladniki, '') AS REN_Skladniki
                    FROM DSL_DokumentySprzedazyLinijki
                    JOIN ART_Artykuly ON ART_ID = DSL_ARTID
                    LEFT JOIN REN_Receptury ON REN_ID = (SELECT MIN(REN_ID) FROM REN_Receptury WHERE REN_ARTID = ART_ID)
                    WHERE DSL_ID = $1", ctx.Arg<long>("@DSL_ID"))
                    .SetType("ART_Opis", SqlType.NVarChar).SetType("REN_Opis", SqlType.NVarChar).SetType("REN_Skladniki", SqlType.NVarChar));
        }

        /// <summary>The new line's id (or the error code) as the procedure's first result set: that is what DodajLinijkeAPI reads.</summary>
        static int Odpowiedz(RoutineContext ctx, long wynik, string blad = null)
        {
            if (blad != null) ctx.Print(blad);
            var rs = new ResultSet();
            rs.Columns.Add(new Column("DSL_ID", SqlType.BigInt));
            rs.Rows.Add(new object[] { wynik });
            ctx.Send(rs);
            return wynik > 0 ? 1 : (int)wynik;
        }

        /// <summary>Adds a line at the price the caller sends (a typed price, a set's price with its surcharges); with none (0) at the
        /// price list's of the bill's price level plus the surcharges of the added components. The set components of @p_strSkladniki
        /// ("ADD|art|price|content|", "DEL|...") become lines linked by DSL_DSLIDPowiazana: those of the set's definition in its price,
        /// an extra one at its own.</summary>
        static int DodajLinijke(RoutineContext ctx)
        {
            var sta = StanowiskoPoNr(ctx, ctx.Arg<int>("@p_iSTA_Nr"));
            if (sta == null) return Odpowiedz(ctx, BrakDanych, "Nie znaleziono stanowiska nr " + ctx["@p_iSTA_Nr"]);
            long dsrId = ctx.Arg<long>("@p_biDSR_ID");
            var dsr = Rachunek(ctx, dsrId);
            if (dsr == null) return Odpowiedz(ctx, BrakDanych, "Nie znaleziono rachunku " + dsrId);
            if (CzyZamkniety(dsr)) return Odpowiedz(ctx, RachunekZamkniety, "Rachunek nr " + dsr["DSR_NrRachunku"] + " jest zamknięty");
            int artId = ctx.Arg<int>("@p_iART_ID");
            var art = Rekord(ctx, "SELECT ART_ID, ART_Nazwa, ART_ARRID, ART_CzyCenaOtwarta, VAT_Procent FROM ART_Artykuly LEFT JOIN VAT_StawkiVAT ON VAT_ID = ART_VATID WHERE ART_ID = $1", artId);
            if (art == null) return Odpowiedz(ctx, BrakDanych, "Nie znaleziono artykułu " + artId);
            decimal ilosc = ctx.Arg<decimal>("@p_decIlosc");
            if (ilosc <= 0) return Odpowiedz(ctx, BledneDane, "Ilość musi być większa od zera");

            int cenId = Int(dsr["DSR_CENID"]) > 0 ? Int(dsr["DSR_CENID"]) : PoziomCenowy(ctx, sta);
            string ctl = ctx.Arg<string>("@p_strCTL_Skrot")?.Trim() ?? "";
            decimal zawartosc = ctx.Arg<decimal>("@p_decZawartosc");
            var cel = Rekord(ctx, $@"SELECT CEL_Cena, CEL_Zawartosc, CEL_CTLID FROM CEL_CennikiLinijki LEFT JOIN CTL_CennikiTypyLinijek ON CTL_ID = CEL_CTLID
                    WHERE CEL_CENID = $1 AND CEL_ARTID = $2 AND IFNULL(CEL_GodzinaOd, 0) <= $3 AND IFNULL(CEL_GodzinaDo, 1440) > $3 AND {Slowniki.KolumnaDnia(ctx.Now)} = 1
                      AND ($4 = '' OR CTL_Skrot = $4)
                    ORDER BY CASE WHEN CEL_Zawartosc = $5 THEN 0 ELSE 1 END, CTL_Nr, CEL_ID LIMIT 1",
                cenId, artId, ctx.Now.Hour * 60 + ctx.Now.Minute, ctl, zawartosc);
            bool cenaOtwarta = (bool)art["ART_CzyCenaOtwarta"];
            if (cel == null && !cenaOtwarta) return Odpowiedz(ctx, BrakCeny, $"Brak ceny artykułu {art["ART_Nazwa"]} w cenniku {cenId}");
            if (cel != null) zawartosc = Dec(cel["CEL_Zawartosc"]);

            var skladniki = new List<(string Op, int Art, decimal Cena, decimal Zaw, Dictionary<string, object> SklArt, Dictionary<string, object> Zel)>();
            var pola = (ctx.Arg<string>("@p_strSkladniki") ?? "").Split('|');
            for (int i = 0; i < pola.Length; i++)
            {
                string op = pola[i].Trim().ToUpperInvariant();
                if (op != "ADD" && op != "DEL") continue;
                if (i + 3 >= pola.Length || !int.TryParse(pola[i + 1].Trim(), out int artSkl)) return Odpowiedz(ctx, BledneDane, "Błędny opis składników zestawu");
                decimal cenaSkl = Liczba(pola[i + 2]), zawSkl = Liczba(pola[i + 3]);
                i += 3;
                var sklArt = Rekord(ctx, "SELECT ART_Nazwa, ART_ARRID, VAT_Procent FROM ART_Artykuly LEFT JOIN VAT_StawkiVAT ON VAT_ID = ART_VATID WHERE ART_ID = $1", artSkl);
                if (sklArt == null) return Odpowiedz(ctx, BrakDanych, "Nie znaleziono artykułu składnika " + artSkl);
                var zel = Rekord(ctx, @"SELECT ZEL_ID, ZEL_ZGMID, ZEL_Ilosc, ZEL_CzyCenaDodawanaDoCenyArtykuluSprzedawanego AS Dodawana
                        FROM ZEL_ZestawyLinijki JOIN ZEN_ZestawyNaglowki ON ZEN_ID = ZEL_ZENID WHERE ZEN_ARTID = $1 AND ZEL_ARTID = $2 ORDER BY ZEL_ID LIMIT 1", artId, artSkl);
                skladniki.Add((op, artSkl, cenaSkl, zawSkl, sklArt, zel));
            }
            decimal podana = ctx.Arg<decimal>("@p_decCenaSprzedazyBrutto");
            decimal nominalna = cenaOtwarta || podana > 0 ? podana
                : Dec(cel["CEL_Cena"]) + skladniki.Where(s => s.Op == "ADD" && s.Zel != null && (bool)s.Zel["Dodawana"]).Sum(s => s.Cena * Dec(s.Zel["ZEL_Ilosc"]));
            bool blokadaRabatu = ctx.Arg<bool>("@p_bCzyZablokowacRabatowanie");
            int frb = blokadaRabatu ? 0 : Int(dsr["DSR_FRBID"]);

            // a part of a split pizza joins its first part (second-degree link); anything else hangs under the given line
            long powiazana = ctx.Arg<long>("@p_biDSLIDPowiazana");
            object glowna = null, drugiStopien = null;
            if (powiazana > 0)
            {
                var p = Rekord(ctx, "SELECT DSL_ID, DSL_DLTID, DSL_DSLIDPowiazana, DSL_DSLID2StopienPowiazania FROM DSL_DokumentySprzedazyLinijki WHERE DSL_ID = $1 AND DSL_DSRID = $2 AND DSL_DataStorna IS NULL", powiazana, dsrId);
                if (p == null) return Odpowiedz(ctx, BrakDanych, "Nie znaleziono pozycji powiązanej " + powiazana);
                if (p["DSL_DSLIDPowiazana"] == null && Int(p["DSL_DLTID"]) == 3 && Int(art["ART_ARRID"]) == 3)
                {
                    drugiStopien = p["DSL_DSLID2StopienPowiazania"] ?? p["DSL_ID"];
                    ctx.Execute("UPDATE DSL_DokumentySprzedazyLinijki SET DSL_DSLID2StopienPowiazania = $2 WHERE DSL_ID = $1", powiazana, drugiStopien);
                }
                else glowna = powiazana;
            }

            string opr = ctx.Arg<string>("@p_strOPR");
            object dataZamowienia = ctx["@p_dtDataZamowienia"] is DateTime d && d > ctx.Now ? (object)d : null;
            long id = ctx.NextId("DSL_DokumentySprzedazyLinijki", "DSL_ID");
            var linijka = new Dictionary<string, object>
            {
                ["DSL_ID"] = id, ["DSL_DSRID"] = dsrId, ["DSL_NrPozycji"] = NastepnaPozycja(ctx, dsrId), ["DSL_ARTID"] = artId, ["DSL_Nazwa"] = art["ART_Nazwa"],
                ["DSL_CTLID"] = cel?["CEL_CTLID"], ["DSL_DLTID"] = art["ART_ARRID"], ["DSL_DLSID"] = 1, ["DSL_Ilosc"] = ilosc, ["DSL_Zawartosc"] = zawartosc,
                ["DSL_Cena"] = nominalna, ["DSL_CenaNominalnaBrutto"] = nominalna, ["DSL_CenaSprzedazyBrutto"] = CenaPoRabacie(ctx, nominalna, frb),
                ["DSL_VATProcent"] = art["VAT_Procent"], ["DSL_FRBID"] = frb > 0 ? (object)frb : null, ["DSL_CzyBlokadaRabatu"] = blokadaRabatu,
                ["DSL_DSLIDPowiazana"] = glowna, ["DSL_DSLID2StopienPowiazania"] = drugiStopien,
                ["DSL_InformacjeDoKuchni"] = ctx.Arg<string>("@p_strInformacjeDoKuchni")?.Trim(), ["DSL_Skladniki"] = ctx["@p_strSkladniki"],
                ["DSL_KolejnoscPodawania"] = ctx["@p_tiKolejnoscPodawania"], ["DSL_NrGoscia"] = ctx["@p_tiNrGoscia"],
                ["DSL_IloscCzesciKrojona"] = ctx.Arg<int>("@p_tiIloscCzesciKrojona"), ["DSL_IloscCzesciDzielona"] = ctx.Arg<int>("@p_tiIloscCzesciDzielona"),
                ["DSL_IloscTalerzy"] = ctx.Arg<int>("@p_tiIloscTalerzy"), ["DSL_OPRID"] = Operator(opr), ["DSL_STAID"] = sta["STA_ID"],
                ["DSL_DataDodania"] = ctx.Now, ["DSL_DataZamowienia"] = dataZamowienia,
            };
            Wstaw(ctx, "DSL_DokumentySprzedazyLinijki", linijka);

            foreach (var (op, artSkl, cenaSkl, zawSkl, sklArt, zel) in skladniki)
            {
                // a component of the article's set definition is in the set's price (with its surcharge); an extra one costs its price
                decimal cenaSprzedazySkl = zel == null ? cenaSkl : 0m;
                long idSkl = ctx.NextId("DSL_DokumentySprzedazyLinijki", "DSL_ID");
                Wstaw(ctx, "DSL_DokumentySprzedazyLinijki", new Dictionary<string, object>(linijka)
                {
                    ["DSL_ID"] = idSkl, ["DSL_NrPozycji"] = NastepnaPozycja(ctx, dsrId), ["DSL_ARTID"] = artSkl, ["DSL_Nazwa"] = sklArt["ART_Nazwa"], ["DSL_CTLID"] = null,
                    ["DSL_DLTID"] = 5, ["DSL_Ilosc"] = op == "DEL" ? 0m : ilosc * (zel == null ? 1m : Dec(zel["ZEL_Ilosc"])), ["DSL_Zawartosc"] = zawSkl,
                    ["DSL_Cena"] = cenaSkl, ["DSL_CenaNominalnaBrutto"] = cenaSprzedazySkl, ["DSL_CenaSprzedazyBrutto"] = CenaPoRabacie(ctx, cenaSprzedazySkl, frb),
                    ["DSL_VATProcent"] = sklArt["VAT_Procent"], ["DSL_DSLIDPowiazana"] = id, ["DSL_DSLID2StopienPowiazania"] = null,
                    ["DSL_ZELID"] = zel?["ZEL_ID"], ["DSL_ZGMID"] = zel?["ZEL_ZGMID"], ["DSL_InformacjeDoKuchni"] = null, ["DSL_Skladniki"] = op,
                });
            }
            WartoscLinijki(ctx, id);
            Przelicz(ctx, dsrId);
            ctx["@p_biDSL_ID"] = id;
            return Odpowiedz(ctx, id);
        }

        static int ZmienIlosc(RoutineContext ctx)
        {
            long id = ctx.Arg<long>("@DSL_ID");
            int w = SprawdzLinijke(ctx, id, out var l);
            if (w < 0) return w;
            decimal ilosc = ctx.Arg<decimal>("@Ilosc");
            if (ilosc <= 0) return Blad(ctx, BledneDane, "Ilość musi być większa od zera");
            var skladniki = Rekordy(ctx, "SELECT DSL_ID, DSL_Ilosc FROM DSL_DokumentySprzedazyLinijki WHERE DSL_DSLIDPowiazana = $1 AND DSL_DataStorna IS NULL", id);
            Rachunki.UstawIlosc(ctx, l, skladniki, ilosc);
            Przelicz(ctx, Lon(l["DSL_DSRID"]));
            return 1;
        }

        /// <summary>The line's discount (NULL: none), on the line and its priced components.</summary>
        static int Rabatuj(RoutineContext ctx)
        {
            long id = ctx.Arg<long>("@DSL_ID");
            int w = SprawdzLinijke(ctx, id, out var l);
            if (w < 0) return w;
            if ((bool)l["DSL_CzyBlokadaRabatu"]) return Blad(ctx, BledneDane, "Pozycja ma zablokowane rabatowanie");
            int frb = ctx.Arg<int>("@FRB_ID");
            if (frb > 0 && Rekord(ctx, "SELECT FRB_ID FROM FRB_FormyRabatowania WHERE FRB_ID = $1", frb) == null)
                return Blad(ctx, BrakDanych, "Nie znaleziono formy rabatowania " + frb);
            foreach (var p in Rekordy(ctx, "SELECT DSL_ID, DSL_CenaNominalnaBrutto FROM DSL_DokumentySprzedazyLinijki WHERE DSL_ID = $1 OR DSL_DSLIDPowiazana = $1", id))
                ctx.Execute("UPDATE DSL_DokumentySprzedazyLinijki SET DSL_FRBID = $2, DSL_CenaSprzedazyBrutto = $3 WHERE DSL_ID = $1",
                    p["DSL_ID"], frb > 0 ? (object)frb : null, CenaPoRabacie(ctx, Dec(p["DSL_CenaNominalnaBrutto"]), frb));
            WartoscLinijki(ctx, id);
            Przelicz(ctx, Lon(l["DSL_DSRID"]));
            return 1;
        }

        /// <summary>Voids a line with its components; a line already ordered needs right 10022 (void after ordering) at level 3.</summary>
        static int Stornuj(RoutineContext ctx)
        {
            long id = ctx.Arg<long>("@DSL_ID");
            int w = SprawdzLinijke(ctx, id, out var l);
            if (w < 0) return w;
            int opr = Operator(ctx.Arg<string>("@OPR"));
            if (((bool)l["DSL_CzyZamowiony"] || Int(l["DSL_DLSID"]) > 2) && Operatorzy.PoziomUprawnienia(ctx, opr, 10022) < 3)
                return Blad(ctx, BrakUprawnien, "Brak uprawnień do storna zamówionej pozycji");
            ctx.Execute(@"UPDATE DSL_DokumentySprzedazyLinijki SET DSL_DataStorna = $2, DSL_OPRIDStorna = $3, DSL_PowodStorna = $4, DSL_CzyWyslane = 0
                WHERE (DSL_ID = $1 OR DSL_DSLIDPowiazana = $1) AND DSL_DataStorna IS NULL", id, ctx.Now, opr, ctx["@Powod"]);
            Przelicz(ctx, Lon(l["DSL_DSRID"]));
            return 1;
        }
    }
}
