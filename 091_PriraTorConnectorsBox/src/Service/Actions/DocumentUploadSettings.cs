namespace PriraTor.Connectors.Box.Service.Actions;

/// <summary>
/// Settings for the document upload action; as a record with init-only properties it is fixed once
/// built and compares by value.
/// </summary>
internal record DocumentUploadSettings
{
    #region Constructors ====================================

    /// <summary>
    /// Initialise the Document Upload action settings
    /// </summary>
    public DocumentUploadSettings()
    {
    }

    #endregion Constructors

    #region Properties =======================================

    /// <summary>
    /// Create Missing Folders
    /// </summary>
    public bool CreateMissingFolders { get; init; }

    #endregion Properties
}
