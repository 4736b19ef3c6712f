/*
 * Splits one directory's files into named groups, each reporting whether it may be imported.
 */
using System.Collections.Generic;
using System.IO.Abstractions;

namespace PriraTor.WebApps.Indexing.Services;

public interface IFileGrouper
{
    IEnumerable<IFileGroup> GetFileGroups(IDirectoryInfo subDirectory);
}
