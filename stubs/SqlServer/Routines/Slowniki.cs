// SQL Server stand-in (not the vendor's routines): the ZALTAREN dictionary routines the mobile server reads
// (articles with prices, categories, keys, screens and buttons, sets and modifier groups, discounts, pay forms,
// kitchen notes, bill-screen functions, tables, opening and closing types, customers, hotel guests), written from
// their callers in 001_DrariDex and the app's reading of the same data (004), working on the tables of schema.sql.
using System;
using System.Collections.Generic;
using System.Linq;

namespace SqlServerStandIn
{
    public sealed class Slowniki : IRoutineModule
    {
        public void Register(Routines r)
        {
            r.TableFunction("fnMobile_ListaTowarow", "@STA_ID int", ListaTowarow);
            r.TableFunction("fnMobile_ListaKategorii", "@STA_ID int", ListaKategorii);
            r.TableFunction("fnMobile_ListaKlawiszy", "@STA_ID int", ListaKlawiszy);
            r.TableFunction("fnEKR_EkranyLista", "", ctx => ctx.Query("SELECT EKR_ID, EKR_Nazwa, EKR_Szerokosc, EKR_Wysokosc, EKR_Kolor, EKR_OBRID FROM EKR_Ekrany ORDER BY EKR_ID"));
            r.TableFunction("fnPRZ_PrzyciskiLista", "", ListaPrzyciskow);
            r.TableFunction("fnZGM_ListaModyfikacjiDlaArtykuluMobile", "@STA_ID int", ListaGrupModyfikacji);
            r.Procedure("spPBI_ARTZ", "@STA_Nr int, @ART_ID int, @Wynik int output", SkladnikiZestawu);
            r.TableFunction("fnFRB_ListaFormRabatowaniaDlaStanowiskaMobile", "@STA_ID int, @NazwaWartosciUstalonej nvarchar(100) = ''", ListaRabatow);
            r.TableFunction("fnFPL_ListaFormPlatnosciDlaStanowiskaMobile", "@STA_ID int", ListaFormPlatnosci);
            r.TableFunction("fnOPZ_ListaOpisow", "@STA_ID int", ListaOpisow);
            r.TableFunction("fnFEB_Lista", "@STA_ID int", ListaFEB);
            r.TableFunction("fnSTO_ListaStolikow", "@STA_ID int", ctx => ctx.Query(@"SELECT STO_Stoliki.* FROM STO_Stoliki
                JOIN SSP_StanowiskaSprzedazy ON SSP_SSGID = STO_SSGID JOIN STA_Stanowiska ON STA_SSPID = SSP_ID
                WHERE STA_ID = $1 ORDER BY STO_Nr", ctx.Arg<int>("STA_ID")));
            r.TableFunction("fnTOR_ListaTypowOtwarcRachunkow", "@STA_ID int", ctx => ctx.Query("SELECT * FROM TOR_TypyOtwarciaRachunkow ORDER BY TOR_Kolejnosc, TOR_ID"));
            r.TableFunction("fnTZR_ListaTypowZamknieciaRachunkuMobile", "@STA_ID int", ctx => ctx.Query(@"SELECT TZR_ID, TZR_Skrot, TZR_Nazwa, TZR_CzyRachunek, TZR_CzyFaktura, TZR_CzyZastrzezony
                FROM TZR_TypyZamknieciaRachunku WHERE TZR_CzyDostepny = 1 ORDER BY TZR_ID"));
            r.TableFunction("fnKON_MobileListaKontrahentow", "", ctx => ctx.Query($"SELECT {KontrahentKolumny} FROM KON_Kontrahenci WHERE KON_CzyUsuniety = 0 ORDER BY KON_Nazwa"));
            r.TableFunction("fnKON_OdczytajKarteKlienta", "@Numer nvarchar(100), @Rodzaj int = 1", ctx => ctx.Query(
                $"SELECT {KontrahentKolumny}, KON_ZapisNaKarcie FROM KON_Kontrahenci WHERE KON_ZapisNaKarcie = $1 ORDER BY KON_DataWaznosciKarty DESC",
                (ctx.Arg<string>("Numer") ?? "").Trim()));
            r.TableFunction("fnRZN_ListaMeldunkowDlaAutoryzacji", "@Nazwisko nvarchar(100), @Pokoj nvarchar(50), @RZN_ID bigint, @Data datetime", ListaMeldunkow);
        }

        const string KontrahentKolumny = "KON_ID, KON_Nr, KON_Skrot, KON_Nazwa, KON_NIP, KON_Adres, KON_KodPocztowy, KON_Miejscowosc, KON_Telefon, KON_FPLID, KON_FRBID, KON_DataWaznosciKarty, KON_CzyUsuniety, KON_CzyZablokowany";

        /// <summary>The CEL column of a day of the week.</summary>
        internal static string KolumnaDnia(DateTime d)
        {
            switch (d.DayOfWeek)
            {
                case DayOfWeek.Monday: return "CEL_CzyPn";
                case DayOfWeek.Tuesday: return "CEL_CzyWt";
                case DayOfWeek.Wednesday: return "CEL_CzySr";
                case DayOfWeek.Thursday: return "CEL_CzyCz";
                case DayOfWeek.Friday: return "CEL_CzyPt";
                case DayOfWeek.Saturday: return "CEL_CzySo";
                default: return "CEL_CzyNd";
            }
        }

        /// <summary>Articles for sale (not deleted or blocked) with their price now at the station's price level
        /// (the price line of the day and hour, the first price line type); CzySprzedazZastrzezona is never NULL.</summary>
        static ResultSet ListaTowarow(RoutineContext ctx)
        {
            int cen = Operatorzy.PoziomCenowy(ctx, ctx.Arg<int>("STA_ID"), ctx.Now);
            return ctx.Query($@"SELECT ART_ID, ART_Nr, ART_Skrot, ART_Nazwa, ART_Opis, ART_ARRID, ART_CenaKatalogowa, ART_CzyCenaOtwarta,
                    ART_PrecyzjaSprzedazy, ART_Kolor, ART_PunktyPlus, ART_PunktyMinus, VAT_Procent,
                    (SELECT CEL_Cena FROM CEL_CennikiLinijki LEFT JOIN CTL_CennikiTypyLinijek ON CTL_ID = CEL_CTLID
                      WHERE CEL_ARTID = ART_ID AND CEL_CENID = $1 AND {KolumnaDnia(ctx.Now)} = 1
                        AND IFNULL(CEL_GodzinaOd, 0) <= $2 AND IFNULL(CEL_GodzinaDo, 1440) > $2
                      ORDER BY CTL_Nr, CEL_ID LIMIT 1) AS CenaSprzedazy,
                    ART_CzySprzedazZastrzezona AS CzySprzedazZastrzezona
                FROM ART_Artykuly LEFT JOIN VAT_StawkiVAT ON VAT_ID = ART_VATID
                WHERE ART_CzyUsuniety = 0 AND ART_CzyZablokowany = 0 ORDER BY ART_Nr, ART_ID", cen, ctx.Now.Hour * 60 + ctx.Now.Minute)
                .SetType("CenaSprzedazy", SqlType.Decimal);
        }

        /// <summary>Categories sold at the station's sales point. The caller joins KAT_Kategorie for the flags, so they are not here.</summary>
        static ResultSet ListaKategorii(RoutineContext ctx) =>
            ctx.Query(@"SELECT KAT_ID, KAT_Nr, KAT_Skrot, KAT_Nazwa, KAT_KGRID, KAT_KATIDNadrzednej, KAT_Kolor FROM KAT_Kategorie
                WHERE KAT_ID IN (SELECT SXK_KATID FROM SXK_SspXKat JOIN STA_Stanowiska ON STA_SSPID = SXK_SSPID WHERE STA_ID = $1)
                ORDER BY KAT_Nr, KAT_ID", ctx.Arg<int>("STA_ID"));

        /// <summary>The keys of the simple menu: a folder (TypKlawisza 1, IDKlawisza = KAT_ID) for each category of the sales point
        /// (no kitchen-feature ones), under its parent when that one is there too (else at the top, 0), and an article key
        /// (TypKlawisza 2, Dana = ART_ID, DanaDodatkowa = ART_ARRID) for each article of the category not hidden at the sales point.</summary>
        static ResultSet ListaKlawiszy(RoutineContext ctx)
        {
            int staId = ctx.Arg<int>("STA_ID");
            var kat = ctx.Query(@"SELECT KAT_ID, KAT_KATIDNadrzednej, KAT_Nr, KAT_Nazwa FROM KAT_Kategorie
                WHERE KAT_CzyCechaK = 0 AND KAT_CzyCechaP = 0 AND KAT_CzyCechaR = 0
                  AND KAT_ID IN (SELECT SXK_KATID FROM SXK_SspXKat JOIN STA_Stanowiska ON STA_SSPID = SXK_SSPID WHERE STA_ID = $1)", staId);
            var art = ctx.Query(@"SELECT ART_ID, AXK_KATID, ART_Nr, ART_Nazwa, ART_ARRID FROM AXK_ArtXKat JOIN ART_Artykuly ON ART_ID = AXK_ARTID
                WHERE ART_CzyUsuniety = 0 AND ART_CzyZablokowany = 0
                  AND AXK_KATID IN (SELECT SXK_KATID FROM SXK_SspXKat JOIN STA_Stanowiska ON STA_SSPID = SXK_SSPID WHERE STA_ID = $1)
                  AND ART_ID NOT IN (SELECT ARU_ARTID FROM ARU_ArtykulyUkryte JOIN STA_Stanowiska ON STA_SSPID = ARU_SSPID WHERE STA_ID = $1)", staId);
            var rs = new ResultSet();
            foreach (var n in new[] { "TypKlawisza", "IDKlawisza", "Dana", "DanaDodatkowa", "IDNadrzedny", "Nr" }) rs.Columns.Add(new Column(n, SqlType.Int));
            rs.Columns.Add(new Column("Opis", SqlType.NVarChar));
            var katIds = new HashSet<int>(kat.Rows.Select(w => Convert.ToInt32(w[0])));
            foreach (var w in kat.Rows)
            {
                int id = Convert.ToInt32(w[0]), nadrz = w[1] == null ? 0 : Convert.ToInt32(w[1]);
                rs.Rows.Add(new object[] { 1, id, id, 0, katIds.Contains(nadrz) ? nadrz : 0, w[2], w[3] });
            }
            foreach (var w in art.Rows)
                if (katIds.Contains(Convert.ToInt32(w[1])))
                    rs.Rows.Add(new object[] { 2, w[0], w[0], Convert.ToInt32(w[4]), w[1], w[2], w[3] });
            return rs;
        }

        /// <summary>Buttons of the screens; an automatic name is the article's name. Usun (to delete) is 0: buttons live in the table until deleted.</summary>
        static ResultSet ListaPrzyciskow(RoutineContext ctx) =>
            ctx.Query(@"SELECT PRZ_ID, PRZ_EKRID, PRZ_EKRIDParent, PRZ_ARTID, PRZ_KATID, PRZ_PozycjaX, PRZ_PozycjaY, PRZ_Wysokosc, PRZ_Szerokosc,
                    CASE WHEN PRZ_CzyAutomatycznaNazwa = 1 AND ART_Nazwa IS NOT NULL THEN ART_Nazwa ELSE PRZ_Opis END AS PRZ_Opis,
                    PRZ_Kolor, PRZ_OBRID, PRZ_FontName, PRZ_FontSize, PRZ_CzyFontBold, PRZ_CzyFontItalic, PRZ_CzyFontUnderline, PRZ_FontColor,
                    0 AS Usun, PRZ_CzyAutomatycznaNazwa, PRZ_CzyAutomatycznaCena
                FROM PRZ_Przyciski LEFT JOIN ART_Artykuly ON ART_ID = PRZ_ARTID ORDER BY PRZ_EKRID, PRZ_ID")
               .SetType("PRZ_Opis", SqlType.NVarChar).SetType("Usun", SqlType.Bit);

        /// <summary>Modifier groups of the articles' sets (ZEN), with the article they belong to.</summary>
        static ResultSet ListaGrupModyfikacji(RoutineContext ctx) =>
            ctx.Query(@"SELECT ZEN_ID, ZEN_ARTID AS ART_ID, ZGM_ID, ZGM_Skrot, ZGM_Nazwa, ZGM_MinIloscDoWybrania, ZGM_MaxIloscDoWybrania, ZGM_Kolejnosc
                FROM ZGM_ZestawyGrupyModyfikacji JOIN ZEN_ZestawyNaglowki ON ZEN_ID = ZGM_ZENID JOIN ART_Artykuly ON ART_ID = ZEN_ARTID
                WHERE ART_CzyUsuniety = 0 ORDER BY ZEN_ID, ZGM_Kolejnosc");

        /// <summary>The components of an article's set (fixed parts with ZGM_ID 0, choices with their group), each with its price line
        /// at the station's price level (the component's price line type, else the first). Sends them as its result set;
        /// @Wynik and the return value: how many.</summary>
        static int SkladnikiZestawu(RoutineContext ctx)
        {
            int staId = RachunkiWspolne.Int(RachunkiWspolne.StanowiskoPoNr(ctx, ctx.Arg<int>("STA_Nr"))?["STA_ID"]);
            int cen = Operatorzy.PoziomCenowy(ctx, staId, ctx.Now);
            var rs = ctx.Query(@"SELECT ZEL_ID, ZEN_ARTID AS ART_ID, ZEL_ARTID, A.ART_Nazwa, A.ART_Kolor, C.CTL_ID, C.CTL_Skrot,
                    IFNULL(ZEL_ZGMID, 0) AS ZGM_ID, ZGM_Skrot, ZGM_MinIloscDoWybrania, ZGM_MaxIloscDoWybrania,
                    ZEL_Ilosc, ZEL_Cena, ZEL_CzyWybrany, ZEL_CzyCenaDodawanaDoCenyArtykuluSprzedawanego,
                    ZEL_CzyCenaOdejmowanaOdCenyArtykuluSprzedawanego, ZEL_CzyCenaOdejmowanaPonizejCenySprzedazyArtykulu,
                    CEL_Cena, CEL_Zawartosc, CEL_GodzinaOd, CEL_GodzinaDo, CEL_CzyPn, CEL_CzyWt, CEL_CzySr, CEL_CzyCz, CEL_CzyPt, CEL_CzySo, CEL_CzyNd
                FROM ZEL_ZestawyLinijki
                JOIN ZEN_ZestawyNaglowki ON ZEN_ID = ZEL_ZENID
                JOIN ART_Artykuly A ON A.ART_ID = ZEL_ARTID
                LEFT JOIN ZGM_ZestawyGrupyModyfikacji ON ZGM_ID = ZEL_ZGMID
                LEFT JOIN CEL_CennikiLinijki ON CEL_ID = (SELECT L.CEL_ID FROM CEL_CennikiLinijki L LEFT JOIN CTL_CennikiTypyLinijek T ON T.CTL_ID = L.CEL_CTLID
                    WHERE L.CEL_ARTID = ZEL_ARTID AND L.CEL_CENID = $2 AND (ZEL_CTLID IS NULL OR L.CEL_CTLID = ZEL_CTLID) ORDER BY T.CTL_Nr, L.CEL_ID LIMIT 1)
                LEFT JOIN CTL_CennikiTypyLinijek C ON C.CTL_ID = IFNULL(ZEL_CTLID, CEL_CTLID)
                WHERE ZEN_ARTID = $1
                ORDER BY IFNULL(ZGM_Kolejnosc, 0), ZEL_Kolejnosc, ZEL_ID", ctx.Arg<int>("ART_ID"), cen)
                .SetType("ZGM_ID", SqlType.Int);
            ctx.Send(rs);
            ctx["Wynik"] = rs.Rows.Count;
            return rs.Rows.Count;
        }

        /// <summary>Discount forms available (tips too, by their own type), flagged when assigned to the station's sales point; the form
        /// named as the fixed value (the second argument) is left out: the app offers the fixed value itself.</summary>
        static ResultSet ListaRabatow(RoutineContext ctx) =>
            ctx.Query(@"SELECT FRB_ID, FRB_Nr, FRB_Skrot, FRB_Nazwa, FRB_FRTID, FRB_ProcentRabatu, FRB_Kwota, FRB_Opis,
                    CASE WHEN EXISTS (SELECT 1 FROM RXS_FrbXSsp JOIN STA_Stanowiska ON STA_SSPID = RXS_SSPID WHERE RXS_FRBID = FRB_ID AND STA_ID = $1) THEN 1 ELSE 0 END AS FRB_CzyPrzypisanyDoSSP,
                    FRB_CzyZastrzezony
                FROM FRB_FormyRabatowania WHERE FRB_CzyDostepny = 1 AND FRB_Nazwa <> $2 ORDER BY FRB_ID",
                ctx.Arg<int>("STA_ID"), (ctx.Arg<string>("NazwaWartosciUstalonej") ?? "").Trim())
               .SetType("FRB_CzyPrzypisanyDoSSP", SqlType.Bit);

        /// <summary>Pay forms available at the station's sales point (all available ones when none is assigned to it).</summary>
        static ResultSet ListaFormPlatnosci(RoutineContext ctx) =>
            ctx.Query(@"SELECT FPL_ID, FPL_Nr, FPL_Skrot, FPL_Nazwa, FPL_FPTID, FPL_SAUID, FPL_TZRID, FPL_CzyZastrzezona FROM FPL_FormyPlatnosci
                WHERE FPL_CzyDostepna = 1
                  AND (NOT EXISTS (SELECT 1 FROM FXS_FplXSsp JOIN STA_Stanowiska ON STA_SSPID = FXS_SSPID WHERE STA_ID = $1)
                       OR FPL_ID IN (SELECT FXS_FPLID FROM FXS_FplXSsp JOIN STA_Stanowiska ON STA_SSPID = FXS_SSPID WHERE STA_ID = $1))
                ORDER BY FPL_Nr", ctx.Arg<int>("STA_ID"));

        /// <summary>Predefined kitchen notes: the common ones (KAT_ID 0) and those of the sales point's categories.</summary>
        static ResultSet ListaOpisow(RoutineContext ctx) =>
            ctx.Query(@"SELECT OPZ_ID, IFNULL(OPZ_KATID, 0) AS KAT_ID, OPZ_Opis AS Opis FROM OPZ_OpisyDoKuchni
                WHERE OPZ_KATID IS NULL OR OPZ_KATID IN (SELECT SXK_KATID FROM SXK_SspXKat JOIN STA_Stanowiska ON STA_SSPID = SXK_SSPID WHERE STA_ID = $1)
                ORDER BY OPZ_Kolejnosc, OPZ_ID", ctx.Arg<int>("STA_ID"))
               .SetType("KAT_ID", SqlType.Int);

        /// <summary>Bill-screen functions, available as the sales point sets them (FXP), else as the function is.</summary>
        static ResultSet ListaFEB(RoutineContext ctx) =>
            ctx.Query(@"SELECT FEB_ID, FEB_Nazwa,
                    IFNULL((SELECT FXP_CzyDostepny FROM FXP_FebXSsp JOIN STA_Stanowiska ON STA_SSPID = FXP_SSPID WHERE STA_ID = $1 AND FXP_FEBID = FEB_ID LIMIT 1), FEB_CzyDostepny) AS FEB_CzyDostepny
                FROM FEB_FunkcjeEkranuBonowania ORDER BY FEB_ID", ctx.Arg<int>("STA_ID"))
               .SetType("FEB_CzyDostepny", SqlType.Bit);

        /// <summary>Guests of rooms checked in on the day (not checked out, reservation not cancelled), in a room (or all for ''),
        /// of a reservation (or all for 0), by surname start. Ids is "RZM_ID|RZL_ID"; PozostalyLimit is the guest's daily limit
        /// less the bills charged to the guest that day (a guest with no limit: 99999999.99).</summary>
        static ResultSet ListaMeldunkow(RoutineContext ctx)
        {
            DateTime dzien = ctx.Arg<DateTime>("Data", ctx.Now);
            var q = ctx.Query(@"SELECT RZM_ID, RZN_ID, RZN_KONID, ZAS_Nazwa, RZL_ID, RZL_Imie, RZL_Nazwisko, RZL_ROWID, ROW_KwotaLimitu, RZN_Nr
                FROM RZM_RezerwacjeMeldunki
                JOIN RZN_Rezerwacje ON RZN_ID = RZM_RZNID
                JOIN ZAS_Zasoby ON ZAS_ID = RZM_ZASID
                LEFT JOIN RZL_RezerwacjeLudzie ON RZL_RZMID = RZM_ID
                LEFT JOIN ROW_Limity ON ROW_ID = RZL_ROWID
                WHERE RZN_CzyAnulowana = 0 AND RZM_DataWymeldowania IS NULL AND RZM_DataOd <= $1 AND (RZM_DataDo IS NULL OR RZM_DataDo >= $1)
                  AND ($2 = '' OR ZAS_Nazwa = $2) AND ($3 = 0 OR RZN_ID = $3) AND ($4 = '' OR RZL_Nazwisko LIKE $4 || '%')
                ORDER BY ZAS_Nazwa, RZM_ID, RZL_ID",
                dzien, (ctx.Arg<string>("Pokoj") ?? "").Trim(), ctx.Arg<long>("RZN_ID"), (ctx.Arg<string>("Nazwisko") ?? "").Trim());
            var rs = new ResultSet();
            rs.Columns.Add(new Column("RZM_ID", SqlType.BigInt));
            rs.Columns.Add(new Column("RZN_ID", SqlType.BigInt));
            rs.Columns.Add(new Column("RZN_KONID", SqlType.Int));
            rs.Columns.Add(new Column("ZAS_Nazwa", SqlType.NVarChar));
            rs.Columns.Add(new Column("Opis", SqlType.NVarChar));
            rs.Columns.Add(new Column("Ids", SqlType.NVarChar));
            rs.Columns.Add(new Column("RZL_ID", SqlType.BigInt));
            rs.Columns.Add(new Column("ROW_ID", SqlType.Int));
            rs.Columns.Add(new Column("PozostalyLimit", SqlType.Decimal) { Scale = 2 });
            foreach (var w in q.Rows)
            {
                long rzl = w[4] == null ? 0 : Convert.ToInt64(w[4]);
                decimal pozostaly = 99999999.99m;
                if (w[8] != null)
                    pozostaly = Convert.ToDecimal(w[8]) - Hotel.Wydane(ctx, rzl, dzien);
                string opis = ((w[5] ?? "") + " " + (w[6] ?? "")).Trim();
                rs.Rows.Add(new object[] { w[0], w[1], w[2], w[3], opis.Length > 0 ? opis : w[9], w[0] + "|" + rzl, rzl, w[7], pozostaly });
            }
            return rs;
        }
    }
}
