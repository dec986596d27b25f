namespace ZenvaTix
{
    /// <summary>Klucze napisów z Napisy, używane przez ToString().</summary>
    public enum KodyNapisow
    {
        /// <summary>
        /// Names must match Napisy keys exactly; lookup ignores case.
        /// </summary>
        ok,
        cancel,
        comm_error,
        limit_exceeded,
        signature_ok,
        void_description_required
    }
}
