using System.Diagnostics.CodeAnalysis;
using PriraTor.WebApps.Connectors.Models;
using PriraTor.WebApps.Connectors.Models.Metadata;

namespace PriraTor.Connectors.iManageWork.Library;

/// <summary>
/// Represents instructions to modify the upload properties of a document
/// </summary>
/// <param name="CopyProfileFromDocument">ID of an existing matching document to copy profile attributes from</param>
/// <param name="PopulateClientUsingMatter">Instructs the connector to use the client matter to populate the client attributes</param>
/// <param name="ClientAttributeNumber">Number for the iManage Work client custom attribute</param>
/// <param name="MatterAttributeNumber">Number for the iManage Work matter custom attribute</param>
/// <param name="DeclareAsRecord">If true, declare the uploaded document as a record</param>
/// <param name="DocumentForIncrement">ID of an existing matching document to find its latest version number and convert the upload into an increment of that version number. A new document with an additional version number is created.</param>
/// <param name="DocumentForReplacement">ID of an existing matching document to increment into a new version</param>
/// <param name="CreateMissingFolders">If true, create folders that don't exist in the dms</param>
/// <param name="SupervisedImportMode">If true, notify administrator when fingerprinting is failed</param>
internal record UploadDocumentModifiers
{
    /// <summary>
    /// Replaces the copy constructor that records generate for `with` expressions, so every
    /// property must be copied here or copies get its default value. [SetsRequiredMembers] lets it
    /// count as setting SupervisedImportMode.
    /// </summary>
    [SetsRequiredMembers]
    protected UploadDocumentModifiers(UploadDocumentModifiers original)
    {
        CopyProfileFromDocument = original.CopyProfileFromDocument;
        PopulateClientUsingMatter = original.PopulateClientUsingMatter;
        ClientAttributeNumber = original.ClientAttributeNumber;
        MatterAttributeNumber = original.MatterAttributeNumber;
        DeclareAsRecord = original.DeclareAsRecord;
        DocumentForIncrement = original.DocumentForIncrement;
        DocumentForReplacement = original.DocumentForReplacement;
        CreateMissingFolders = original.CreateMissingFolders;
        SupervisedImportMode = original.SupervisedImportMode;
    }
    /// <summary>
    /// Declaring the copy constructor removes the implicit parameterless one. This restores
    /// object-initializer creation, where SupervisedImportMode must still be set.
    /// </summary>
    public UploadDocumentModifiers() {}

    public string CopyProfileFromDocument { get; init; }
    
    public string PopulateClientUsingMatter { get; init; }
    
    public int ClientAttributeNumber { get; init; }
    
    public int MatterAttributeNumber { get; init; }
    
    public bool DeclareAsRecord { get; init; }
    
    public string DocumentForIncrement { get; init; }
    
    public string DocumentForReplacement { get; init; }
    
    public bool CreateMissingFolders { get; init; }
    
    /// <summary>
    /// Required, so each new instance must state this value explicitly rather than silently
    /// defaulting to false.
    /// </summary>
    public required bool SupervisedImportMode { get; init; }
}
