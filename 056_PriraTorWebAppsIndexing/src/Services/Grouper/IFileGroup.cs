/*
 * A named group of file infos from System.IO.Abstractions with a CanImport flag; the list is
 * settable.
 */
using System.Collections.Generic;
using System.IO.Abstractions;
using PriraTor.WebApps.FileManagement.Domain.Folders.Files;

namespace PriraTor.WebApps.Indexing.Services.Grouper;

public interface IFileGroup
{
    bool CanImport { get; }

    List<IFileInfo> Files { get; set; }

    string Name { get; }
}
