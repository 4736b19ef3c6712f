// Written for the build (not shipped): the view of an import folder's file enumerator that the route
// import folder uses (FileEnumerator implements it).
namespace PriraTor.Core.IO;

public interface IFileEnumerator
{
    int FastFileCountRecursive();
}
