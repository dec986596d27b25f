// SQL Server stand-in (not Microsoft's product): the ZALTAREN routines for bills (DSR), written from their callers in
// 001_DrariDex (KomendySQL, DataLayer, RachunekController, RozkazController). Procedures called as
// "exec @i=sp ... select @i" answer through their return value only (>0 success, <0 error, the text PRINTed).
using System;
using System.Collections.Generic;
using System.Linq;
using static SqlServerStandIn.RachunkiWspolne;

namespace SqlServerStandIn
{
    /// <summary>
    /// Registers the bill routines with the Routines registry, each under its name and parameter
    /// list, and carries them out against the DSR, DSL, DSP, DSU and POB tables. Most procedures
    /// that change a bill are wrapped by NaRachunku. The wrapper first checks the bill with
    /// SprawdzRachunek and returns its negative code unchanged. Otherwise it applies the change
    /// and, when the change answers a positive value, recalculates the bill with Przelicz. Opening
    /// a bill requires a station, an open shift of that station's sales point (from
    /// Operatorzy.OtwartaZmiana) and a known opening type. The new bill is numbered one past the
    /// shift's highest bill number. Errors are negative codes returned through Blad together with a
    /// message.
    /// </summary>
    public sealed class Rachunki : IRoutineModule
    {
        public void Register(Routines r)
        {
            r.Procedure("spDSR_OtworzRachunek",
                "@DSR_ID bigint output, @STA_ID int, @CEN_ID int, @WartoscUstalona decimal(18,2), @CzasPrzygotowania datetime, @OPR_ID int, " +
                "@Opis nvarchar(500), @STO_ID int, @NrStolika nvarchar(20), @TOR_ID tinyint, @TZR_ID tinyint, @KON_ID int, @OpisDostawy nvarchar(500), " +
                "@Telefon nvarchar(50), @IloscGosci decimal(18,2), @CzyRachunekZKontrolaSalda bit, @FRB_ID int, @OBS_ID int, @ADR_ID int, " +
                "@FRBIDFormyPlatnosci int, @RZN_ID bigint", OtworzRachunek);
            r.TableFunction("fnDSR_ListaRachunkowBonownikAndroid", "@STA_Nr int, @OPR nvarchar(20)", ListaRachunkow);
            r.TableFunction("fnDSR_ListaZajetosciStolikow", "@STA_ID int", ListaZajetosciStolikow);
            r.Procedure("spDSR_ZmienTypOtwarcia",
                "@DSR_ID bigint, @STA_ID int, @CzyCzasPrzygotowania bit, @CzasPrzygotowania datetime, @CzyWartoscUstalona bit, @WartoscUstalona decimal(18,2), " +
                "@CzyRabat bit, @FRB_ID int, @OPR_ID int, @Opis nvarchar(500), @STO_ID int, @NrStolika nvarchar(20), @TOR_ID tinyint, @KON_ID int, " +
                "@OpisDostawy nvarchar(500), @Telefon nvarchar(50), @OBS_ID int, @ADR_ID int, @CzyRZN bit, @NrPokoju nvarchar(50), @RZN_ID bigint", NaRachunku(ZmienTypOtwarcia));
            r.Procedure("spDSR_Wyjscie", "@DSR_ID bigint, @STA_ID int, @OPR_ID int", NaRachunku(Wyjscie));
            r.Procedure("spDSR_PrzypisanieRachunkuInnemuKelnerowi", "@DSR_ID bigint, @OPR_IDNowy int, @OPR_ID int, @STA_ID int", NaRachunku(PrzypiszKelnerowi));
            r.Procedure("spDSR_PrzejmijRachunek", "@DSR_ID bigint, @STA_ID int, @OPR_ID int, @CzyPrzejecie bit", NaRachunku(PrzejmijRachunek));
            r.Procedure("spDSR_PrzekazOperatorowi", "@DSR_ID bigint, @STA_ID int, @OPR_IDNadawca int, @OPR_IDOdbiorca int, @CzyPrzekazanie bit", NaRachunku(PrzekazOperatorowi));
            r.Procedure("spDSR_StornujWszystko", "@DSR_ID bigint, @STA_ID int, @OPR_ID int, @Powod nvarchar(200)", NaRachunku(StornujWszystko));
            r.Procedure("spDSR_PodzielDlaPOS", "@DSR_ID bigint, @STA_ID int, @OPR_ID int, @IloscRachunkow int, @Linijki nvarchar(4000), @CzyDrukowac bit", Podziel);
            r.Procedure("spDSR_Polacz", "@DSR_ID bigint, @STA_ID int, @OPR_ID int, @Dolaczane nvarchar(4000)", NaRachunku(Polacz));
            r.Procedure("spDSR_ZmienNapiwek", "@OPR_ID int, @STA_ID int, @DSR_ID bigint, @FRB_ID int", NaRachunku(ZmienNapiwek));
            r.Procedure("spDSL_PrzeliczDokumentSprzedazy",
                "@Tryb tinyint, @CzyTylkoLinijki bit, @DSR_ID bigint, @STA_ID int, @OPR_ID int, @FRB_ID int, @FPL_ID tinyint, " +
                "@CzyWartoscUstalona bit, @WartoscUstalona decimal(18,2), @CzyNapiwek bit, @KwotaNapiwku decimal(18,2)", PrzeliczDokument);
            r.ScalarFunction("fnDSR_CzyRachunekJestZamkniety", "@DSR_ID bigint", SqlType.Bit, ctx =>
            {
                var dsr = Rachunek(ctx, ctx.Arg<long>("@DSR_ID"));
                return dsr == null || CzyZamkniety(dsr);
            });
            r.Procedure("spDSL_WpiszFormyPlatnosci",
                "@DSR_ID bigint, @FPL_ID tinyint, @FPL_ID2 tinyint, @Kwota1 decimal(18,2), @Kwota2 decimal(18,2), @STA_ID int, @OPR_ID int", NaRachunku(WpiszFormyPlatnosci));
            r.Procedure("spDSR_ZamknijRachunek", "@DSR_ID bigint, @STA_ID int, @OPR_ID int, @TZR_ID int, @CzyDrukowac bit, @Opis nvarchar(500)", NaRachunku(ZamknijRachunek));
            r.Procedure("spDSU_NIPDoParagonu", "@DSR_ID bigint, @STA_ID int, @OPR_ID int, @NIP nvarchar(30)", ctx =>
            {
                int w = SprawdzRachunek(ctx, ctx.Arg<long>("@DSR_ID"), out _);
                if (w < 0) return w;
                Uzupelnienie(ctx, ctx.Arg<long>("@DSR_ID"), "DSU_NIP", ctx.Arg<string>("@NIP")?.Trim());
                return 1;
            });
            r.Procedure("spEdytujPOB_PoleceniaBonownikow",
                "@POB_ID int, @POB_STA nvarchar(20), @POB_DSRID bigint, @POB_Polecenie tinyint, @POB_Dane nvarchar(4000), @POB_Odpowiedz nvarchar(500), @POB_OPRID int",
                PolecenieDoPosa);
            r.Procedure("spLOG_Zapisz",
                "@LOG_OPRID int, @LOG_LOTID int, @LOG_LOPID int, @LOG_STAID int, @LOG_Klucz bigint, @LOG_Tabela nvarchar(100), @LOG_Zapis nvarchar(4000), @LOG_CzyWyslane bit = 0",
                ctx =>
                {
                    Operatorzy.Loguj(ctx, ctx.Arg<int>("@LOG_OPRID"), ctx.Arg<int>("@LOG_STAID"), ctx.Arg<int>("@LOG_LOTID"), ctx.Arg<long>("@LOG_Klucz"),
                        ctx.Arg<string>("@LOG_Tabela"), ctx.Arg<string>("@LOG_Zapis"), ctx.Arg<int>("@LOG_LOPID"), ctx.Arg<bool>("@LOG_CzyWyslane"));
                    return 1;
                });
        }

