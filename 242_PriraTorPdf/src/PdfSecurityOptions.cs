namespace PriraTor.Pdf;

/// <summary>
/// Both passwords are required at initialisation, so an instance cannot be built without stating
/// each one, even if a caller passes an empty string.
/// </summary>
public sealed record PdfSecurityOptions
{
    /// <summary>
    /// Creates a new instance of PdfSecurityOptions
    /// </summary>
    public PdfSecurityOptions()
    {
    }

    /// <summary>
    /// Password allowing the document to be opened with full rights and able to grant access
    /// to the document with limited rights 
    /// </summary>
    public required string OwnerPassword { get; init; }

    /// <summary>
    /// Password allowing the document to be opened with limited (print only) access rights
    /// </summary>
    public required string UserPassword { get; init; }
}
