/*
 * Declares creating Guid-identified files and resolving them by Guid or path.
 */
using System.IO.Abstractions;

namespace PriraTor.WebApps.FileManagement;

public interface IFileStore
{
    Guid CreateFile();
    IFileInfo ResolveFile(string path);
    IFileInfo ResolveFile(Guid id);
}