        /// <summary>A procedure changing the bill @DSR_ID: only while the bill may still change; after the change (1, or an error
        /// code) the bill's totals are brought up to date.</summary>
        static Func<RoutineContext, int> NaRachunku(Func<RoutineContext, long, int> zmiana) => ctx =>
        {
            long id = ctx.Arg<long>("@DSR_ID");
            int w = SprawdzRachunek(ctx, id, out _);
            if (w < 0) return w;
            w = zmiana(ctx, id);
            if (w > 0) Przelicz(ctx, id);
            return w;
        };

        /// <summary>The opening type @TOR_ID and the table @STO_ID (null: none), or an error code (PRINTed) when the type is unknown
        /// or needs a table and has none.</summary>
        static int TypIStolik(RoutineContext ctx, out Dictionary<string, object> tor, out Dictionary<string, object> sto)
        {
            int stoId = ctx.Arg<int>("@STO_ID");
            sto = stoId > 0 ? Rekord(ctx, "SELECT STO_ID, STO_Nr FROM STO_Stoliki WHERE STO_ID = $1 AND STO_CzyUsuniety = 0", stoId) : null;
            tor = Rekord(ctx, "SELECT TOR_CzyWymagaWskazaniaStolika, TOR_FRBID FROM TOR_TypyOtwarciaRachunkow WHERE TOR_ID = $1", ctx["@TOR_ID"]);
            if (tor == null) return Blad(ctx, BledneDane, "Nieznany typ otwarcia rachunku " + ctx["@TOR_ID"]);
            if ((bool)tor["TOR_CzyWymagaWskazaniaStolika"] && sto == null) return Blad(ctx, BledneDane, "Typ otwarcia wymaga wskazania stolika");
            return 1;
        }

