namespace ZenvaTix
{
    /// <summary>Kody błędu pobierania aktualizacji (ERROR_CODE w UPGRADE; LoginActivity: 0 - pobieranie, 1 - zapis).</summary>
    public enum UpgradeErrorsConsts
    {
        EndpointError = 0,
        ErrorWhileSavingFile = 1,
        /// <summary>
        /// Set for an empty body; a null body gives EndpointError.
        /// </summary>
        ApkZeroLength = 2
    }
}
