/*
 * Supplies one shared file-enumerator filter, reached through Instance, that accepts every file.
 */
namespace PriraTor.Core.IO;

public class AcceptAllFilterEnumeratorFilter : IFileEnumeratorFilter
{
    public static AcceptAllFilterEnumeratorFilter Instance { get; } = new();

    AcceptAllFilterEnumeratorFilter()
    {
    }

    public bool Accept(FileInfo file)
    {
        return true;
    }
}
