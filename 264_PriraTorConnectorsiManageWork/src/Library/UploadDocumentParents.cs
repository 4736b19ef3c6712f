using System.Collections.Generic;
using PriraTor.iManageWork.RestApi.Models;
using PriraTor.WebApps.Connectors.Models;
using PriraTor.WebApps.Connectors.Models.Metadata;
using PriraTor.WebApps.Connectors.Services.Context.Metadata;

namespace PriraTor.Connectors.iManageWork.Library;
/// <summary>
/// Represents the folder or folders where a document should be uploaded to
/// </summary>
/// <param name="Folder">The containing folder where a document should be uploaded to</param>
/// <param name="AdditionalFolders">Additional folders where a document should be filed</param>
internal record UploadDocumentParents
{
    /// <summary>
    /// Used by `with` expressions. AdditionalFolders is copied by reference, so both records share
    /// one list, and a change through either shows in both.
    /// </summary>
    protected UploadDocumentParents(UploadDocumentParents original)
    {
        Folder = original.Folder;
        AdditionalFolders = original.AdditionalFolders;
    }
    public UploadDocumentParents() {}
    public IShortcut Folder { get; init; }
    public IList<string> AdditionalFolders { get; init; }
}
