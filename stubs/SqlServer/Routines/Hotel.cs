// SQL Server stand-in (not Microsoft's product): the ZALTAREN routines of charging a bill to a hotel guest
// (reservations RZN, checked-in rooms RZM, guests RZL and their limits ROW/ROP), of tickets (BIL), of loyalty
// points (KOP), of the bill as HotelGate24/SOFTCOM and ZALTAREN Card read it, and of customers' signatures (POK).
// Written from their callers in 001_DrariDex (KomendySQL, RachunekController, WysylkaSOFTCOM).
using System;
using System.Collections.Generic;

namespace SqlServerStandIn
{
    /// <summary>
    /// Registers ZALTAREN's routines for charging bills to hotel stays, checking guest limits,
    /// settling tickets, counting loyalty points, reading a bill for export and storing signatures.
    /// Their statements use IFNULL, LIMIT, substr and $n parameters, none of which SQL Server's
    /// T-SQL accepts, so they cannot be moved into SQL Server unchanged.
    /// </summary>
    sealed class Hotel : IRoutineModule
    {
        /// <summary>KomendySQL.DopiszRachunekDoBiletu answers "Przekroczony limit" for it.</summary>
        public const int PrzekroczonyLimit = -10;

        /// <summary>fnROW_CzyDSRPrzekraczaROW: 0 within the limit, 1 over it where the limit only warns, 2 over it where it blocks
        /// (KomendySQL.CzyMoznaDodacRachunekDoRZLzRestrykcjaDlaROW lets 0 and 1 through).</summary>
        public const byte WLimicie = 0, PonadLimitOstrzezenie = 1, PonadLimitBlokada = 2;

