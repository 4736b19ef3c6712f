/*
 * Operations over a file source: turning a source into a container, listing a container's children
 * as a query with optional extensions to ignore, creating files through a creation context,
 * creating containers, and copying a file's contents into a caller's stream.
 */
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace PriraTor.WebApps.FileSource
{
    public interface IFileSourceService
    {
        IContainer ResolveStructure(IFileSource source);
        IQueryable<IFileSourceEntity> GetContainerChildren(IContainer container, string[] ignoreExtensions = null);
        IFileSourceEntityCreationContext CreateFile(IContainer container, string filename);
        IContainer CreateContainer(IContainer parent, string name);
        Task ReadFile(IFile file, Stream writeTo);
        IContainer CreateContainer(IContainer outputDirectory);
    }
}
