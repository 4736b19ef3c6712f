// PriraTor.IO: the project's own file-system helper library, not among the shipped parts. Its copy under
// 137_PriraTorConnectors/src/Shared/Core/IO is joined here as a public library, holding only what callers use.
using System;
using System.IO;

namespace PriraTor.IO;

/// <summary>
/// Base class for a file deleter that will not throw exceptions if the file is missing or in use.
/// </summary>
public abstract class SafeFileDeleter
{
    /// <summary>
    /// A method called when the file is about to be deleted; override in a derived class to do things like: log file.
    /// </summary>
    /// <param name="path">The path of the file, same as what was passed to Delete.</param>
    protected abstract void OnDeleting(string path);

    /// <summary>
    /// A method called when an unexpected error has occurred while deleting; override in a derived class to do things like: log error, 
    /// capture ex for future use. Exceptions are swallowed otherwise.
    /// </summary>
    /// <param name="ex">The exception.</param>
    /// <param name="path">The path of the file, same as what was passed to Delete.</param>
    protected abstract void OnError(Exception ex, string path);

    /// <summary>
    /// A method called when the file does not need to be deleted; override in a derived class to do things like
    /// log date.
    /// </summary>
    protected abstract void OnMissing(string path);

    /// <summary>
    /// Deletes a file; exceptions are swallowed but can provide an override to catch that information; otherwise check for the return value
    /// for success.
    /// </summary>
    /// <param name="path">The path of the file to delete.</param>
    /// <returns>True for full success (or deleted or missing); false if cannot delete because it's in use or something unexpected.</returns>
    public bool Delete(string path)
    {
        try
        {
            // OnDeleting runs before the delete, so a derived class sees the attempt even if it
            // then fails.
            if (File.Exists(path))
            {
                OnDeleting(path);
                File.Delete(path);
            }
            else
            {
                OnMissing(path);
            }

            return true;
        }
        catch (FileNotFoundException) //concurrency: someone else deleted; this class will have been pre-checking for existence but may still happen...
        {
            OnMissing(path);
            return true;
        }
        catch (Exception ex)
        {
            // Every other failure, such as a locked file or a denied access, is reported to
            // OnError and gives false.
            OnError(ex, path);
            return false;
        }
    }
}
