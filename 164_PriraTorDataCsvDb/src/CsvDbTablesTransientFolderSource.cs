/*
 * A folder-backed table source that deletes its cached table files when disposed. Dispose removes
 * the files in the folder that match the extension, '.txt' by default, and does so only on the
 * first call.
 */
using System;
using Microsoft.Extensions.Logging;

namespace PriraTor.Data.CsvDb
{
    public class CsvDbTablesTransientFolderSource : CsvDbTablesFolderSource, IDisposable
    {
        bool _isDisposed;

        public CsvDbTablesTransientFolderSource(string id, string folder_path, ILogger logger, string extension = ".txt") : base(
            id: id, folder_path: folder_path, logger: logger, extension: extension)
        {
        }

        /// <summary>
        /// Uses a logger that discards all output.
        /// </summary>
        public CsvDbTablesTransientFolderSource(string id, string folder_path, string extension = ".txt") : this(
            id: id, folder_path: folder_path, logger: Microsoft.Extensions.Logging.Abstractions.NullLogger.Instance, extension: extension)
        {
        }

        void ClearTableFolder()
        {            
            _logger.LogInformation($"Removing cached tables from '{_folderPath}'");
            // The pattern is '*' plus the extension, e.g. '*.txt' by default, so only files with
            // that extension are removed, through the inherited file deleter.
            PriraTor.IO.DirectoryUtil.SafeDeleteFiles(_folderPath, '*' + _extension, _fileDeleter);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!_isDisposed)
            {
                // Files are deleted only on an explicit Dispose; the disposing=false path just
                // marks the object disposed.
                if (disposing)
                {
                    ClearTableFolder();
                }

                _isDisposed = true;
            }
        }

        public void Dispose()
        {
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }
    }
}
