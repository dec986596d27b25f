// SQL Server stand-in (not Microsoft's product): what the ZALTAREN bill (DSR) and bill-line (DSL) routines share:
// reading rows, the station and its price level, whether a bill is closed, prices after a discount,
// and bringing a bill's totals up to date after its lines change.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace SqlServerStandIn
{
    static class RachunkiWspolne
    {
        public const int BrakDanych = -1, RachunekZamkniety = -2, PozycjaWystornowana = -3, BledneDane = -4, BrakCeny = -5, BrakUprawnien = -6, BrakZmiany = -7;

        /// <summary>Ends a procedure with an error code and the text PRINTed for the caller (InfoMessage).</summary>
        public static int Blad(RoutineContext ctx, int kod, string tekst)
        {
            ctx.Print(tekst);
            return kod;
        }

        public static List<Dictionary<string, object>> Rekordy(RoutineContext ctx, string sql, params object[] args)
        {
            var rs = ctx.Query(sql, args);
            var lista = new List<Dictionary<string, object>>();
            foreach (var r in rs.Rows)
            {
                var d = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                for (int i = 0; i < rs.Columns.Count; i++) d[rs.Columns[i].Name] = r[i];
                lista.Add(d);
            }
            return lista;
        }

        public static Dictionary<string, object> Rekord(RoutineContext ctx, string sql, params object[] args) => Rekordy(ctx, sql, args).FirstOrDefault();

        public static long Lon(object v) => v == null ? 0 : Convert.ToInt64(v, CultureInfo.InvariantCulture);
        public static int Int(object v) => v == null ? 0 : Convert.ToInt32(v, CultureInfo.InvariantCulture);
        public static decimal Dec(object v) => v == null ? 0m : Convert.ToDecimal(v, CultureInfo.InvariantCulture);

        /// <summary>An operator passed as text (the line procedures get 'opr').</summary>
        public static int Operator(string opr) => int.TryParse(opr?.Trim(), out int o) ? o : 0;

        /// <summary>Decimal as the callers write it: '.' from SqlKonw, ',' from an Android device in Polish.</summary>
        public static decimal Liczba(string s) =>
            decimal.TryParse(s?.Trim().Replace(',', '.'), NumberStyles.Number, CultureInfo.InvariantCulture, out decimal d) ? d : 0m;

        const string StanowiskoSql = "SELECT STA_ID, STA_Nr, STA_SSPID, SSP_SSGID FROM STA_Stanowiska LEFT JOIN SSP_StanowiskaSprzedazy ON SSP_ID = STA_SSPID ";
        public static Dictionary<string, object> StanowiskoPoId(RoutineContext ctx, int staId) => Rekord(ctx, StanowiskoSql + "WHERE STA_ID = $1", staId);
        public static Dictionary<string, object> StanowiskoPoNr(RoutineContext ctx, int staNr) => Rekord(ctx, StanowiskoSql + "WHERE STA_Nr = $1 ORDER BY STA_ID LIMIT 1", staNr);

        /// <summary>The station's price level, as fnCEN_JakiPoziomCenowyDlaStanowiska answers it.</summary>
        public static int PoziomCenowy(RoutineContext ctx, Dictionary<string, object> sta) => Operatorzy.PoziomCenowy(ctx, Int(sta["STA_ID"]), ctx.Now);

        public static Dictionary<string, object> Rachunek(RoutineContext ctx, long dsrId) =>
            Rekord(ctx, "SELECT * FROM DSR_DokumentySprzedazyRachunki WHERE DSR_ID = $1", dsrId);

        /// <summary>The bill's value as VRAW_RachunkiWartosc gives it; 0 for no bill.</summary>
        public static decimal Wartosc(RoutineContext ctx, long dsrId) =>
            ctx.Scalar<decimal>("SELECT VRAW_Wartosc FROM VRAW_RachunkiWartosc WHERE VRAW_DSRID = $1", 0m, dsrId);

        /// <summary>Closed, voided as a whole, or merged into another bill: nothing on it may change any more.</summary>
        public static bool CzyZamkniety(Dictionary<string, object> dsr) =>
            dsr["DSR_DataZamkniecia"] != null || dsr["DSR_DataAnulowania"] != null || dsr["DSR_DSRIDPolaczony"] != null;

        /// <summary>The bill of a line, or an error code (PRINTed) when the line or its bill can't be changed.</summary>
        public static int SprawdzLinijke(RoutineContext ctx, long dslId, out Dictionary<string, object> dsl)
        {
            dsl = Rekord(ctx, "SELECT * FROM DSL_DokumentySprzedazyLinijki WHERE DSL_ID = $1", dslId);
            if (dsl == null) return Blad(ctx, BrakDanych, "Nie znaleziono pozycji rachunku " + dslId);
            var dsr = Rachunek(ctx, Lon(dsl["DSL_DSRID"]));
            if (dsr == null) return Blad(ctx, BrakDanych, "Nie znaleziono rachunku pozycji " + dslId);
            if (CzyZamkniety(dsr)) return Blad(ctx, RachunekZamkniety, "Rachunek nr " + dsr["DSR_NrRachunku"] + " jest zamknięty");
            if (dsl["DSL_DataStorna"] != null) return Blad(ctx, PozycjaWystornowana, "Pozycja jest wystornowana");
            return 1;
        }

        /// <summary>A bill that may still change, or an error code (PRINTed).</summary>
        public static int SprawdzRachunek(RoutineContext ctx, long dsrId, out Dictionary<string, object> dsr)
        {
            dsr = Rachunek(ctx, dsrId);
            if (dsr == null) return Blad(ctx, BrakDanych, "Nie znaleziono rachunku " + dsrId);
            if (CzyZamkniety(dsr)) return Blad(ctx, RachunekZamkniety, "Rachunek nr " + dsr["DSR_NrRachunku"] + " jest zamknięty");
            return 1;
        }

        /// <summary>Sale price from the nominal one after a discount form: its percent or its amount off, whichever it has.</summary>
        public static decimal CenaPoRabacie(RoutineContext ctx, decimal nominalna, int frbId)
        {
            if (frbId <= 0) return nominalna;
            var frb = Rekord(ctx, "SELECT FRB_ProcentRabatu, FRB_Kwota FROM FRB_FormyRabatowania WHERE FRB_ID = $1", frbId);
            if (frb == null) return nominalna;
            if (frb["FRB_ProcentRabatu"] != null) return Math.Round(nominalna * (100m - Dec(frb["FRB_ProcentRabatu"])) / 100m, 2);
            if (frb["FRB_Kwota"] != null) return Math.Max(0m, nominalna - Dec(frb["FRB_Kwota"]));
            return nominalna;
        }

        /// <summary>Value of a line and of its components: quantity x sale price.</summary>
        public static void WartoscLinijki(RoutineContext ctx, long dslId) =>
            ctx.Execute("UPDATE DSL_DokumentySprzedazyLinijki SET DSL_Wartosc = ROUND(DSL_Ilosc * DSL_CenaSprzedazyBrutto, 2), DSL_CzyWyslane = 0 WHERE DSL_ID = $1 OR DSL_DSLIDPowiazana = $1", dslId);

        /// <summary>The next change stamp (ts) of a bill, by which the app sees that a bill changed.</summary>
        public const string NowyTs = "(SELECT IFNULL(MAX(DSR_Timestamp), 0) + 1 FROM DSR_DokumentySprzedazyRachunki)";

        /// <summary>After its lines changed: the bill's amounts, last service time and change stamp (ts).</summary>
        public static void Przelicz(RoutineContext ctx, long dsrId) =>
            ctx.Execute(@"UPDATE DSR_DokumentySprzedazyRachunki SET
                DSR_KwotaRachunku = (SELECT IFNULL(SUM(DSL_Wartosc), 0) FROM DSL_DokumentySprzedazyLinijki WHERE DSL_DSRID = $1 AND DSL_DataStorna IS NULL),
                DSR_CenaNominalnaBrutto = (SELECT IFNULL(SUM(ROUND(DSL_Ilosc * DSL_CenaNominalnaBrutto, 2)), 0) FROM DSL_DokumentySprzedazyLinijki WHERE DSL_DSRID = $1 AND DSL_DataStorna IS NULL),
                DSR_DataOstatniejObslugi = $2,
                DSR_Timestamp = " + NowyTs + @",
                DSR_CzyWyslane = 0
                WHERE DSR_ID = $1", dsrId, ctx.Now);

        /// <summary>Inserts a row given as column -> value.</summary>
        public static void Wstaw(RoutineContext ctx, string tabela, Dictionary<string, object> wiersz)
        {
            var kolumny = wiersz.Keys.ToList();
            ctx.Execute($"INSERT INTO {tabela} ({string.Join(", ", kolumny)}) VALUES ({string.Join(", ", kolumny.Select((k, i) => "$" + (i + 1)))})",
                kolumny.Select(k => wiersz[k]).ToArray());
        }

        public static long NastepnaPozycja(RoutineContext ctx, long dsrId) =>
            ctx.Scalar<long>("SELECT IFNULL(MAX(DSL_NrPozycji), 0) + 1 FROM DSL_DokumentySprzedazyLinijki WHERE DSL_DSRID = $1", 1, dsrId);
    }
}
