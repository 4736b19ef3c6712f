/*
 * Finds the files that accompany an import file: an index file, derived from the import path and
 * an index source type, and an optional zone exceptions file with the .ze extension. Execute waits
 * briefly for the index file through WaitForIndexFile, then builds SourceFile records and adds
 * each one found to the result. When the index source type is None, nothing is looked up, and the
 * result reports success with no files. A missing index file marks the result as failed, but the
 * zone exceptions check still runs.
 */
using PriraTor.Configuration.Models;
using PriraTor.Core.Documents.Managers;
using PriraTor.Core.Kfis;
using PriraTor.Documents;
using PriraTor.IO;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Documents
{
    public class CompanionFilesSearch
    {
        private readonly string _importFilePath;
        private readonly KfiConfiguration _kfi;
        private readonly CompanionFileAcquisitionStrategy _acquisitionStrategy;
        private readonly bool _importZoneExceptions;
        private readonly SourceType _indexSourceType;
        private readonly ILogger _logger;

        public CompanionFilesSearch(string import_file_path, KfiConfiguration kfi, CompanionFileAcquisitionStrategy acquisition_strategy, bool import_zone_exceptions, SourceType index_source_type, ILogger logger)
        {
            _importFilePath = import_file_path;
            _kfi = kfi;
            _acquisitionStrategy = acquisition_strategy;
            _importZoneExceptions = import_zone_exceptions;
            _indexSourceType = index_source_type;
            _logger = logger;
        }

        /// <summary>
        /// This looks for probable files like the matching index import file and a possible exceptions file.
        /// </summary>
        public async Task<FindCompanionFilesResult> Execute()
        {
            // Starts as success, so only a missing index file sets it to failed.
            FindCompanionFilesResult result = new() { Succeeded = true };
            // Any strategy other than Local labels the found files as coming from an import zip.
            var file_source = _acquisitionStrategy == CompanionFileAcquisitionStrategy.Local ? FileSources.ImportFiles : FileSources.ImportZipFile;

            if (_indexSourceType != SourceType.None)
            {
                var index_file_path = KfiOutputUtil.ExtensionFromSourceType(_importFilePath, _indexSourceType, _kfi);

                if (await WaitForIndexFile(index_file_path))
                {
                    // This is an index file import whether it is empty or not.
                    result.IndexFile = SourceFile.CreateNew(new SourceDetailsFileSystem { OriginalLocation = index_file_path }, file_source, FileUtil.GetFileSize(index_file_path), FileUtil.GetCreationDateTime(index_file_path), null);

                    result.Files.Add(result.IndexFile);
                }
                else
                {
                    _logger.LogWarning($"Could not find index import file '{index_file_path}'");

                    result.ErrorMessage = $"Missing index import file '{index_file_path}'";
                    result.Succeeded = false;
                }

                // Zone exceptions are looked for only inside the index branch, so they are skipped
                // whenever the index source type is None.
                if (_importZoneExceptions)
                {
                    // Replaces the import file's extension, so an import at a.pdf looks for a.ze
                    // beside it.
                    var ze_file_path = Path.ChangeExtension(_importFilePath, "ze");

                    if (File.Exists(ze_file_path))
                    {
                        _logger.LogDebug($"Found zone exceptions file '{ze_file_path}'");

                        result.ZoneExceptionsFile = SourceFile.CreateNew(new SourceDetailsFileSystem { OriginalLocation = ze_file_path }, file_source, FileUtil.GetFileSize(ze_file_path), FileUtil.GetCreationDateTime(ze_file_path), null);

                        result.Files.Add(result.ZoneExceptionsFile);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Makes up to eleven checks, for retry counts 0 to 10, with a 500 ms pause after each, so
        /// about 5.5 seconds at most. It stops early with false if the import file itself is gone,
        /// and any exception is logged and also gives false.
        /// </summary>
        private async Task<bool> WaitForIndexFile(string index_file_path)
        {
            try
            {
                int retry_count = 0;

                while (retry_count <= 10)
                {
                    if (File.Exists(index_file_path))
                    {
                        return true;
                    }
                    else if (!File.Exists(_importFilePath))
                    {
                        return false;
                    }

                    _logger.LogInformation($"Waiting for index file '{Path.GetFileName(index_file_path)}' to arrive, attempt {retry_count}");

                    await Task.Delay(500);

                    retry_count += 1;
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }

            return false;
        }
    }
}