        static int OtworzRachunek(RoutineContext ctx)
        {
            var sta = StanowiskoPoId(ctx, ctx.Arg<int>("@STA_ID"));
            if (sta == null) return Blad(ctx, BrakDanych, "Nie znaleziono stanowiska " + ctx["@STA_ID"]);
            var zmiana = Rekord(ctx, "SELECT DSN_ID, DSN_Nr FROM DSN_DokumentySprzedazyZmiany WHERE DSN_ID = $1", Operatorzy.OtwartaZmiana(ctx, Int(sta["STA_ID"])));
            if (zmiana == null) return Blad(ctx, BrakZmiany, "Brak otwartej zmiany");
            int w = TypIStolik(ctx, out var tor, out var sto);
            if (w < 0) return w;

            long id = ctx.NextId("DSR_DokumentySprzedazyRachunki", "DSR_ID");
            int nr = ctx.Scalar<int>("SELECT IFNULL(MAX(DSR_NrRachunku), 0) + 1 FROM DSR_DokumentySprzedazyRachunki WHERE DSR_DSNID = $1", 1, zmiana["DSN_ID"]);
            string nrStolika = ctx.Arg<string>("@NrStolika")?.Trim();
            int frb = ctx.Arg<int>("@FRB_ID") > 0 ? ctx.Arg<int>("@FRB_ID") : Int(tor["TOR_FRBID"]);
            Wstaw(ctx, "DSR_DokumentySprzedazyRachunki", new Dictionary<string, object>
            {
                ["DSR_ID"] = id, ["DSR_DSNID"] = zmiana["DSN_ID"], ["DSR_NrRachunku"] = nr, ["DSR_NrPelny"] = $"{nr}/{zmiana["DSN_Nr"]}/{ctx.Now.Year}",
                ["DSR_STAID"] = sta["STA_ID"], ["DSR_SSPID"] = sta["STA_SSPID"], ["DSR_OPRID"] = ctx["@OPR_ID"], ["DSR_OPRIDOtwarcia"] = ctx["@OPR_ID"],
                ["DSR_CENID"] = ctx.Arg<int>("@CEN_ID") > 0 ? ctx.Arg<int>("@CEN_ID") : PoziomCenowy(ctx, sta),
                ["DSR_TORID"] = ctx["@TOR_ID"], ["DSR_TZRID"] = ctx["@TZR_ID"], ["DSR_STOID"] = sto?["STO_ID"],
                ["DSR_NrStolika"] = string.IsNullOrEmpty(nrStolika) ? sto?["STO_Nr"]?.ToString() : nrStolika,
                ["DSR_KONID"] = ctx.Arg<int>("@KON_ID") > 0 ? ctx["@KON_ID"] : null, ["DSR_FRBID"] = frb > 0 ? (object)frb : null,
                ["DSR_FRBIDFP"] = ctx.Arg<int>("@FRBIDFormyPlatnosci") > 0 ? ctx["@FRBIDFormyPlatnosci"] : null,
                ["DSR_OBSID"] = ctx.Arg<int>("@OBS_ID") > 0 ? ctx["@OBS_ID"] : null, ["DSR_ADRID"] = ctx.Arg<int>("@ADR_ID") > 0 ? ctx["@ADR_ID"] : null,
                ["DSR_RZNID"] = ctx.Arg<long>("@RZN_ID") > 0 ? ctx["@RZN_ID"] : null,
                ["DSR_Opis"] = ctx["@Opis"], ["DSR_OpisDostawy"] = ctx["@OpisDostawy"], ["DSR_Telefon"] = ctx["@Telefon"], ["DSR_IloscGosci"] = ctx["@IloscGosci"],
                ["DSR_CzySaldo"] = ctx.Arg<bool>("@CzyRachunekZKontrolaSalda"),
                ["DSR_CzyWartoscUstalona"] = ctx["@WartoscUstalona"] != null, ["DSR_WartoscUstalona"] = ctx["@WartoscUstalona"],
                ["DSR_CzasPrzygotowania"] = ctx["@CzasPrzygotowania"], ["DSR_DataOtwarcia"] = ctx.Now, ["DSR_KwotaRachunku"] = 0m, ["DSR_CenaNominalnaBrutto"] = 0m,
            });
            Przelicz(ctx, id);
            ctx["@DSR_ID"] = id;
            return 1;
        }

