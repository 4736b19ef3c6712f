// Written for the build (not shipped): the named form the desktop client's (210) KFI output runs its upload in.
using FluentResults;
using PriraTor.Core.Abstractions;
using PriraTor.Core.Abstractions.Integrations;
using PriraTor.Core.Common;
using PriraTor.Core.Abstractions.Progress;
using PriraTor.Core.Integrations;
using PriraTor.Placeholders;

namespace PriraTor.Core.Uploads;

public static class UploadProcessorNamedForms
{
    /// <summary>
    /// The upload after KFI processing (isPostKfiProcess): the KFI's index files with their documents, so never a
    /// files-only upload.
    /// </summary>
    public static Task<Result<IIntegrationDocumentReferences>> RunCurrentUpload(this UploadProcessor processor, PlaceholderReplacer placeholder_replacer,
        IReadOnlyList<string> index_file_paths, bool isPostKfiProcess, IWrappedWindowReference owner, IItemProgressFactory item_progress_factory)
        => processor.RunCurrentUpload(placeholder_replacer, index_file_paths, file_upload_only: false, owner, item_progress_factory);
}
