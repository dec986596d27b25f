namespace ZenvaTix
{
    /// <summary>Poziom wpisu w logu (Logging); porównywany jako liczba: od najmniej ważnego.</summary>
    public enum LogSeverity
    {
        /// <summary>
        /// Order is used: a level passes when value &gt;= configured minimum.
        /// </summary>
        Trace = 0,
        Debug = 1,
        Info = 2,
        Warn = 3,
        Error = 4
    }
}
