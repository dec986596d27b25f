// SQL Server stand-in (not the vendor's routines): the ZALTAREN routines of operators (login, lists, rights,
// messages, check-ins), shifts, the station's price level, parameters and configuration, written from their callers
// in 001_DrariDex (DataLayer, KomendySQL) and doing their work on the tables of schema.sql.
using System;
using System.Linq;

namespace SqlServerStandIn
{
    public sealed class Operatorzy : IRoutineModule
    {
        public void Register(Routines r)
        {
            r.TableFunction("fnOPR_ZalogujOperatora", "@OPR_Login nvarchar(50), @OPR_Haslo nvarchar(50), @OPR_NrKarty nvarchar(100), @OPR_PIN int", ZalogujOperatora);
            r.Procedure("spPBI_OPRLOGIN", "@STA_Nr int, @OPR_ID int, @Wynik int output", ZapiszLogowanie);
            r.TableFunction("fnOPR_ListaOperatorow", "@STA_ID int, @OPR_ID int = 0, @CzyTylkoAktywni bit = 1", ListaOperatorow);
            r.ScalarFunction("fnOPR_PoziomUprawnienia", "@OPR_ID int, @UPR_Nr int", SqlType.Int,
                ctx => PoziomUprawnienia(ctx, ctx.Arg<int>("OPR_ID"), ctx.Arg<int>("UPR_Nr")));
            r.TableFunction("fnOPU_ListaUprawnienOperatora", "@OPR_ID int", ListaUprawnien);
            r.ScalarFunction("fnCZP_CzyOperatorZameldowanyDoPracy", "@OPR_ID int, @STA_ID int", SqlType.Int, CzyZameldowany);
            r.TableFunction("fnWIA_NieodczytaneWiadomosciOperatoraDlaBonownika", "@OPR_ID int", NieodczytaneWiadomosci);
            r.Procedure("spWIA_OdczytajWiadomosc", "@WIA_ID int, @OPR_ID int, @STA_ID int = 0", OdczytajWiadomosc);
            r.ScalarFunction("fnDSN_IDDokumentuOtwartejZmiany", "@STA_ID int", SqlType.BigInt, ctx => OtwartaZmiana(ctx, ctx.Arg<int>("STA_ID"), -1));
            r.Procedure("spDSN_OtwarcieZmiany", "@STA_ID int, @OPR_ID int", OtwarcieZmiany);
            r.ScalarFunction("fnCEN_JakiPoziomCenowyDlaStanowiska", "@STA_ID int", SqlType.Int, ctx => PoziomCenowy(ctx, ctx.Arg<int>("STA_ID"), ctx.Now));
            r.ScalarFunction("fnCEN_JakiPoziomCenowyDlaStanowiskaWDniu", "@STA_ID int, @Data datetime", SqlType.Int,
                ctx => PoziomCenowy(ctx, ctx.Arg<int>("STA_ID"), ctx.Arg<DateTime>("Data", ctx.Now)));
            r.ScalarFunction("fnSTA_SSGDlaStanowiska", "@STA_ID int", SqlType.Int,
                ctx => ctx.Scalar<int>("SELECT SSP_SSGID FROM STA_Stanowiska JOIN SSP_StanowiskaSprzedazy ON SSP_ID = STA_SSPID WHERE STA_ID = $1", 0, ctx.Arg<int>("STA_ID")));
            r.TableFunction("fnPAR_OdczytajParametry", "@STA_ID int", OdczytajParametry);
            r.Procedure("spKNF_Konfiguracja", "@OPR_ID int, @STA_ID int", ctx => { ctx.Send(Konfiguracja(ctx, null)); return 1; });
            r.ScalarFunction("fnKNF_PodajWartosc", "@KNF_Nazwa nvarchar(100), @OPR_ID int, @STA_ID int", SqlType.NVarChar, PodajWartosc);
            r.Procedure("spMobileCzyPracujeStanowiskoGlowne", "@STA_ID int", CzyPracujeStanowiskoGlowne);
        }

        const string OperatorKolumny = "OPR_ID, OPR_Skrot, OPR_Imie, OPR_Nazwisko, OPR_JEZID";

