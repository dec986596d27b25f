namespace TelraLia
{
    /// <summary>
    /// Informacja wymieniana z serwerem, informujące do jakiego rachunku ma zostać wykonana operacja.
    /// </summary>
    /// <remarks>
    /// Jest to konstrukcja pozwalająca na komunikację SOAP najprostszym sposobem.
    /// </remarks>
    public class Rozkaz
    {
        /// <summary>
        /// XML serialization used for SOAP needs a public parameterless constructor.
        /// </summary>
        public Rozkaz()
        {
        }

        /// <summary>
        /// POB_Dane starts as an empty string rather than null, so the XML element is written
        /// unless null is assigned later.
        /// </summary>
        private string m_Dane=string.Empty;

        /// <summary>
        /// ID rozkazu.
        /// </summary>
        public int Id { get; set; }

        public int POB_ID { get; set; }

        /// <summary>
        /// ID operatora, na którym wykonywana jest dana operacja.
        /// </summary>
        public int OPR_ID { get; set; }
        /// <summary>
        /// Change identifier as a long. It defaults to 0 on a new command.
        /// </summary>
        public long IDZmiany { get; set; }

        /// <summary>
        /// Rodzaj wykonywanej operacji na rachunku.
        /// </summary>
        public EnumRodzajOperacji POB_Polecenie { get; set; }

        /// <summary>
        /// ID rachunku, na którym operacja jest wykonywana.
        /// </summary>
        public long POB_DSRID { get; set; }

        /// <summary>
        /// Dodatkowe dane przekazywane w konstrukcji xml do wykonania operacji.
        /// </summary>
        public string POB_Dane { get { return m_Dane; } set { m_Dane = value; } }
    }
}
