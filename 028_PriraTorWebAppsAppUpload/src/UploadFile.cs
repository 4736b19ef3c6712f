/*
 * Describes one session file by name, length and whether it was deleted, as returned from session
 * operations.
 */
using System.IO.Abstractions;

namespace PriraTor.WebApps.App.Upload
{
    internal class UploadFile : IUploadFile
    {
        /// <summary>
        /// Name and Length are read once here, so the object keeps those values even if the file
        /// later changes or is deleted.
        /// </summary>
        public UploadFile(IFileInfo info, bool deleted = false)
            : this(info.Name, info.Length, deleted)
        {
        }

        public UploadFile(string name, long length, bool deleted = false)
        {
            Name = name;
            Length = length;
            Deleted = deleted;
        }

        public string Name { get; }
        public long Length { get; }
        public bool Deleted { get; }
    }
}
