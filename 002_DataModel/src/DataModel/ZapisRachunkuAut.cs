namespace TelraLia
{
    /// <summary>
    /// Informacja dla zapisu rachunku na wskazane konto korzystając z aplikacji autoryzacji płatności.
    /// </summary>
    public class ZapisRachunkuAut
    {
        /// <summary>
        /// Opis wybranego konta z aplikacji autoryzacji płatności. Opis ten zostanie zapisany na rachunku jako adnotacja z autoryzacji.
        /// </summary>
        public string OpisAut { get; set; }

        /// <summary>
        /// ID rachunku.
        /// </summary>
        public long DSRID { get; set; }

        /// <summary>
        /// ID kontrahenta dla którego zostanie wylistowany rachunek po zapisaniu.
        /// </summary>
        public int KONID { get; set; }

        /// <summary>
        /// ID formy płatności.
        /// </summary>
        public byte FPLID { get; set; }
        /// <summary>
        /// FPLID here is a byte while Rachunek.FPLID is an int, so payment form IDs above 255 do
        /// not fit this message.
        /// </summary>
        public int TZRID { get; set; }
    }
}