        /// <summary>Open bills of the station's sales point, every operator's (the app filters by waiter itself).</summary>
        static ResultSet ListaRachunkow(RoutineContext ctx)
        {
            var sta = StanowiskoPoNr(ctx, ctx.Arg<int>("@STA_Nr"));
            return ctx.Query(@"SELECT DSR_ID, DSR_Opis, DSR_KONID, IFNULL(OPR_Kolor, 0) AS Kolor,
                    TRIM(IFNULL(OPR_Nazwisko, '') || ' ' || IFNULL(OPR_Imie, '')) AS OPR_NazwiskoIIMie, DSR_CzyGotowyDoOdbioru, DSR_DataOtwarcia,
                    SUBSTR(DSR_DataOstatniejObslugi, 12, 5) AS DSR_DataOstatniejObslugi,
                    CASE WHEN DSR_CzasPrzygotowania IS NOT NULL AND DSR_CzasPrzygotowania < $2 THEN 1 ELSE 0 END AS DSR_CzyPrzekroczonyCzas,
                    DSR_TORID AS TOR_ID, DSR_OPRID, DSR_FRBID, DSR_STOID AS STO_ID, DSR_NrRachunku, DSR_NrPelny, VRAW_Wartosc AS DSR_KwotaRachunku,
                    (SELECT POB_Opis FROM POB_PoleceniaBonownikow WHERE POB_DSRID = DSR_ID AND POB_Odpowiedz <> 'OK' ORDER BY POB_ID DESC LIMIT 1) AS POB_Opis,
                    DSR_Timestamp AS ts, DSR_IloscRachunkowWstepnych AS IloscRachunkowWstepnych, DSR_OPRIDPrzekazany
                FROM DSR_DokumentySprzedazyRachunki
                LEFT JOIN OPR_Operatorzy ON OPR_ID = DSR_OPRID
                LEFT JOIN VRAW_RachunkiWartosc ON VRAW_DSRID = DSR_ID
                WHERE DSR_SSPID = $1 AND DSR_DataZamkniecia IS NULL AND DSR_DataAnulowania IS NULL AND DSR_DSRIDPolaczony IS NULL
                ORDER BY DSR_NrRachunku", sta?["STA_SSPID"], ctx.Now)
                .SetType("DSR_ID", SqlType.BigInt).SetType("Kolor", SqlType.Int).SetType("OPR_NazwiskoIIMie", SqlType.NVarChar)
                .SetType("DSR_DataOstatniejObslugi", SqlType.NVarChar).SetType("DSR_CzyPrzekroczonyCzas", SqlType.Bit).SetType("TOR_ID", SqlType.TinyInt)
                .SetType("DSR_KwotaRachunku", SqlType.Decimal).SetType("POB_Opis", SqlType.NVarChar).SetType("ts", SqlType.BigInt)
                .SetType("IloscRachunkowWstepnych", SqlType.Int);
        }

        /// <summary>Tables of the station's room group taken by open bills.</summary>
        static ResultSet ListaZajetosciStolikow(RoutineContext ctx)
        {
            var sta = StanowiskoPoId(ctx, ctx.Arg<int>("@STA_ID"));
            return ctx.Query(@"SELECT DSR_ID, DSR_NrRachunku, VRAW_Wartosc AS DSR_KwotaRachunku,
                    TRIM(IFNULL(OPR_Nazwisko, '') || ' ' || IFNULL(OPR_Imie, '')) AS OPR_NazwiskoIImie, STO_Nr, DSR_STOID
                FROM DSR_DokumentySprzedazyRachunki
                JOIN STO_Stoliki ON STO_ID = DSR_STOID AND STO_SSGID = $1
                LEFT JOIN OPR_Operatorzy ON OPR_ID = DSR_OPRID
                LEFT JOIN VRAW_RachunkiWartosc ON VRAW_DSRID = DSR_ID
                WHERE DSR_DataZamkniecia IS NULL AND DSR_DataAnulowania IS NULL AND DSR_DSRIDPolaczony IS NULL
                ORDER BY STO_Nr, DSR_NrRachunku", sta?["SSP_SSGID"])
                .SetType("DSR_ID", SqlType.BigInt).SetType("DSR_KwotaRachunku", SqlType.Decimal).SetType("OPR_NazwiskoIImie", SqlType.NVarChar);
        }

        static int ZmienTypOtwarcia(RoutineContext ctx, long id)
        {
            int w = TypIStolik(ctx, out _, out var sto);
            if (w < 0) return w;
            string nrStolika = ctx.Arg<string>("@NrStolika")?.Trim();
            ctx.Execute(@"UPDATE DSR_DokumentySprzedazyRachunki SET DSR_TORID = $2, DSR_STOID = $3, DSR_NrStolika = $4, DSR_Opis = $5, DSR_KONID = $6,
                    DSR_OpisDostawy = $7, DSR_Telefon = $8, DSR_OBSID = $9, DSR_ADRID = $10,
                    DSR_CzasPrzygotowania = CASE WHEN $11 = 1 THEN $12 ELSE NULL END WHERE DSR_ID = $1",
                id, ctx["@TOR_ID"], sto?["STO_ID"], string.IsNullOrEmpty(nrStolika) ? sto?["STO_Nr"]?.ToString() : nrStolika, ctx["@Opis"],
                ctx.Arg<int>("@KON_ID") > 0 ? ctx["@KON_ID"] : null, ctx["@OpisDostawy"], ctx["@Telefon"],
                ctx.Arg<int>("@OBS_ID") > 0 ? ctx["@OBS_ID"] : null, ctx.Arg<int>("@ADR_ID") > 0 ? ctx["@ADR_ID"] : null,
                ctx.Arg<bool>("@CzyCzasPrzygotowania"), ctx["@CzasPrzygotowania"]);
            return 1;
        }

        /// <summary>Leaving the bill sends its new lines to the kitchen: they become ordered (a delayed one when its time comes).</summary>
        static int Wyjscie(RoutineContext ctx, long id)
        {
            ctx.Execute(@"UPDATE DSL_DokumentySprzedazyLinijki SET DSL_DLSID = 3, DSL_CzyZamowiony = 1, DSL_DataZamowienia = IFNULL(DSL_DataZamowienia, $2), DSL_CzyWyslane = 0
                WHERE DSL_DSRID = $1 AND DSL_DataStorna IS NULL AND DSL_DLSID < 3 AND (DSL_DataZamowienia IS NULL OR DSL_DataZamowienia <= $2)", id, ctx.Now);
            return 1;
        }

        static int PrzypiszKelnerowi(RoutineContext ctx, long id)
        {
            if (Rekord(ctx, "SELECT OPR_ID FROM OPR_Operatorzy WHERE OPR_ID = $1", ctx["@OPR_IDNowy"]) == null)
                return Blad(ctx, BrakDanych, "Nie znaleziono operatora " + ctx["@OPR_IDNowy"]);
            ctx.Execute("UPDATE DSR_DokumentySprzedazyRachunki SET DSR_OPRID = $2, DSR_OPRIDPrzekazany = NULL WHERE DSR_ID = $1", id, ctx["@OPR_IDNowy"]);
            return 1;
        }

        /// <summary>The answer to a hand-over: taken (the bill becomes the operator's) or declined (the offer is dropped).</summary>
        static int PrzejmijRachunek(RoutineContext ctx, long id)
        {
            if (ctx.Arg<bool>("@CzyPrzejecie"))
                ctx.Execute("UPDATE DSR_DokumentySprzedazyRachunki SET DSR_OPRID = $2, DSR_OPRIDPrzekazany = NULL WHERE DSR_ID = $1", id, ctx["@OPR_ID"]);
            else
                ctx.Execute("UPDATE DSR_DokumentySprzedazyRachunki SET DSR_OPRIDPrzekazany = NULL WHERE DSR_ID = $1", id);
            return 1;
        }

        static int PrzekazOperatorowi(RoutineContext ctx, long id)
        {
            if (Rekord(ctx, "SELECT OPR_ID FROM OPR_Operatorzy WHERE OPR_ID = $1", ctx["@OPR_IDOdbiorca"]) == null)
                return Blad(ctx, BrakDanych, "Nie znaleziono operatora " + ctx["@OPR_IDOdbiorca"]);
            ctx.Execute("UPDATE DSR_DokumentySprzedazyRachunki SET DSR_OPRIDPrzekazany = $2 WHERE DSR_ID = $1", id, ctx["@OPR_IDOdbiorca"]);
            return 1;
        }

        /// <summary>Voids every line and the bill as a whole (the caller checked right 10022 for ordered lines).</summary>
        static int StornujWszystko(RoutineContext ctx, long id)
        {
            ctx.Execute("UPDATE DSL_DokumentySprzedazyLinijki SET DSL_DataStorna = $2, DSL_OPRIDStorna = $3, DSL_PowodStorna = $4, DSL_CzyWyslane = 0 WHERE DSL_DSRID = $1 AND DSL_DataStorna IS NULL",
                id, ctx.Now, ctx["@OPR_ID"], ctx["@Powod"]);
            ctx.Execute("UPDATE DSR_DokumentySprzedazyRachunki SET DSR_DataAnulowania = $2 WHERE DSR_ID = $1", id, ctx.Now);
            return 1;
        }

        /// <summary>Splits a bill into @IloscRachunkow: @Linijki holds per line "DSL_ID|q0|q1|...|" (q0 stays, qk goes to new bill k).
        /// A line wholly moved keeps its id; a part becomes a copy. Components follow their main line in proportion.</summary>
        static int Podziel(RoutineContext ctx)
        {
            long id = ctx.Arg<long>("@DSR_ID");
            int w = SprawdzRachunek(ctx, id, out var dsr);
            if (w < 0) return w;
            int ile = ctx.Arg<int>("@IloscRachunkow");
            if (ile < 2) return Blad(ctx, BledneDane, "Podział wymaga co najmniej dwóch rachunków");
            var pola = (ctx.Arg<string>("@Linijki") ?? "").Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries);

            var plan = new List<(Dictionary<string, object> Linijka, decimal[] Ilosci)>();
            for (int i = 0; i < pola.Length; i += ile + 1)
            {
                if (!long.TryParse(pola[i].Trim(), out long dslId)) return Blad(ctx, BledneDane, "Błędny opis podziału");
                var l = Rekord(ctx, "SELECT * FROM DSL_DokumentySprzedazyLinijki WHERE DSL_ID = $1 AND DSL_DSRID = $2 AND DSL_DataStorna IS NULL AND DSL_DSLIDPowiazana IS NULL", dslId, id);
                if (l == null) continue;   // components follow their line
                var ilosci = Enumerable.Range(0, ile).Select(k => i + 1 + k < pola.Length ? Liczba(pola[i + 1 + k]) : 0m).ToArray();
                decimal doPrzeniesienia = ilosci.Skip(1).Sum();
                if (doPrzeniesienia <= 0) continue;
                if (doPrzeniesienia > Dec(l["DSL_Ilosc"]) || ilosci.Any(q => q < 0))
                    return Blad(ctx, BledneDane, "Ilość do przeniesienia większa niż na pozycji " + l["DSL_Nazwa"]);
                plan.Add((l, ilosci));
            }
            if (plan.Count == 0) return Blad(ctx, BledneDane, "Brak pozycji do przeniesienia");

            int opr = ctx.Arg<int>("@OPR_ID");
            var nowe = new long[ile];
            foreach (var (l, ilosci) in plan)
            {
                long dslId = Lon(l["DSL_ID"]);
                decimal ilosc = Dec(l["DSL_Ilosc"]);
                decimal zostaje = ilosc - ilosci.Skip(1).Sum();
                var skladniki = Rekordy(ctx, "SELECT * FROM DSL_DokumentySprzedazyLinijki WHERE DSL_DSLIDPowiazana = $1 AND DSL_DataStorna IS NULL", dslId);
                int ostatni = Array.FindLastIndex(ilosci, q => q > 0);
                for (int k = 1; k < ile; k++)
                {
                    if (ilosci[k] <= 0) continue;
                    if (nowe[k] == 0) nowe[k] = NowyRachunekZPodzialu(ctx, dsr, opr);
                    if (zostaje == 0 && k == ostatni)
                    {
                        // the rest of the line goes as it is: the same line, moved
                        ctx.Execute("UPDATE DSL_DokumentySprzedazyLinijki SET DSL_DSRID = $2, DSL_NrPozycji = $3 WHERE DSL_ID = $1", dslId, nowe[k], NastepnaPozycja(ctx, nowe[k]));
                        UstawIlosc(ctx, l, skladniki, ilosci[k]);
                        foreach (var s in skladniki)
                            ctx.Execute("UPDATE DSL_DokumentySprzedazyLinijki SET DSL_DSRID = $2, DSL_NrPozycji = $3 WHERE DSL_ID = $1", s["DSL_ID"], nowe[k], NastepnaPozycja(ctx, nowe[k]));
                    }
                    else
                    {
                        long kopia = KopiujLinijke(ctx, l, nowe[k], ilosci[k] / ilosc, null);
                        foreach (var s in skladniki) KopiujLinijke(ctx, s, nowe[k], ilosci[k] / ilosc, kopia);
                    }
                }
                if (zostaje > 0) UstawIlosc(ctx, l, skladniki, zostaje);
            }
            Przelicz(ctx, id);
            foreach (long n in nowe.Where(n => n > 0)) Przelicz(ctx, n);
            return 1;
        }

        /// <summary>A new bill for a split: the original's header (table, type, price level) with its own number.</summary>
        static long NowyRachunekZPodzialu(RoutineContext ctx, Dictionary<string, object> dsr, int opr)
        {
            long id = ctx.NextId("DSR_DokumentySprzedazyRachunki", "DSR_ID");
            int nr = ctx.Scalar<int>("SELECT IFNULL(MAX(DSR_NrRachunku), 0) + 1 FROM DSR_DokumentySprzedazyRachunki WHERE DSR_DSNID = $1", 1, dsr["DSR_DSNID"]);
            var zmiana = Rekord(ctx, "SELECT DSN_Nr FROM DSN_DokumentySprzedazyZmiany WHERE DSN_ID = $1", dsr["DSR_DSNID"]);
            var nowy = new Dictionary<string, object>(dsr, StringComparer.OrdinalIgnoreCase)
            {
                ["DSR_ID"] = id, ["DSR_NrRachunku"] = nr, ["DSR_NrPelny"] = $"{nr}/{zmiana?["DSN_Nr"]}/{ctx.Now.Year}",
                ["DSR_OPRID"] = opr > 0 ? opr : dsr["DSR_OPRID"], ["DSR_OPRIDOtwarcia"] = opr > 0 ? opr : dsr["DSR_OPRID"], ["DSR_OPRIDPrzekazany"] = null,
                ["DSR_DataOtwarcia"] = ctx.Now, ["DSR_IloscRachunkowWstepnych"] = 0, ["DSR_KwotaRachunku"] = 0m, ["DSR_CenaNominalnaBrutto"] = 0m,
                ["DSR_CzyWartoscUstalona"] = false, ["DSR_WartoscUstalona"] = null, ["DSR_CzyNapiwek"] = false, ["DSR_KwotaNapiwku"] = null,
                ["DSR_FPLID"] = null, ["DSR_FPLID2"] = null,
            };
            Wstaw(ctx, "DSR_DokumentySprzedazyRachunki", nowy);
            return id;
        }

        /// <summary>A copy of a line on another bill with the given share of its quantity; returns the new id.</summary>
        static long KopiujLinijke(RoutineContext ctx, Dictionary<string, object> l, long dsrId, decimal udzial, long? glowna)
        {
            long id = ctx.NextId("DSL_DokumentySprzedazyLinijki", "DSL_ID");
            var kopia = new Dictionary<string, object>(l, StringComparer.OrdinalIgnoreCase)
            {
                ["DSL_ID"] = id, ["DSL_DSRID"] = dsrId, ["DSL_NrPozycji"] = NastepnaPozycja(ctx, dsrId),
                ["DSL_Ilosc"] = Math.Round(Dec(l["DSL_Ilosc"]) * udzial, 3), ["DSL_CzyWyslane"] = false,
            };
            if (glowna != null) kopia["DSL_DSLIDPowiazana"] = glowna;
            Wstaw(ctx, "DSL_DokumentySprzedazyLinijki", kopia);
            WartoscLinijki(ctx, id);
            return id;
        }

        /// <summary>A line's new quantity, its components scaled with it.</summary>
        internal static void UstawIlosc(RoutineContext ctx, Dictionary<string, object> l, List<Dictionary<string, object>> skladniki, decimal nowa)
        {
            decimal stara = Dec(l["DSL_Ilosc"]);
            ctx.Execute("UPDATE DSL_DokumentySprzedazyLinijki SET DSL_Ilosc = $2 WHERE DSL_ID = $1", l["DSL_ID"], nowa);
            if (stara != 0)
                foreach (var s in skladniki)
                    ctx.Execute("UPDATE DSL_DokumentySprzedazyLinijki SET DSL_Ilosc = $2 WHERE DSL_ID = $1", s["DSL_ID"], Math.Round(Dec(s["DSL_Ilosc"]) * nowa / stara, 3));
            WartoscLinijki(ctx, Lon(l["DSL_ID"]));
        }

        /// <summary>Merges the bills listed in @Dolaczane ("id|id|") into @DSR_ID: their lines move over, they end as merged.</summary>
        static int Polacz(RoutineContext ctx, long id)
        {
            var dolaczane = (ctx.Arg<string>("@Dolaczane") ?? "").Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(s => long.TryParse(s.Trim(), out long d) ? d : 0).Where(d => d > 0 && d != id).Distinct().ToList();
            if (dolaczane.Count == 0) return Blad(ctx, BledneDane, "Brak rachunków do połączenia");
            foreach (long d in dolaczane)
            {
                int w = SprawdzRachunek(ctx, d, out _);
                if (w < 0) return w;
            }
            foreach (long d in dolaczane)
            {
                foreach (var l in Rekordy(ctx, "SELECT DSL_ID FROM DSL_DokumentySprzedazyLinijki WHERE DSL_DSRID = $1 ORDER BY DSL_NrPozycji, DSL_ID", d))
                    ctx.Execute("UPDATE DSL_DokumentySprzedazyLinijki SET DSL_DSRID = $2, DSL_NrPozycji = $3, DSL_CzyWyslane = 0 WHERE DSL_ID = $1", l["DSL_ID"], id, NastepnaPozycja(ctx, id));
                ctx.Execute("UPDATE DSR_DokumentySprzedazyRachunki SET DSR_DSRIDPolaczony = $2 WHERE DSR_ID = $1", d, id);
                Przelicz(ctx, d);
            }
            return 1;
        }

        static void Uzupelnienie(RoutineContext ctx, long dsrId, string kolumna, object wartosc)
        {
            if (ctx.Execute($"UPDATE DSU_DokumentySprzedazyUzupelnienie SET {kolumna} = $2 WHERE DSU_DSRID = $1", dsrId, wartosc) == 0)
                Wstaw(ctx, "DSU_DokumentySprzedazyUzupelnienie", new Dictionary<string, object>
                {
                    ["DSU_ID"] = ctx.NextId("DSU_DokumentySprzedazyUzupelnienie", "DSU_ID"), ["DSU_DSRID"] = dsrId, [kolumna] = wartosc,
                });
        }

        static int ZmienNapiwek(RoutineContext ctx, long id)
        {
            int frb = ctx.Arg<int>("@FRB_ID");
            if (frb > 0 && Rekord(ctx, "SELECT FRB_ID FROM FRB_FormyRabatowania WHERE FRB_ID = $1", frb) == null)
                return Blad(ctx, BrakDanych, "Nie znaleziono formy rabatowania " + frb);
            Uzupelnienie(ctx, id, "DSU_FRBIDNapiwek", frb > 0 ? (object)frb : null);
            return 1;
        }

        /// <summary>Recalculates the bill: the bill's discount on the lines not locked against discounts, the pay form,
        /// a fixed value spread over the lines in proportion, and the tip.</summary>
        static int PrzeliczDokument(RoutineContext ctx)
        {
            long id = ctx.Arg<long>("@DSR_ID");
            int w = SprawdzRachunek(ctx, id, out var dsr);
            if (w < 0) return w;
            // every line priced anew from its nominal price: the bill's discount replaces the lines' own (not on lines locked
            // against discounts); without one, only the bill's former discount comes off
            int frb = ctx.Arg<int>("@FRB_ID"), poprzedni = Int(dsr["DSR_FRBID"]);
            foreach (var l in Rekordy(ctx, "SELECT DSL_ID, DSL_CenaNominalnaBrutto, DSL_CzyBlokadaRabatu, DSL_FRBID FROM DSL_DokumentySprzedazyLinijki WHERE DSL_DSRID = $1 AND DSL_DataStorna IS NULL", id))
            {
                int rabat = (bool)l["DSL_CzyBlokadaRabatu"] ? Int(l["DSL_FRBID"]) : frb > 0 ? frb : Int(l["DSL_FRBID"]) == poprzedni ? 0 : Int(l["DSL_FRBID"]);
                ctx.Execute("UPDATE DSL_DokumentySprzedazyLinijki SET DSL_FRBID = $2, DSL_CenaSprzedazyBrutto = $3, DSL_Wartosc = ROUND(DSL_Ilosc * $3, 2), DSL_CzyWyslane = 0 WHERE DSL_ID = $1",
                    l["DSL_ID"], rabat > 0 ? (object)rabat : null, CenaPoRabacie(ctx, Dec(l["DSL_CenaNominalnaBrutto"]), rabat));
            }

            bool czyWU = ctx.Arg<bool>("@CzyWartoscUstalona");
            if (czyWU)
            {
                decimal wu = ctx.Arg<decimal>("@WartoscUstalona");
                var wartosci = Rekordy(ctx, "SELECT DSL_ID, DSL_Ilosc, DSL_Wartosc FROM DSL_DokumentySprzedazyLinijki WHERE DSL_DSRID = $1 AND DSL_DataStorna IS NULL AND DSL_Wartosc <> 0 ORDER BY DSL_Wartosc", id);
                decimal suma = wartosci.Sum(l => Dec(l["DSL_Wartosc"]));
                if (suma == 0) return Blad(ctx, BledneDane, "Rachunek bez wartości nie może mieć wartości ustalonej");
                decimal rozdzielone = 0;
                for (int i = 0; i < wartosci.Count; i++)
                {
                    decimal wartosc = i == wartosci.Count - 1 ? wu - rozdzielone : Math.Round(Dec(wartosci[i]["DSL_Wartosc"]) * wu / suma, 2);
                    rozdzielone += wartosc;
                    decimal ilosc = Dec(wartosci[i]["DSL_Ilosc"]);
                    ctx.Execute("UPDATE DSL_DokumentySprzedazyLinijki SET DSL_Wartosc = $2, DSL_CenaSprzedazyBrutto = $3 WHERE DSL_ID = $1",
                        wartosci[i]["DSL_ID"], wartosc, ilosc == 0 ? 0m : Math.Round(wartosc / ilosc, 2));
                }
            }
            int fpl = ctx.Arg<int>("@FPL_ID");
            bool czyNapiwek = ctx.Arg<bool>("@CzyNapiwek");
            ctx.Execute(@"UPDATE DSR_DokumentySprzedazyRachunki SET DSR_FRBID = $2, DSR_FPLID = $3, DSR_CzyWartoscUstalona = $4, DSR_WartoscUstalona = $5,
                    DSR_CzyNapiwek = $6, DSR_KwotaNapiwku = $7 WHERE DSR_ID = $1",
                id, frb > 0 ? (object)frb : null, fpl > 0 ? (object)fpl : null, czyWU, czyWU ? ctx["@WartoscUstalona"] : null,
                czyNapiwek, czyNapiwek ? ctx["@KwotaNapiwku"] : null);
            Przelicz(ctx, id);
            return 1;
        }

        /// <summary>Pays the bill's value: one pay form, or the first for @Kwota1 and the second for the rest.</summary>
        static int WpiszFormyPlatnosci(RoutineContext ctx, long id)
        {
            int fpl = ctx.Arg<int>("@FPL_ID"), fpl2 = ctx.Arg<int>("@FPL_ID2");
            if (Rekord(ctx, "SELECT FPL_ID FROM FPL_FormyPlatnosci WHERE FPL_ID = $1", fpl) == null) return Blad(ctx, BrakDanych, "Nie znaleziono formy płatności " + fpl);
            decimal wartosc = Wartosc(ctx, id);
            decimal kwota1 = ctx.Arg<decimal>("@Kwota1");
            ctx.Execute("DELETE FROM DSP_DokumentySprzedazyPlatnosci WHERE DSP_DSRID = $1", id);
            var platnosci = fpl2 > 0 && kwota1 > 0 && kwota1 < wartosc
                ? new[] { (fpl, kwota1), (fpl2, wartosc - kwota1) }
                : new[] { (fpl, wartosc) };
            foreach (var (f, kwota) in platnosci)
                Wstaw(ctx, "DSP_DokumentySprzedazyPlatnosci", new Dictionary<string, object>
                {
                    ["DSP_ID"] = ctx.NextId("DSP_DokumentySprzedazyPlatnosci", "DSP_ID"), ["DSP_DSRID"] = id, ["DSP_FPLID"] = f, ["DSP_Kwota"] = kwota, ["DSP_Data"] = ctx.Now,
                });
            ctx.Execute("UPDATE DSR_DokumentySprzedazyRachunki SET DSR_FPLID = $2, DSR_FPLID2 = $3 WHERE DSR_ID = $1", id, fpl, fpl2 > 0 ? (object)fpl2 : null);
            return 1;
        }

        static int ZamknijRachunek(RoutineContext ctx, long id)
        {
            if (Rekord(ctx, "SELECT TZR_ID FROM TZR_TypyZamknieciaRachunku WHERE TZR_ID = $1", ctx["@TZR_ID"]) == null)
                return Blad(ctx, BrakDanych, "Nie znaleziono typu zamknięcia " + ctx["@TZR_ID"]);
            ctx.Execute("UPDATE DSR_DokumentySprzedazyRachunki SET DSR_TZRID = $2, DSR_DataZamkniecia = $3, DSR_OPRIDZamkniecia = $4, DSR_STAIDZamkniecia = $5 WHERE DSR_ID = $1",
                id, ctx["@TZR_ID"], ctx.Now, ctx["@OPR_ID"], ctx["@STA_ID"]);
            return 1;
        }

        /// <summary>Queues a command for the POS main station (1 pre-bill, 2 close); answers the command's id. A pre-bill is printed
        /// for a closed bill too (the room screen asks for it right after charging the room).</summary>
        static int PolecenieDoPosa(RoutineContext ctx)
        {
            long dsrId = ctx.Arg<long>("@POB_DSRID");
            int polecenie = ctx.Arg<int>("@POB_Polecenie");
            int w = SprawdzRachunek(ctx, dsrId, out var dsr);
            if (w < 0 && !(w == RachunekZamkniety && polecenie == 1)) return w;
            int id = (int)ctx.NextId("POB_PoleceniaBonownikow", "POB_ID");
            Wstaw(ctx, "POB_PoleceniaBonownikow", new Dictionary<string, object>
            {
                ["POB_ID"] = id, ["POB_STA"] = ctx["@POB_STA"], ["POB_DSRID"] = dsrId, ["POB_Polecenie"] = polecenie, ["POB_Dane"] = ctx["@POB_Dane"],
                ["POB_Opis"] = polecenie == 1 ? "Rachunek wstępny" : polecenie == 2 ? "Zamknięcie rachunku" : "Polecenie " + polecenie,
                ["POB_Odpowiedz"] = ctx.Arg<string>("@POB_Odpowiedz") ?? "", ["POB_OPRID"] = ctx.Arg<int>("@POB_OPRID") > 0 ? ctx["@POB_OPRID"] : dsr["DSR_OPRID"],
                ["POB_DSNID"] = dsr["DSR_DSNID"], ["POB_DataDodania"] = ctx.Now,
            });
            if (polecenie == 1)
                ctx.Execute("UPDATE DSR_DokumentySprzedazyRachunki SET DSR_IloscRachunkowWstepnych = DSR_IloscRachunkowWstepnych + 1 WHERE DSR_ID = $1", dsrId);
            if (w > 0) Przelicz(ctx, dsrId);
            return id;
        }
    }
}