        public void Register(Routines r)
        {
            r.Procedure("spDSR_PrzypiszRZN", "@DSR_ID bigint, @STA_ID int, @OPR_ID int, @RZN_ID bigint, @RZL_ID bigint, @KON_ID int, @RZM_ID bigint", PrzypiszRZN);
            r.ScalarFunction("fnROW_RestrykcjaLimituROP", "@RZL_ID bigint, @ROP_ID int", SqlType.TinyInt,
                ctx => Restrykcja(ctx, ctx.Arg<long>("RZL_ID"), ctx.Arg<int>("ROP_ID")));
            r.ScalarFunction("fnROW_CzyDSRPrzekraczaROW", "@DSR_ID bigint, @RZL_ID bigint", SqlType.TinyInt,
                ctx => CzyPrzekracza(ctx, ctx.Arg<long>("DSR_ID"), ctx.Arg<long>("RZL_ID")));

            r.TableFunction("fnBIL_ZnajdzBilet", "@Bilet nvarchar(50)", ctx =>
                ctx.Query("SELECT BIL_ID, BIL_Kod, BIL_Kwota, BIL_DataWaznosci, BIL_DataRozliczenia, BIL_DSLIDRozliczenia, BIL_DSRID FROM BIL_Bilety WHERE BIL_Kod = $1",
                    (ctx.Arg<string>("Bilet") ?? "").Trim()));
            r.Procedure("spDSR_PrzypiszRachunekDoBiletu", "@DSR_ID bigint, @STA_ID int, @BIL_ID int, @OPR_ID int, @KATIDImprez int, @FRBIDImprez smallint", PrzypiszBilet);

            r.ScalarFunction("fnKOP_IloscPunktowDSR", "@STA_ID int, @OPR_ID int, @DSR_ID bigint", SqlType.Decimal, ctx =>
                ctx.Scalar<decimal>(@"SELECT IFNULL(SUM(ART_PunktyPlus * DSL_Ilosc), 0) FROM DSL_DokumentySprzedazyLinijki JOIN ART_Artykuly ON ART_ID = DSL_ARTID
                    WHERE DSL_DSRID = $1 AND DSL_DataStorna IS NULL AND IFNULL(DSL_DSLIDPowiazana, 0) = 0", 0m, ctx.Arg<long>("DSR_ID")));
            r.ScalarFunction("fnKOP_IloscPunktow", "@Rodzaj int, @KON_ID int", SqlType.Decimal, ctx =>
                ctx.Scalar<decimal>("SELECT IFNULL(SUM(KOP_Punkty), 0) FROM KOP_KontrahenciPunkty WHERE KOP_KONID = $1", 0m, ctx.Arg<int>("KON_ID")));

            r.TableFunction("fnDSRRachunekDlaHotelGate24", "@DSR_ID bigint", ctx =>
                ctx.Query(@"SELECT DSL_ID AS DSLID,
                        (SELECT KAT_KategoriaHotelowa FROM AXK_ArtXKat JOIN KAT_Kategorie ON KAT_ID = AXK_KATID
                         WHERE AXK_ARTID = DSL_ARTID AND KAT_KategoriaHotelowa IS NOT NULL ORDER BY KAT_ID LIMIT 1) AS KategoriaHotelowa,
                        (SELECT VAT_Nr FROM VAT_StawkiVAT WHERE VAT_Procent = DSL_VATProcent LIMIT 1) AS NumerStawkiVAT,
                        DSL_VATProcent AS ProcentVAT, DSL_Ilosc AS Ilosc, DSL_CenaSprzedazyBrutto AS Cena,
                        (SELECT KAT_Skrot FROM AXK_ArtXKat JOIN KAT_Kategorie ON KAT_ID = AXK_KATID
                         WHERE AXK_ARTID = DSL_ARTID AND KAT_KategoriaHotelowa IS NOT NULL ORDER BY KAT_ID LIMIT 1) AS KATSkrot,
                        DSL_ARTID AS ARTID, IFNULL(DSL_Nazwa, ART_Nazwa) AS Nazwa
                    FROM DSL_DokumentySprzedazyLinijki LEFT JOIN ART_Artykuly ON ART_ID = DSL_ARTID
                    WHERE DSL_DSRID = $1 AND DSL_DataStorna IS NULL AND (IFNULL(DSL_DSLIDPowiazana, 0) = 0 OR DSL_CenaSprzedazyBrutto <> 0)
                    ORDER BY DSL_NrPozycji, DSL_ID", ctx.Arg<long>("DSR_ID"))
                    .SetType("KategoriaHotelowa", SqlType.NVarChar).SetType("KATSkrot", SqlType.NVarChar).SetType("NumerStawkiVAT", SqlType.Int));

            r.Procedure("spDSR_RachunekDlaZALTARENCard", "@DSR_ID bigint", ctx =>
            {
                long dsrId = ctx.Arg<long>("DSR_ID");
                var dsr = ctx.Query("SELECT DSR_ID, DSR_NrRachunku, DSR_Opis, DSR_KONID, DSR_KwotaRachunku FROM DSR_DokumentySprzedazyRachunki WHERE DSR_ID = $1", dsrId);
                ctx.Send(dsr);
                ctx.Send(ctx.Query(@"SELECT DSL_ID, DSL_ARTID, DSL_Ilosc, DSL_CenaSprzedazyBrutto, DSL_Zawartosc, DSL_VATProcent FROM DSL_DokumentySprzedazyLinijki
                    WHERE DSL_DSRID = $1 AND DSL_DataStorna IS NULL ORDER BY DSL_NrPozycji, DSL_ID", dsrId));
                return dsr.Rows.Count > 0 ? 1 : RachunkiWspolne.BrakDanych;
            });

            r.Procedure("spPOK_Edytuj", "@POK_DSRID bigint, @POK_DSNID bigint, @POK_PodpisKlienta image", ZapiszPodpis);
        }

        /// <summary>The restriction of a guest's limit (ROP_Restrykcja): 1 none, 2 warn, 3 block. ROP given, else the guest's board (ROW).</summary>
        static byte Restrykcja(RoutineContext ctx, long rzlId, int ropId)
        {
            if (ropId <= 0)
                ropId = ctx.Scalar<int>("SELECT ROW_ROPID FROM RZL_RezerwacjeLudzie JOIN ROW_Limity ON ROW_ID = RZL_ROWID WHERE RZL_ID = $1", 0, rzlId);
            if (ropId <= 0) return 1;
            return ctx.Scalar<byte>("SELECT ROP_Restrykcja FROM ROP_RestrykcjeLimitow WHERE ROP_ID = $1", 1, ropId);
        }

        /// <summary>Whether the guest's bills of the day, with this one (0: none yet), go over the guest's limit (ROW_KwotaLimitu).</summary>
        static byte CzyPrzekracza(RoutineContext ctx, long dsrId, long rzlId)
        {
            var row = RachunkiWspolne.Rekord(ctx, "SELECT ROW_KwotaLimitu, ROW_ROPID FROM RZL_RezerwacjeLudzie JOIN ROW_Limity ON ROW_ID = RZL_ROWID WHERE RZL_ID = $1", rzlId);
            if (row == null || row["ROW_KwotaLimitu"] == null) return WLimicie;
            decimal wydane = Wydane(ctx, rzlId, ctx.Now, dsrId);
            decimal ten = RachunkiWspolne.Wartosc(ctx, dsrId);
            if (wydane + ten <= RachunkiWspolne.Dec(row["ROW_KwotaLimitu"])) return WLimicie;
            return Restrykcja(ctx, rzlId, 0) == 3 ? PonadLimitBlokada : PonadLimitOstrzezenie;
        }

        /// <summary>What the guest's bills opened that day (but the one left out) are worth, voided bills aside.</summary>
        internal static decimal Wydane(RoutineContext ctx, long rzlId, DateTime dzien, long pominDsr = 0) =>
            ctx.Scalar<decimal>(@"SELECT IFNULL(SUM(VRAW_Wartosc), 0) FROM DSR_DokumentySprzedazyRachunki JOIN VRAW_RachunkiWartosc ON VRAW_DSRID = DSR_ID
                WHERE DSR_RZLID = $1 AND DSR_ID <> $2 AND DSR_DataAnulowania IS NULL AND substr(DSR_DataOtwarcia, 1, 10) = $3",
                0m, rzlId, pominDsr, dzien.ToString("yyyy-MM-dd"));

        /// <summary>Charges a bill to a hotel stay: the reservation, the checked-in room and the guest (each checked), and the customer.</summary>
        static int PrzypiszRZN(RoutineContext ctx)
        {
            long dsrId = ctx.Arg<long>("DSR_ID"), rznId = ctx.Arg<long>("RZN_ID"), rzlId = ctx.Arg<long>("RZL_ID"), rzmId = ctx.Arg<long>("RZM_ID");
            int konId = ctx.Arg<int>("KON_ID");
            int rc = RachunkiWspolne.SprawdzRachunek(ctx, dsrId, out _);
            if (rc < 0) return rc;
            var rzn = RachunkiWspolne.Rekord(ctx, "SELECT RZN_ID, RZN_KONID, RZN_CzyAnulowana FROM RZN_Rezerwacje WHERE RZN_ID = $1", rznId);
            if (rzn == null) return RachunkiWspolne.Blad(ctx, RachunkiWspolne.BrakDanych, "Nie znaleziono rezerwacji " + rznId);
            if (Convert.ToBoolean(rzn["RZN_CzyAnulowana"])) return RachunkiWspolne.Blad(ctx, RachunkiWspolne.BledneDane, "Rezerwacja jest anulowana");
            if (rzmId > 0)
            {
                var rzm = RachunkiWspolne.Rekord(ctx, "SELECT RZM_DataWymeldowania FROM RZM_RezerwacjeMeldunki WHERE RZM_ID = $1 AND RZM_RZNID = $2", rzmId, rznId);
                if (rzm == null) return RachunkiWspolne.Blad(ctx, RachunkiWspolne.BrakDanych, "Nie znaleziono meldunku " + rzmId + " rezerwacji " + rznId);
                if (rzm["RZM_DataWymeldowania"] != null) return RachunkiWspolne.Blad(ctx, RachunkiWspolne.BledneDane, "Pokój jest już wymeldowany");
            }
            if (rzlId > 0)
            {
                var rzl = RachunkiWspolne.Rekord(ctx, "SELECT RZL_RZMID, RZM_RZNID FROM RZL_RezerwacjeLudzie JOIN RZM_RezerwacjeMeldunki ON RZM_ID = RZL_RZMID WHERE RZL_ID = $1", rzlId);
                if (rzl == null || RachunkiWspolne.Lon(rzl["RZM_RZNID"]) != rznId || (rzmId > 0 && RachunkiWspolne.Lon(rzl["RZL_RZMID"]) != rzmId))
                    return RachunkiWspolne.Blad(ctx, RachunkiWspolne.BrakDanych, "Nie znaleziono gościa " + rzlId + " w meldunku");
                if (CzyPrzekracza(ctx, dsrId, rzlId) == PonadLimitBlokada)
                    return RachunkiWspolne.Blad(ctx, PrzekroczonyLimit, "Rachunek przekracza limit gościa");
            }
            ctx.Execute(@"UPDATE DSR_DokumentySprzedazyRachunki SET DSR_RZNID = $2, DSR_RZMID = $3, DSR_RZLID = $4, DSR_KONID = $5, DSR_CzyWyslane = 0,
                DSR_Timestamp = " + RachunkiWspolne.NowyTs + " WHERE DSR_ID = $1",
                dsrId, rznId, rzmId > 0 ? (object)rzmId : null, rzlId > 0 ? (object)rzlId : null, konId > 0 ? konId : rzn["RZN_KONID"]);
            return 1;
        }

        /// <summary>Settles a ticket with a bill: the ticket must be unsettled and valid, and the bill within its amount.</summary>
        static int PrzypiszBilet(RoutineContext ctx)
        {
            long dsrId = ctx.Arg<long>("DSR_ID");
            int bilId = ctx.Arg<int>("BIL_ID");
            int rc = RachunkiWspolne.SprawdzRachunek(ctx, dsrId, out _);
            if (rc < 0) return rc;
            var bil = RachunkiWspolne.Rekord(ctx, "SELECT * FROM BIL_Bilety WHERE BIL_ID = $1", bilId);
            if (bil == null) return RachunkiWspolne.Blad(ctx, RachunkiWspolne.BrakDanych, "Nie znaleziono biletu " + bilId);
            if (bil["BIL_DataRozliczenia"] != null || bil["BIL_DSLIDRozliczenia"] != null)
                return RachunkiWspolne.Blad(ctx, RachunkiWspolne.BledneDane, "Bilet jest już rozliczony");
            if (bil["BIL_DataWaznosci"] is DateTime waznosc && waznosc < ctx.Now)
                return RachunkiWspolne.Blad(ctx, RachunkiWspolne.BledneDane, "Bilet jest nieważny");
            decimal wartosc = RachunkiWspolne.Wartosc(ctx, dsrId);
            if (bil["BIL_Kwota"] != null && wartosc > RachunkiWspolne.Dec(bil["BIL_Kwota"]))
                return RachunkiWspolne.Blad(ctx, PrzekroczonyLimit, "Rachunek przekracza kwotę biletu");
            ctx.Execute("UPDATE BIL_Bilety SET BIL_DataRozliczenia = $2, BIL_DSRID = $3 WHERE BIL_ID = $1", bilId, ctx.Now, dsrId);
            ctx.Execute(@"UPDATE DSR_DokumentySprzedazyRachunki SET DSR_BILID = $2, DSR_CzyWyslane = 0,
                DSR_Timestamp = " + RachunkiWspolne.NowyTs + " WHERE DSR_ID = $1", dsrId, bilId);
            return 1;
        }

        /// <summary>Stores (or replaces) the customer's signature under a bill; returns its POK_ID.</summary>
        static int ZapiszPodpis(RoutineContext ctx)
        {
            long dsrId = ctx.Arg<long>("POK_DSRID"), dsnId = ctx.Arg<long>("POK_DSNID");
            var podpis = ctx["POK_PodpisKlienta"] as byte[];
            var dsr = RachunkiWspolne.Rachunek(ctx, dsrId);
            if (dsr == null) return RachunkiWspolne.Blad(ctx, RachunkiWspolne.BrakDanych, "Nie znaleziono rachunku " + dsrId);
            if (podpis == null || podpis.Length == 0) return RachunkiWspolne.Blad(ctx, RachunkiWspolne.BledneDane, "Brak podpisu");
            if (dsnId <= 0) dsnId = RachunkiWspolne.Lon(dsr["DSR_DSNID"]);
            int pokId = ctx.Scalar<int>("SELECT POK_ID FROM POK_PodpisyKlientow WHERE POK_DSRID = $1", 0, dsrId);
            if (pokId > 0)
                ctx.Execute("UPDATE POK_PodpisyKlientow SET POK_DSNID = $2, POK_PodpisKlienta = $3, POK_Data = $4 WHERE POK_ID = $1", pokId, dsnId, podpis, ctx.Now);
            else
            {
                pokId = (int)ctx.NextId("POK_PodpisyKlientow", "POK_ID");
                ctx.Execute("INSERT INTO POK_PodpisyKlientow (POK_ID, POK_DSRID, POK_DSNID, POK_PodpisKlienta, POK_Data) VALUES ($1, $2, $3, $4, $5)",
                    pokId, dsrId, dsnId, podpis, ctx.Now);
            }
            return pokId;
        }
    }
}
