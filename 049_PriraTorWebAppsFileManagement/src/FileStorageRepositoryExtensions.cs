using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.WebApps.FileManagement;

/// <summary>
/// The form of IFileStorageRepository.Get that the indexing API calls, naming the details it asks for.
/// </summary>
public static class FileStorageRepositoryExtensions
{
    public static Task<IEnumerable<IFile>> Get(this IFileStorageRepository repository, Guid[] ids,
        FileDetailInclusions detailsRequested, CancellationToken cancellationToken = default)
        => repository.Get(ids, inclusions: detailsRequested, cancellationToken: cancellationToken);
}
