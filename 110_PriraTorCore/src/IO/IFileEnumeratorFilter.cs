/*
 * Accepts or rejects a FileInfo; returning true accepts the file.
 */
using System.IO;

namespace PriraTor.Core.IO;

public interface IFileEnumeratorFilter
{
    bool Accept(FileInfo file);
}
