namespace PriraTor.Pdf
{
    /// <summary>Enumerates the different PDF/A types.</summary>
    public enum PdfATypes
    {
        /// <summary>No format.</summary>
        None,
        /// <summary>PDF/A-1A profile.</summary>
        PdfA1a,
        /// <summary>PDF/A-1B profile.</summary>
        PdfA1b,
        /// <summary>PDF/A-2A profile.</summary>
        PdfA2a,
        /// <summary>PDF/A-2B profile.</summary>
        PdfA2b,
        /// <summary>PDF/A-2U profile.</summary>
        PdfA2u,
        /// <summary>PDF/A-3A profile.</summary>
        PdfA3a,
        /// <summary>PDF/A-3B profile.</summary>
        PdfA3b,
        /// <summary>PDF/A-3U profile.</summary>
        PdfA3u,
        // Names Core (110) uses; new members.
        A1 = 9,
        A2 = 10,
        A3 = 11,
    }
}