        /// <summary>The operator of a card, else of a PIN, else of a login and password; active and not deleted.
        /// Nothing matches: no row.</summary>
        static ResultSet ZalogujOperatora(RoutineContext ctx)
        {
            string karta = (ctx.Arg<string>("OPR_NrKarty") ?? "").Trim(), login = (ctx.Arg<string>("OPR_Login") ?? "").Trim();
            int pin = ctx.Arg<int>("OPR_PIN");
            string warunek;
            object[] args;
            if (karta.Length > 0) { warunek = "OPR_NrKarty = $1"; args = new object[] { karta }; }
            else if (pin > 0) { warunek = "OPR_PIN = $1"; args = new object[] { pin }; }
            else if (login.Length > 0) { warunek = "OPR_Login = $1 AND IFNULL(OPR_Haslo, '') = $2"; args = new object[] { login, ctx.Arg<string>("OPR_Haslo") ?? "" }; }
            else { warunek = "0 = 1"; args = new object[0]; }
            return ctx.Query($@"SELECT {OperatorKolumny}, JEZ_Skrot, OPR_Poziom FROM OPR_Operatorzy LEFT JOIN JEZ_Jezyki ON JEZ_ID = OPR_JEZID
                WHERE OPR_CzyAktywny = 1 AND OPR_CzyUsuniety = 0 AND {warunek}", args);
        }

        /// <summary>Registers the operator on the station (by its number) and logs it (LOG_LOTID 12, station logins).
        /// @Wynik and the return value: 1, or -1 no such station, -2 no such operator.</summary>
        static int ZapiszLogowanie(RoutineContext ctx)
        {
            int oprId = ctx.Arg<int>("OPR_ID");
            int staId = RachunkiWspolne.Int(RachunkiWspolne.StanowiskoPoNr(ctx, ctx.Arg<int>("STA_Nr"))?["STA_ID"]);
            int wynik;
            if (staId <= 0) wynik = -1;
            else if (ctx.Scalar<int>("SELECT COUNT(*) FROM OPR_Operatorzy WHERE OPR_ID = $1 AND OPR_CzyAktywny = 1 AND OPR_CzyUsuniety = 0", 0, oprId) == 0) wynik = -2;
            else
            {
                ctx.Execute("UPDATE STA_Stanowiska SET STA_OPRIDZalogowany = $1, STA_DataLogowania = $2, STA_DataOstatniejAktywnosci = $2 WHERE STA_ID = $3", oprId, ctx.Now, staId);
                Loguj(ctx, oprId, staId, 12, oprId, "OPR_Operatorzy", "Zalogowano operatora " + oprId + " na stanowisku " + staId);
                wynik = 1;
            }
            ctx["Wynik"] = wynik;
            return wynik;
        }

        /// <summary>Operators who may work at the station's sales point (an operator with no OXS rows works at every one);
        /// @OPR_ID 0 all of them, else that one.</summary>
        static ResultSet ListaOperatorow(RoutineContext ctx) =>
            ctx.Query($@"SELECT {OperatorKolumny}, OPR_Poziom, OPR_Kolor FROM OPR_Operatorzy O
                WHERE OPR_CzyUsuniety = 0 AND ($3 = 0 OR OPR_CzyAktywny = 1) AND ($2 = 0 OR OPR_ID = $2)
                  AND (NOT EXISTS (SELECT 1 FROM OXS_OprXSsp WHERE OXS_OPRID = O.OPR_ID)
                       OR EXISTS (SELECT 1 FROM OXS_OprXSsp JOIN STA_Stanowiska ON STA_SSPID = OXS_SSPID WHERE OXS_OPRID = O.OPR_ID AND STA_ID = $1))
                ORDER BY OPR_Nazwisko, OPR_Imie",
                ctx.Arg<int>("STA_ID"), ctx.Arg<int>("OPR_ID"), ctx.Arg<bool>("CzyTylkoAktywni", true));

        /// <summary>The operator's power of a right (EnumMocUprawnien): 1 when there is no entry, else 2..4.</summary>
        internal static int PoziomUprawnienia(RoutineContext ctx, int oprId, int nr) =>
            ctx.Scalar<int>("SELECT MAX(OPU_Moc) FROM OPU_OperatorzyUprawnienia WHERE OPU_OPRID = $1 AND OPU_UPRNr = $2", 1, oprId, nr);

        static ResultSet ListaUprawnien(RoutineContext ctx) =>
            ctx.Query(@"SELECT OPU_UPRNr AS Nr, MAX(OPU_Moc) AS Moc, MAX(UPR_Nazwa) AS UPR_Nazwa FROM OPU_OperatorzyUprawnienia
                LEFT JOIN UPR_Uprawnienia ON UPR_Nr = OPU_UPRNr WHERE OPU_OPRID = $1 GROUP BY OPU_UPRNr ORDER BY OPU_UPRNr", ctx.Arg<int>("OPR_ID"))
               .SetType("Nr", SqlType.Int).SetType("Moc", SqlType.TinyInt).SetType("UPR_Nazwa", SqlType.NVarChar);

        /// <summary>1 when the operator has checked in to work and not out yet, else 0.</summary>
        static object CzyZameldowany(RoutineContext ctx) =>
            ctx.Scalar<int>("SELECT COUNT(*) FROM CZP_CzasPracy WHERE CZP_OPRID = $1 AND CZP_DataWejscia <= $2 AND CZP_DataWyjscia IS NULL", 0,
                ctx.Arg<int>("OPR_ID"), ctx.Now) > 0 ? 1 : 0;

        static ResultSet NieodczytaneWiadomosci(RoutineContext ctx) =>
            ctx.Query(@"SELECT WIA_ID, WIA_OPRID, IFNULL(N.OPR_Imie || ' ' || N.OPR_Nazwisko, 'System') AS Nadawca, WIA_DataNadania AS Nadano, WIA_Tresc
                FROM WIA_Wiadomosci LEFT JOIN OPR_Operatorzy N ON N.OPR_ID = WIA_OPRIDNadawcy
                WHERE WIA_OPRID = $1 AND WIA_DataOdczytania IS NULL AND WIA_CzyDlaBonownika = 1 ORDER BY WIA_DataNadania, WIA_ID", ctx.Arg<int>("OPR_ID"))
               .SetType("Nadawca", SqlType.NVarChar);

        /// <summary>Marks the operator's message read: 1, or -1 when there is no such unread message of the operator.</summary>
        static int OdczytajWiadomosc(RoutineContext ctx)
        {
            int n = ctx.Execute("UPDATE WIA_Wiadomosci SET WIA_DataOdczytania = $3, WIA_STAIDOdczytania = $4 WHERE WIA_ID = $1 AND WIA_OPRID = $2 AND WIA_DataOdczytania IS NULL",
                ctx.Arg<int>("WIA_ID"), ctx.Arg<int>("OPR_ID"), ctx.Now, ctx.Arg<int>("STA_ID") > 0 ? (object)ctx.Arg<int>("STA_ID") : null);
            return n > 0 ? 1 : -1;
        }

        /// <summary>The open shift of the station's sales point, brak (0; the function answers -1, as the login reads it) when none.</summary>
        internal static long OtwartaZmiana(RoutineContext ctx, int staId, long brak = 0) =>
            ctx.Scalar<long>(@"SELECT DSN_ID FROM DSN_DokumentySprzedazyZmiany JOIN STA_Stanowiska ON STA_SSPID = DSN_SSPID
                WHERE STA_ID = $1 AND DSN_DataZamkniecia IS NULL ORDER BY DSN_ID DESC LIMIT 1", brak, staId);

        /// <summary>Opens a shift on the station's sales point: the new DSN_ID, or -1 no station, -2 a shift is open,
        /// -6 the operator lacks the right (10011 with power 3 or more).</summary>
        static int OtwarcieZmiany(RoutineContext ctx)
        {
            int staId = ctx.Arg<int>("STA_ID"), oprId = ctx.Arg<int>("OPR_ID");
            int sspId = ctx.Scalar<int>("SELECT STA_SSPID FROM STA_Stanowiska WHERE STA_ID = $1", 0, staId);
            if (sspId <= 0) { ctx.Print("Nie znaleziono stanowiska " + staId); return -1; }
            if (PoziomUprawnienia(ctx, oprId, 10011) < 3)
            { ctx.Print("Operator nie ma uprawnienia do otwarcia zmiany"); return -6; }
            if (OtwartaZmiana(ctx, staId) > 0) { ctx.Print("Zmiana jest już otwarta"); return -2; }
            long id = ctx.NextId("DSN_DokumentySprzedazyZmiany", "DSN_ID");
            int nr = ctx.Scalar<int>("SELECT IFNULL(MAX(DSN_Nr), 0) + 1 FROM DSN_DokumentySprzedazyZmiany WHERE DSN_SSPID = $1", 1, sspId);
            ctx.Execute("INSERT INTO DSN_DokumentySprzedazyZmiany (DSN_ID, DSN_SSPID, DSN_Nr, DSN_STAIDOtwarcia, DSN_OPRIDOtwarcia, DSN_DataOtwarcia) VALUES ($1, $2, $3, $4, $5, $6)",
                id, sspId, nr, staId, oprId, ctx.Now);
            Loguj(ctx, oprId, staId, 1, id, "DSN_DokumentySprzedazyZmiany", "Otwarto zmianę nr " + nr);
            return (int)id;
        }

        /// <summary>The station's price level on a day: its own, else its sales point's for that day (CXS), else its sales point's; 0 unknown station.</summary>
        internal static int PoziomCenowy(RoutineContext ctx, int staId, DateTime dzien)
        {
            var sta = ctx.Query("SELECT STA_CENID, STA_SSPID, SSP_CENID FROM STA_Stanowiska LEFT JOIN SSP_StanowiskaSprzedazy ON SSP_ID = STA_SSPID WHERE STA_ID = $1", staId);
            if (sta.Rows.Count == 0) return 0;
            var w = sta.Rows[0];
            if (w[0] != null && Convert.ToInt32(w[0]) > 0) return Convert.ToInt32(w[0]);
            int cxs = ctx.Scalar<int>("SELECT CXS_CENID FROM CXS_CenXSsp WHERE CXS_SSPID = $1 AND CXS_DataOd <= $2 AND (CXS_DataDo IS NULL OR CXS_DataDo >= $2) ORDER BY CXS_DataOd DESC LIMIT 1",
                0, w[1], dzien);
            return cxs > 0 ? cxs : w[2] == null ? 0 : Convert.ToInt32(w[2]);
        }

        /// <summary>The station with its sales point, group, location and location group, and the parameters of its location
        /// (a PAR row of the location, else the common one).</summary>
        static ResultSet OdczytajParametry(RoutineContext ctx) =>
            ctx.Query(@"SELECT LGR_ID, LOK_ID, SSG_ID, SSP_ID, STA_ID, LOK_Nr, LOK_Skrot, LOK_Nazwa, SSG_Nr, SSG_Skrot, SSG_Nazwa,
                    SSP_Nr, SSP_Skrot, SSP_Nazwa, STA_Nr, STA_Skrot, STA_Nazwa, P.*
                FROM STA_Stanowiska
                LEFT JOIN SSP_StanowiskaSprzedazy ON SSP_ID = STA_SSPID
                LEFT JOIN SSG_StanowiskaSprzedazyGrupy ON SSG_ID = SSP_SSGID
                LEFT JOIN LOK_Lokale ON LOK_ID = SSG_LOKID
                LEFT JOIN LGR_LokaleGrupy ON LGR_ID = LOK_LGRID
                LEFT JOIN PAR_Parametry P ON P.PAR_ID = (SELECT PAR_ID FROM PAR_Parametry WHERE PAR_LOKID = LOK_ID OR PAR_LOKID IS NULL ORDER BY PAR_LOKID IS NULL, PAR_ID LIMIT 1)
                WHERE STA_ID = $1", ctx.Arg<int>("STA_ID"));

        /// <summary>Configuration values for the operator and station: a value set for the operator or the station wins over the common one (0).</summary>
        static ResultSet Konfiguracja(RoutineContext ctx, string nazwa) =>
            ctx.Query(@"SELECT KNF_Nazwa, KNF_Wartosc FROM KNF_Konfiguracja K
                WHERE ($3 IS NULL OR KNF_Nazwa = $3) AND KNF_ID = (SELECT K2.KNF_ID FROM KNF_Konfiguracja K2
                    WHERE K2.KNF_Nazwa = K.KNF_Nazwa AND K2.KNF_OPRID IN (0, $1) AND K2.KNF_STAID IN (0, $2)
                    ORDER BY K2.KNF_OPRID DESC, K2.KNF_STAID DESC, K2.KNF_ID LIMIT 1)
                ORDER BY KNF_Nazwa", ctx.Arg<int>("OPR_ID"), ctx.Arg<int>("STA_ID"), nazwa);

        static object PodajWartosc(RoutineContext ctx)
        {
            var rs = Konfiguracja(ctx, (ctx.Arg<string>("KNF_Nazwa") ?? "").Trim());
            return rs.Rows.Count > 0 ? rs.Rows[0][1] : null;
        }

        /// <summary>1 when the main (POS) station of the station's sales point has an operator logged in or showed life in the last 15 minutes, else 0.</summary>
        static int CzyPracujeStanowiskoGlowne(RoutineContext ctx) =>
            ctx.Scalar<int>(@"SELECT COUNT(*) FROM STA_Stanowiska G JOIN STA_Stanowiska S ON S.STA_SSPID = G.STA_SSPID
                WHERE S.STA_ID = $1 AND G.STA_CzyGlowne = 1 AND (G.STA_OPRIDZalogowany IS NOT NULL OR G.STA_DataOstatniejAktywnosci >= $2)", 0,
                ctx.Arg<int>("STA_ID"), ctx.Now.AddMinutes(-15)) > 0 ? 1 : 0;

        internal static void Loguj(RoutineContext ctx, int oprId, int staId, int lotId, long klucz, string tabela, string zapis, int lopId = 1, bool czyWyslane = false) =>
            ctx.Execute(@"INSERT INTO LOG_LOG (LOG_ID, LOG_Czas, LOG_OPRID, LOG_LOTID, LOG_LOPID, LOG_STAID, LOG_Klucz, LOG_Tabela, LOG_Zapis, LOG_CzyWyslane)
                VALUES ((SELECT IFNULL(MAX(LOG_ID), 0) + 1 FROM LOG_LOG), $1, $2, $3, $8, $4, $5, $6, $7, $9)", ctx.Now, oprId, lotId, staId, klucz, tabela, zapis, lopId, czyWyslane);
    }
}
