using System;
using System.Collections.Generic;

namespace DrariDex.SystemyZewnetrzne
{
    /// <summary>
    /// Operacja sprzedaży przekazywana do systemu kart klienta.
    /// </summary>
    public class SalesOperation
    {
        /// <summary>
        /// Klucz stacji (lokalizacji).
        /// </summary>
        public string LocalityCode { get; set; }

        /// <summary>
        /// ID rachunku.
        /// </summary>
        public long OriginalId { get; set; }

        /// <summary>
        /// Data operacji.
        /// </summary>
        public DateTime Date { get; set; }

        /// <summary>
        /// Identyfikator (karta) klienta.
        /// </summary>
        public string CardCode { get; set; }

        /// <summary>
        /// Opis rachunku.
        /// </summary>
        public string Descrption { get; set; }

        /// <summary>
        /// Informacja, czy rachunek jest opłacony punktami.
        /// </summary>
        public bool IsPayedByPoints { get; set; }

        /// <summary>
        /// Pozycje rachunku.
        /// </summary>
        public List<SalesOperationLine> Lines { get; set; }
    }
}
