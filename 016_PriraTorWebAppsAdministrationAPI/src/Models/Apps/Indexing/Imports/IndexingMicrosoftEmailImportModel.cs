/*
 * Settings for a Microsoft email import, named by the constant TypeId "MicrosoftEmailImport".
 * MailBox and SourceFolder are non-nullable strings without initializers, so they stay null if the
 * JSON omits them.
 */
namespace PriraTor.WebApps.Administration.API.Models.Apps.Indexing.Imports;

public class IndexingMicrosoftEmailImportModel : IndexingImportModel
{
    public const string TypeId = "MicrosoftEmailImport";

    public Guid? ExternalConnectionId { get; set; }
    
    public string MailBox { get; set; }
    
    public string SourceFolder { get; set; }
    
    public bool SaveEmailMetadata { get; set; }

    public EmailImportModesModel EmailImportMode { get; set; }
}
