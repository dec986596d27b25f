namespace DrariDex.Controllers
{
    /// <summary>
    /// Zamiana danych logowania przesłanych przez aplikację (PIN lub numer karty) na dane przekazywane do fnOPR_ZalogujOperatora.
    /// Aplikacja wysyła PIN i numer karty w postaci jawnej, więc zamiana zwraca je bez zmian.
    /// </summary>
    public class KonwersjaOperatora
    {
        /// <summary>
        /// Zamiana PIN-u operatora.
        /// </summary>
        public int Zmiana(int Pin)
        {
            // Identity mapping: both overloads return their input unchanged, so a null card number
            // is passed on as null.
            return Pin;
        }

        /// <summary>
        /// Zamiana numeru karty operatora.
        /// </summary>
        public string Zmiana(string Karta)
        {
            return Karta;
        }
    }
}
