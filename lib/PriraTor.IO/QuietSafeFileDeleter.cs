// PriraTor.IO: the project's own file-system helper library, not among the shipped parts. Written for the
// build from Core's callers: a SafeFileDeleter that reports nothing (missing files and failures are ignored).
using System;

namespace PriraTor.IO;

public class QuietSafeFileDeleter : SafeFileDeleter
{
    protected override void OnDeleting(string path)
    {
    }

    protected override void OnError(Exception ex, string path)
    {
    }

    protected override void OnMissing(string path)
    {
    }
}
