/*
 * Immutable options record for a document upload: a folder-creation flag, a naming-conflict action
 * and a bypass flag, each set only at initialisation.
 */
using PriraTor.Connectors.SharePoint2016.Properties;
using PriraTor.Connectors.Sdk.Extensions;
using PriraTor.Connectors.Sdk.Service;

namespace PriraTor.Connectors.SharePoint2016.Service.Actions;

internal record UploadDocumentProviderSettings
{
    public bool CreateMissingFolders { get; init; }
    public NamingConflictActions NamingConflictAction { get; init; }
    public bool BypassDocumentUpload { get; init; }
}
