using System;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.FileManagement.Tool.ParsedOptions;
using ICSharpCode.SharpZipLib.Zip;

namespace PriraTor.WebApps.FileManagement.Tool.Runners
{
    /// <summary>
    /// Writes a zip (to the -o path, else into the storage root) that holds db.db3 and files found exactly two directory
    /// levels below the root.
    /// </summary>
    public class BackupRunner
    {
        private readonly IFileSystem _fileSystem;

        public BackupRunner(IFileSystem fileSystem)
        {
            _fileSystem = fileSystem;
        }

        public async Task Run(BackupOptions options, CancellationToken cancellationToken)
        {
            guardDirectory(options);

            // CreateNew throws if a file with the same name exists. Without -o, two backups in the
            // same second would collide, for example backup-20240101120000.zip.
            using var backupFile = _fileSystem.FileStream.Create(
                string.IsNullOrEmpty(options.Output) ?
                    _fileSystem.Path.Combine(
                        getRoot(options).FullName,
                        $"backup-{DateTimeOffset.UtcNow:yyyyMMddHHmmss}.zip"
                    ) :
                    options.Output,
                FileMode.CreateNew
            );

            // Create zip stream to compress db.db3 and images from the directory
            using var zip = new ZipOutputStream(backupFile);

            // Level 9 is the highest compression, which trades speed for archive size.
            zip.SetLevel(9);

            var entryFactory = new ZipEntryFactory();

            using (var db = _fileSystem.FileStream.Create(
                       _fileSystem.Path.Combine(getRoot(options).FullName, "db.db3"),
                       FileMode.Open
                   ))
            {
                var dbEntry = entryFactory.MakeFileEntry("db.db3");
                // The size is set before PutNextEntry so the entry header records the database
                // length.
                dbEntry.Size = db.Length;
                zip.PutNextEntry(dbEntry);
                await db.CopyToAsync(zip, cancellationToken);
            }

            // Without -o the zip is written into the root that is being enumerated, but it is a file, so it
            // is not picked up by this directory-only walk.
            foreach (var topDir in getRoot(options).EnumerateDirectories())
            {
                var topEntry = entryFactory.MakeDirectoryEntry(topDir.Name);
                zip.PutNextEntry(topEntry);
                // Only directories two levels deep are archived. Files directly under a top-level
                // directory, and anything deeper, are skipped.
                foreach (var nestDir in topDir.EnumerateDirectories())
                {
                    zip.PutNextEntry(
                        entryFactory.MakeDirectoryEntry(
                            topDir.Name + "/" + nestDir.Name
                        )
                    );
                    foreach (var file in nestDir.EnumerateFiles())
                    {
                        zip.PutNextEntry(
                            entryFactory.MakeFileEntry(
                                topDir.Name + "/" + nestDir.Name + "/" + file.Name
                            )
                        );
                        using var img = file.OpenRead();
                        await img.CopyToAsync(zip, cancellationToken);
                    }
                }
            }

            // The flush runs before the using scopes dispose the zip and the file, and disposal
            // writes the central directory.
            await zip.FlushAsync(cancellationToken);
        }

        private void guardDirectory(BackupOptions backupOptions)
        {
            // Throws when the root has no db.db3.
            if (!getRoot(backupOptions).EnumerateFiles("db.db3").Any())
                throw new InvalidOperationException("File storage database does not exist in directory " +
                                                    backupOptions.Directory);
        }

        private IDirectoryInfo getRoot(BackupOptions backupOptions)
        {
            // An empty or null Directory falls back to the process working directory.
            return string.IsNullOrEmpty(backupOptions.Directory) ?
                       _fileSystem.DirectoryInfo.FromDirectoryName(_fileSystem.Directory.GetCurrentDirectory()) :
                       _fileSystem.DirectoryInfo.FromDirectoryName(backupOptions.Directory);
        }
    }
}
