/*
 * Deletes one file and reports through three hooks that subclasses implement: before deleting,
 * when the file is absent, and on failure. Delete returns true when the delete ran or the file was
 * absent, and false only after OnError has received the exception.
 */
using System;
using System.IO;

namespace PriraTor.Connectors.Shared.Core.IO
{
    internal abstract class SafeFileDeleter
    {
        protected abstract void OnDeleting(string path);
        protected abstract void OnError(Exception ex, string path);
        protected abstract void OnMissing(string path);

        public bool Delete(string path)
        {
            try
            {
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
            catch (FileNotFoundException)
            {
                // file not found, nothing to do
                OnMissing(path);
                return true;
            }
            catch (Exception ex)
            {
                OnError(ex, path);
                return false;
            }
        }
    }
}
