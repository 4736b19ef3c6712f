/*
 * Optional settings that change how a document upload behaves; SupervisedImportMode must always be
 * given when the record is created.
 */
namespace PriraTor.Connectors.iManageWork.Library;

internal record UploadDocumentModifiers { 
    public string CopyProfileFromDocument { get; init; }
    public string PopulateClientUsingMatter { get; init; }
    public int ClientAttributeNumber { get; init; }
    public int MatterAttributeNumber { get; init; }
    public bool DeclareAsRecord { get; init; }
    public string DocumentForIncrement { get; init; }
    public string DocumentForReplacement { get; init; }
    public bool CreateMissingFolders { get; init; }
    /// <summary>
    /// Marked required, so any object initializer that leaves it out does not compile.
    /// </summary>
    public required bool SupervisedImportMode { get; init; }
}
