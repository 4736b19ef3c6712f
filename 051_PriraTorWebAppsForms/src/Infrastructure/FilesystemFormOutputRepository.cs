/*
 * Stores each form output's log as a plain text file at baseDir/pageId/formId/formOutputId, where
 * the last segment is the output Guid in "D" form (hyphenated, no braces). Every method rebuilds
 * that same path from its three keys, so none of them needs shared state beyond the base directory
 * and the file system abstraction. CreateLog makes the folders and an empty file. Log calls it
 * when needed, then appends one line per message. GetLog opens the file for reading.
 */
using System.IO.Abstractions;

namespace PriraTor.WebApps.Forms.Infrastructure
{
    public class FilesystemFormOutputRepository : IFormOutputRepository
    {
        private readonly string _baseDir;
        private readonly IFileSystem _fileSystem;

        public FilesystemFormOutputRepository(string baseDir, IFileSystem fileSystem)
        {
            _baseDir = baseDir;
            _fileSystem = fileSystem;
            // The base directory is created up front so later calls only need to add the page and
            // form folders under it.
            _fileSystem.Directory.CreateDirectory(baseDir);
        }

        public void CreateLog(string pageId, Guid formId, Guid formOutputId)
        {
            var file = _fileSystem.FileInfo.FromFileName(Path.Combine(_baseDir, pageId, formId.ToString(),
                                                                      $"{formOutputId:D}"));
            // Only a missing file is created, so calling this again for an existing log leaves its
            // contents untouched.
            if (false == file.Exists)
            {
                if (false == _fileSystem.Directory.Exists(Path.Combine(_baseDir, pageId, formId.ToString())))
                {
                    _fileSystem.Directory.CreateDirectory(Path.Combine(_baseDir, pageId, formId.ToString()));
                }

                // Create returns an open stream; disposing it at once releases the handle so Log
                // can open the file for appending.
                file.Create().Dispose();
            }
        }

        public async Task<bool> Log(string pageId, Guid formId, Guid formOutputId, params string[] messages)
        {
            var file = _fileSystem.FileInfo.FromFileName(Path.Combine(_baseDir, pageId, formId.ToString(),
                                                                      $"{formOutputId:D}"));
            if (false == file.Exists)
            {
                CreateLog(pageId, formId, formOutputId);
            }

            using var timeout = new CancellationTokenSource();
            timeout.CancelAfter(TimeSpan.FromSeconds(30));

            // Polls every 100 ms while the file is marked read-only, with the wait bounded by the
            // 30-second token set above.
            while (file.IsReadOnly == true)
            {
                await Task.Delay(100, timeout.Token);
                if (timeout.IsCancellationRequested)
                {
                    return false;
                }
            }

            try
            {
                // Append mode keeps earlier batches, so each call adds its messages after the
                // existing lines.
                using (var fs = file?.Open(FileMode.Append, FileAccess.Write))
                using (var sw = new StreamWriter(fs))
                {
                    foreach (string f in messages)
                    {
                        await sw.WriteLineAsync(f);
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        public Stream GetLog(string pageId, Guid formId, Guid formOutputId)
        {
            var file = _fileSystem.FileInfo.FromFileName(Path.Combine(_baseDir, pageId, formId.ToString(),
                                                                      $"{formOutputId:D}"));

            return file.OpenRead();
        }
    }
}
