namespace PriraTor.Pdf
{
    /// <summary>Identifies the different PDF versions.</summary>
    public enum PdfVersions
    {
        /// <summary>An unsupported or unknown PDF version</summary>
        Unknown,
        /// <summary>Version 1.0 of PDF.</summary>
        Version10,
        /// <summary>Version 1.1 of PDF.</summary>
        Version11,
        /// <summary>Version 1.2 of PDF.</summary>
        Version12,
        /// <summary>Version 1.3 of PDF.</summary>
        Version13,
        /// <summary>Version 1.4 of PDF.</summary>
        Version14,
        /// <summary>Version 1.5 of PDF.</summary>
        Version15,
        /// <summary>Version 1.6 of PDF.</summary>
        Version16,
        /// <summary>Version 1.7 of PDF.</summary>
        Version17,
        /// <summary>Version 2.0 of PDF.</summary>
        Version20,
    
        V1R0 = Version10,
        V1R1 = Version11,
        V1R2 = Version12,
        V1R3 = Version13,
        V1R4 = Version14,
        V1R5 = Version15,
        V1R6 = Version16,
        V1R7 = Version17,
        V2R0 = Version20,
        V1R3PdfX,
        // Names Core (110) uses; new members.
        Pdf1Point7 = Version17,
        V1_3 = Version13,
        V1_5 = Version15,
        V1_7 = Version17,
}
}
