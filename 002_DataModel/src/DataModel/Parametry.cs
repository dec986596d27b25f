/*
 * Holds workstation and company settings as a flat set of properties. It starts with the location
 * hierarchy: location group, location, sales-station group, sales station and station, each with
 * an ID, a number, a short name and a name. Then come PAR_ values and flags for the ordering
 * screen, the company data, working months, table and bill handling, pricing display, pizza
 * handling, tips and void reasons.
 */
namespace TelraLia
{
    /// <summary>
    /// Parametry stanowiska i firmy (fnPAR_OdczytajParametry).
    /// </summary>
    public class Parametry
    {
        /// <summary>
        /// ID grupy lokali.
        /// </summary>
        public int LGR_ID { get; set; }

        /// <summary>
        /// ID lokalu.
        /// </summary>
        public int LOK_ID { get; set; }

        /// <summary>
        /// ID grupy stanowisk sprzedaży.
        /// </summary>
        public int SSG_ID { get; set; }

        /// <summary>
        /// ID stanowiska sprzedaży.
        /// </summary>
        public int SSP_ID { get; set; }

        /// <summary>
        /// ID stanowiska.
        /// </summary>
        public int STA_ID { get; set; }

        /// <summary>
        /// Number, short code and name of the location; SSG, SSP and STA below follow the same
        /// triple.
        /// </summary>
        public int LOK_Nr { get; set; }

        public string LOK_Skrot { get; set; }

        public string LOK_Nazwa { get; set; }

        public int SSG_Nr { get; set; }

        public string SSG_Skrot { get; set; }

        public string SSG_Nazwa { get; set; }

        public int SSP_Nr { get; set; }

        public string SSP_Skrot { get; set; }

        public string SSP_Nazwa { get; set; }

        public int STA_Nr { get; set; }

        public string STA_Skrot { get; set; }

        public string STA_Nazwa { get; set; }

        /// <summary>
        /// Sposób sortowania artykułów na ekranie bonowania (2 - skrót, 3 - numer).
        /// </summary>
        public int PAR_SRTID { get; set; }

        /// <summary>
        /// Limits for the columns and rows of the ordering screen.
        /// </summary>
        public int PAR_MaxIloscKolumnBonowania { get; set; }

        public int PAR_MaxIloscWierszyBonowania { get; set; }

        /// <summary>
        /// Company identification: two name lines, NIP, EU NIP and REGON, followed by the postal
        /// address, bank and account fields.
        /// </summary>
        public string PAR_FirmaNazwa1 { get; set; }

        public string PAR_FirmaNazwa2 { get; set; }

        public string PAR_FirmaNIP { get; set; }

        public string PAR_FirmaEuroNIP { get; set; }

        public string PAR_FirmaREGON { get; set; }

        public string PAR_FirmaKodPocztowy { get; set; }

        public string PAR_FirmaMiejscowosc { get; set; }

        public string PAR_FirmaAdres { get; set; }

        public string PAR_FirmaBank { get; set; }

        public string PAR_FirmaKontoBankowe { get; set; }

        /// <summary>
        /// Mail target for the service, kept with the company data.
        /// </summary>
        public string PAR_MailDoSerwisu { get; set; }

        /// <summary>
        /// Administrative region of the company: voivodeship, county and commune.
        /// </summary>
        public string PAR_FirmaWojewodztwo { get; set; }

        public string PAR_FirmaPowiat { get; set; }

        public string PAR_FirmaGmina { get; set; }

        /// <summary>
        /// Filtrowanie przycisków wg stanu garmażerki (0 - brak, 1..3 - rodzaj filtrowania).
        /// </summary>
        public int PAR_CzyFiltrowacPrzyciskiWgGarmazerki { get; set; }

        /// <summary>
        /// Whether the stock of prepared food is shown, separate from the filtering mode above.
        /// </summary>
        public bool PAR_CzyPokazywacStanGarmazerki { get; set; }

