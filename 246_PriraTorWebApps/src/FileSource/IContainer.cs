/*
 * File-source entity representing a container, reporting whether it exists.
 */
namespace PriraTor.WebApps.FileSource
{
    public interface IContainer : IFileSourceEntity
    {
        bool Exists { get;  }
    }
}
