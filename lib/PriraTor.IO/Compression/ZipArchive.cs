// PriraTor.IO.Compression: the project's own zip helper (no part holds it), written from its callers in
// Core (the support bundle and the zip import renderer); it hands the work to System.IO.Compression.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace PriraTor.IO.Compression
{
    public enum ZipArchiveMode
    {
        Read,
        Create,
    }

    /// <summary>
    /// A zip file opened for reading its file entries, or created to add files and folders to.
    /// </summary>
    public sealed class ZipArchive : IDisposable
    {
        private readonly System.IO.Compression.ZipArchive _archive;

        public ZipArchive(string path, ZipArchiveMode mode)
        {
            _archive = mode == ZipArchiveMode.Create
                ? System.IO.Compression.ZipFile.Open(path, System.IO.Compression.ZipArchiveMode.Create)
                : System.IO.Compression.ZipFile.OpenRead(path);
        }

        /// <summary>
        /// The entries that are files; folder entries (a name ending in a slash) are left out.
        /// </summary>
        public IEnumerable<ZipArchiveEntry> FileEntries => _archive.Entries.Where(e => !string.IsNullOrEmpty(e.Name));

        public IEnumerable<string> FileNames => FileEntries.Select(e => e.FullName);

        public void ExtractFileEntry(ZipArchiveEntry entry, string destination_path)
        {
            entry.ExtractToFile(destination_path, true);
        }

        /// <summary>
        /// Adds the file under its own name, or under entry_name when one is given.
        /// </summary>
        public void AddFile(string file_path, string? entry_name = null)
        {
            _archive.CreateEntryFromFile(file_path, entry_name ?? Path.GetFileName(file_path));
        }

        /// <summary>
        /// Adds every file below the folder, under the folder's name and their relative paths. A file
        /// still held open for writing (a live log) is read with shared access.
        /// </summary>
        public void AddFolder(string folder_path)
        {
            AddFolder(folder_path, Path.GetFileName(Path.TrimEndingDirectorySeparator(folder_path)));
        }

        /// <summary>
        /// Adds every file below the folder under entry_folder and their relative paths.
        /// </summary>
        public void AddFolder(string folder_path, string entry_folder)
        {
            AddFiles(folder_path, string.IsNullOrEmpty(entry_folder) ? string.Empty : entry_folder.TrimEnd('/', '\\') + "/");
        }

        /// <summary>
        /// Adds every file below the folder at the root of the zip, under their relative paths (the
        /// folder's own name is left out).
        /// </summary>
        public void AddFolderContents(string folder_path)
        {
            AddFiles(folder_path, string.Empty);
        }

        private void AddFiles(string folder_path, string entry_prefix)
        {
            foreach (var file in Directory.EnumerateFiles(folder_path, "*", SearchOption.AllDirectories))
            {
                var relative = Path.GetRelativePath(folder_path, file).Replace('\\', '/');
                var entry = _archive.CreateEntry(entry_prefix + relative);
                using var source = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete);
                using var target = entry.Open();
                source.CopyTo(target);
            }
        }

        public void Dispose()
        {
            _archive.Dispose();
        }
    }
}