        /// <summary>
        /// One flag per calendar month, January to December, twelve in all.
        /// </summary>
        public bool PAR_CzyPracujeStyczen { get; set; }

        public bool PAR_CzyPracujeLuty { get; set; }

        public bool PAR_CzyPracujeMarzec { get; set; }

        public bool PAR_CzyPracujeKwiecien { get; set; }

        public bool PAR_CzyPracujeMaj { get; set; }

        public bool PAR_CzyPracujeCzerwiec { get; set; }

        public bool PAR_CzyPracujeLipiec { get; set; }

        public bool PAR_CzyPracujeSierpien { get; set; }

        public bool PAR_CzyPracujeWrzesien { get; set; }

        public bool PAR_CzyPracujePazdziernik { get; set; }

        public bool PAR_CzyPracujeListopad { get; set; }

        public bool PAR_CzyPracujeGrudzien { get; set; }

        /// <summary>
        /// Whether table statuses are handled.
        /// </summary>
        public bool PAR_CzyObslugaStatusowStolikow { get; set; }

        /// <summary>
        /// Whether operators are logged out automatically.
        /// </summary>
        public bool PAR_CzyAutomatycznieWylogowywac { get; set; }

        /// <summary>
        /// Whether a table may hold only one bill.
        /// </summary>
        public bool PAR_CzyJedenRachunekNaStolik { get; set; }

        public bool PAR_CzyAutomatycznePytanieONumerGoscia { get; set; }

        /// <summary>
        /// Whether a payment form is preselected on the bill-closing screen.
        /// </summary>
        public bool PAR_CzyWybranaFPNaEkranieZamknieciaRachunku { get; set; }

        /// <summary>
        /// Price display switches: hide zero prices and show prices on the keys.
        /// </summary>
        public bool PAR_CzyUkrywacCenyZerowe { get; set; }

        public bool PAR_CzyCenyNaKlawiszach { get; set; }

        /// <summary>
        /// Whether the TZR enforcement is ignored.
        /// </summary>
        public bool PAR_CzyIgnorowacWymuszenieTZR { get; set; }

        /// <summary>
        /// Whether to ask for the number of guests.
        /// </summary>
        public bool PAR_CzyPytanieOIloscGosci { get; set; }

        /// <summary>
        /// Whether selling starts on the graphic screen.
        /// </summary>
        public bool PAR_CzyStartSprzedazyNaGrafiku { get; set; }

        /// <summary>
        /// Hide set components once they are ordered.
        /// </summary>
        public bool PAR_CzyUkrywacSkladnikiZestawuPoBonowaniu { get; set; }

        /// <summary>
        /// Catalogue-price hiding in the POS and price-based button filtering.
        /// </summary>
        public bool PAR_CzyUkrywacCenyKatalogoweWPOS { get; set; }

        public bool PAR_CzyFiltrowacPrzyciskiWgCen { get; set; }

        /// <summary>
        /// Pizza handling: a split pizza takes the price of its most expensive part, and a void can
        /// cover all parts together.
        /// </summary>
        public bool PAR_CzyPizzaDzielonaWCenieNajdrozszej { get; set; }

        public bool PAR_CzyStornowacWszystkieCzesciPizzy { get; set; }

        /// <summary>
        /// ID artykułu napiwku.
        /// </summary>
        public int PAR_NapiwkuARTID { get; set; }

        /// <summary>
        /// Sposób naliczania napiwku.
        /// </summary>
        public int PAR_NapiwkuNAPID { get; set; }

        /// <summary>
        /// Pytanie o powód storna pozycji.
        /// </summary>
        public int PAR_PytanieOPowodStorna { get; set; }

        /// <summary>
        /// Pytanie o powód storna całego rachunku.
        /// </summary>
        public int PAR_PytanieOPowodStornaCalosci { get; set; }
    }
}
