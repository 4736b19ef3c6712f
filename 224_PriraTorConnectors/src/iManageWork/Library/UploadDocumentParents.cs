/*
 * Holds the target folder for an upload and the ids of any extra folders.
 */
using System.Collections.Generic;
using PriraTor.iManageWork.RestApi.Models;

namespace PriraTor.Connectors.iManageWork.Library;

internal record UploadDocumentParents {
    public IShortcut Folder { get; init; }
    public IList<string> AdditionalFolders { get; init; }
}
