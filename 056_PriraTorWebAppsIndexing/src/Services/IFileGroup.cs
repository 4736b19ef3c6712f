/*
 * A named set of files that is imported together once CanImport is true.
 */
using System.Collections.Generic;
using System.IO.Abstractions;

namespace PriraTor.WebApps.Indexing.Services;

public interface IFileGroup
{
    bool CanImport { get; }
    List<IFileInfo> Files { get; }
    string Name { get; }
}
