/*
 * Cleans file management storage whose index lives in SQL Server. It reads the connection string
 * and blob root from appsettings.json under the given directory, then runs up to three optional
 * steps in a fixed order. Purge deletes blob files of rows flagged deleted, truncate removes those
 * rows and their child records with one SQL script, and the orphan scan deletes blobs whose names
 * no row references. On a dry run each step only logs. The purge step reports its progress through
 * a single shared RunnerProgress object.
 */
using System;
using System.Data.Common;
using System.IO.Abstractions;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.FileManagement.Infrastructure.EF;
using PriraTor.WebApps.FileManagement.Infrastructure.EF.Dto;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json.Linq;
using Serilog;
using ILogger = Serilog.ILogger;
using System.Threading.Tasks.Dataflow;
using System.Collections.Generic;
using PriraTor.WebApps.FileManagement.Tool.ParsedOptions;
using System.IO;
using Dapper;

namespace PriraTor.WebApps.FileManagement.Tool.Runners
{
    public class CleanSqlRunner
    {
        private readonly ILogger _logger = Log.ForContext<CleanSqlRunner>();
        private readonly IFileSystem _fileSystem;
        private const string OldAppSettingsPath = @"App_Data\appsettings.json";
        private const string AppSettingsPath = @"appsettings.json";
        /// <summary>
        /// Set by getFileStorageConnectionstring and read by Run, getRoot and buildContext, so that
        /// method must run before any database or storage access.
        /// </summary>
        private string fileConnectionString;
        private string fileStoragePath;
        /// <summary>
        /// One mutable instance for the whole run; updateProgress edits it in place and reports
        /// that same object each time.
        /// </summary>
        private RunnerProgress _progress = new RunnerProgress();

        public Progress<RunnerProgress> Progress { get; } = new Progress<RunnerProgress>();

        public CleanSqlRunner(IFileSystem fileSystem)
        {
            _fileSystem = fileSystem;
        }

        /// <summary>
        /// Checks the App_Data location first and the root location second, so the root file wins
        /// when both exist. If neither exists it logs and returns with both fields unset, which Run
        /// then reports.
        /// </summary>
        private void getFileStorageConnectionstring(CleanSqlOptions cleanOptions)
        {
            _logger.Information("Checking appsettings.json file exists");

            var appSettings = string.Empty;

            var path = _fileSystem.Path.Combine(cleanOptions.NorvetraDirectory, OldAppSettingsPath);
            _logger.Debug("Checking for appsettings.json at " + path);
            if (_fileSystem.File.Exists(path))
            {
                _logger.Debug("Successfully found appsettings.json at " + path);
                appSettings = path;
            }

            path = _fileSystem.Path.Combine(cleanOptions.NorvetraDirectory, AppSettingsPath);
            _logger.Debug("Checking for appsettings.json at " + path);
            if (_fileSystem.File.Exists(path))
            {
                _logger.Debug("Successfully found appsettings.json at " + path);
                appSettings = path;
            }

            if (string.IsNullOrEmpty(appSettings) && !_fileSystem.File.Exists(appSettings))
            {
                _logger.Error("appsettings.json file does not exist");
                return;
            }

            _logger.Information("Reading appsettings.json at " + appSettings);
            var content = JObject.Parse(File.ReadAllText(appSettings));

            // A missing connection string value becomes empty, which Run treats as not found.
            fileConnectionString = (string)content["apps"]["indexing"]["files"]["db"]["sqlServer"]["connectionString"] ?? string.Empty;
            var relativeFilePath = (string)content["apps"]["indexing"]["files"]["store"]["local"]["rootPath"] ?? "~/App_Data/_internal/files";
            _logger.Information("Found relative file path of " + relativeFilePath);
            // For the default, "~/App_Data/_internal/files" becomes "\App_Data\_internal\files"
            // here and "App_Data\_internal\files" once the leading separator is stripped below.
            relativeFilePath = relativeFilePath.Replace("~", "").Replace("/", @"\");
            // The leading separator must go, because Path.Combine treats a rooted second part as
            // absolute and would drop the directory.
            if (relativeFilePath.StartsWith(@"\"))
            {
                relativeFilePath = relativeFilePath.Substring(1);
            }

            fileStoragePath = System.IO.Path.Combine(cleanOptions.NorvetraDirectory, relativeFilePath);
            _logger.Information("Found file storage folder path of " + fileStoragePath);
        }

        /// <summary>
        /// Purge must run before truncate: it finds blobs through the rows flagged deleted, and
        /// truncate removes those rows. Any exception is logged and rethrown.
        /// </summary>
        public async Task Run(CleanSqlOptions cleanSqlOptions, CancellationToken cancellationToken)
        {
            getFileStorageConnectionstring(cleanSqlOptions);
            if (string.IsNullOrEmpty(fileConnectionString))
            {
                _logger.Error("Unable to find file connection string");
                return;
            }

            if (string.IsNullOrEmpty(fileStoragePath))
            {
                _logger.Error("Unable to find file storage path");
                return;
            }

            try
            {
                if (cleanSqlOptions.Purge)
                {
                    _logger.Information("Purging BLOB data that has been deleted");
                    await purge(cleanSqlOptions, cancellationToken);
                }

                if (cleanSqlOptions.Truncate)
                {
                    _logger.Information("Truncating database records that have been deleted");
                    await truncate(cleanSqlOptions, cancellationToken);
                }

                if (cleanSqlOptions.Orphaned)
                {
                    _logger.Information("Removing orphaned BLOB data that has no associated records");
                    await orphaned(cleanSqlOptions, cancellationToken);
                }
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "Cleaning failed");
                throw;
            }
        }

        /// <summary>
        /// Counts the rows flagged deleted for progress, then walks them in pages of 100 and
        /// removes each row's stored files. The next page is requested before the current one is
        /// processed, so reading and deleting overlap. Paging is by offset, which holds because
        /// this step never clears the Deleted flag.
        /// </summary>
        private async Task purge(CleanSqlOptions cleanSqlOptions, CancellationToken cancellationToken)
        {
            updateProgress(progress =>
            {
                progress.Purge.Status = PurgeStatus.Running;
            });

            var rootDirectory = getRoot();
            var store = new FileStore(rootDirectory.FullName, _fileSystem);

            // One context serves the count and every page fetch; each fetch is awaited before the
            // next starts, so no two queries run on it at once.
            using (var context = buildContext())
            {
                var total = await context.Files
                    .Where(f => f.Deleted)
                    .LongCountAsync(cancellationToken);

                _logger.Information("{count} total deleted files to check for cleanup", total);
                updateProgress(progress =>
                {
                    progress.Purge.Total = total;
                });

                var batch = 0;
                var deletedFiles = await getDeletedBatch(context, batch, 100, cancellationToken);
                while (true)
                {
                    batch++;
                    Task<List<StoredFileDto>> nextBatchTask = null;


                    // Only a full page can have a successor. With 250 deleted rows, pages 0 and 1
                    // hold 100 each and page 2 holds 50, so the loop ends after page 2; with
                    // exactly 200, an empty page 2 is fetched and handled as a no-op before the
                    // loop ends.
                    if (deletedFiles.Count == 100)
                    {
                        _logger.Debug("Preemptively getting next batch");
                        nextBatchTask = getDeletedBatch(context, batch, 100, cancellationToken);
                    }

                    _logger.Information("Purging {count} files", deletedFiles.Count);
                    foreach (var deletedFile in deletedFiles)
                    {
                        // A dry run only reports the file whose data would be purged.
                        if (cleanSqlOptions.Execute)
                            purgeFile(deletedFile, store);
                        else
                            _logger.Information("Dry run: data of deleted file {fileId} would be purged", deletedFile.Id);
                        // Counts rows handled, so it also rises on a dry run.
                        updateProgress(progress =>
                        {
                            progress.Purge.Purged++;
                        });
                    }

                    if (nextBatchTask == null)
                    {
                        _logger.Debug("No more files to purge");
                        break;
                    }

                    deletedFiles = await nextBatchTask;
                }

                _logger.Information("Purging files complete");
                updateProgress(progress =>
                {
                    progress.Purge.Status = PurgeStatus.Completed;
                });
            }
        }

        /// <summary>
        /// A failed file delete is caught inside tryRemoveFile, so the remaining files of the row
        /// are still attempted.
        /// </summary>
        private void purgeFile(StoredFileDto dto, IFileStore store)
        {
            _logger.Debug("Purging data for file {fileId}", dto.Id);

            if (dto.Subject != null)
            {
                _logger.Debug("Removing subject {subjectId}", dto.Subject.Id);
                tryRemoveFile(dto.Subject.Path, store);
            }

            foreach (var attachment in dto.Attachments)
            {
                _logger.Debug("Removing attachment {attachmentId}", attachment.Id);
                tryRemoveFile(attachment.Path, store);
            }

            foreach (var artefact in dto.Artefacts)
            {
                _logger.Debug("Removing artefact {artefactId}", artefact.Id);
                tryRemoveFile(artefact.Path, store);
            }

            _logger.Debug("Completed cleanup of deleted file");
        }

        /// <summary>
        /// Deletes the resolved file, then removes its directory when no files remain in it.
        /// Directory deletes are non-recursive, so a directory that still has entries throws, and
        /// the exception is only logged at debug level.
        /// </summary>
        private void tryRemoveFile(string path, IFileStore store)
        {
            var resolved = store.ResolveFile(path);

            _logger.Debug("Resolved input file {inputPath} as {outputPath}", path, resolved?.FullName);

            if (!resolved.Exists)
            {
                _logger.Debug("File {path} does not exist, thus cannot be removed", path);
                return;
            }

            try
            {
                resolved.Delete();
                _logger.Debug("Successfully removed {path}", path);
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "Failed to remove stored file. Continuing");
            }

            var dirInfo = resolved.Directory;
            if (dirInfo == null || !dirInfo.Exists || dirInfo.EnumerateFiles().Any())
            {
                return;
            }

            // Delete the empty directory
            try
            {
                dirInfo.Delete(recursive: false);
            }
            catch (Exception ex)
            {
                _logger.Debug(ex, "Failed to remove empty file directory {path}", dirInfo.FullName);
            }

            // The parent is checked one level deep: any subdirectory that holds files keeps it.
            var parentDir = dirInfo.Parent;
            if (parentDir == null || !parentDir.Exists || parentDir.EnumerateDirectories().Any(d => d.EnumerateFiles().Any()))
            {
                return;
            }

            // Delete the empty parent
            try
            {
                parentDir.Delete(recursive: false);
            }
            catch (Exception ex)
            {
                _logger.Debug(ex, "Failed to remove empty file directory {path}", parentDir.FullName);
            }
        }

        /// <summary>
        /// Falls back to the process's current directory when no storage path has been loaded.
        /// </summary>
        private IDirectoryInfo getRoot()
        {
            if (string.IsNullOrEmpty(fileStoragePath))
            {
                return _fileSystem.DirectoryInfo.FromDirectoryName(_fileSystem.Directory.GetCurrentDirectory());
            }

            return _fileSystem.DirectoryInfo.FromDirectoryName(fileStoragePath);
        }

        /// <summary>
        /// Logs the total and deleted row counts. Only with execute does it open the context's
        /// connection, run the script through Dapper and log the remaining count.
        /// </summary>
        private async Task truncate(CleanSqlOptions cleanSqlOptions, CancellationToken cancellationToken)
        {
            using (var context = buildContext())
            {
                _logger.Information("Found {entries} entries total",  await context.Files.CountAsync(cancellationToken));
                _logger.Information("Found {entries} entries to truncate",  await context.Files.CountAsync(f => f.Deleted,cancellationToken));

                if (cleanSqlOptions.Execute)
                {
                    var connection = context.Database.GetDbConnection();
                    await connection.OpenAsync(cancellationToken);

                    _logger.Information("Removing deleted entries from DB table");
                    // Child rows of deleted files go before the files themselves, followed by
                    // child rows with no owner. Ownerless attachments are removed only after Files
                    // is trimmed, so an attachment still used as a remaining file's subject is
                    // kept.
                    var sql = @"
BEGIN TRANSACTION;  
DELETE FROM HistoryEvents WHERE StoredFileDtoId IN (SELECT Id FROM Files WHERE Deleted = 1);
DELETE FROM Metadata WHERE StoredFileDtoId IN (SELECT Id FROM Files WHERE Deleted = 1);
DELETE FROM Artefacts WHERE StoredFileDtoId IN (SELECT Id FROM Files WHERE Deleted = 1);
DELETE FROM Attachments WHERE StoredFileDtoId IN (SELECT Id FROM Files WHERE Deleted = 1);
DELETE FROM Metadata WHERE StoredFileDtoId IS NULL;
DELETE FROM Artefacts WHERE StoredFileDtoId IS NULL;
DELETE FROM Files WHERE Deleted = 1;
DELETE FROM Attachments WHERE StoredFileDtoId IS NULL AND Id NOT IN (SELECT SubjectId from Files);
COMMIT;
";
                    connection.Execute(sql);

                    _logger.Information("Vacuuming DB");

                    _logger.Information("Found {entries} entries after cleanup",  await context.Files.CountAsync(cancellationToken));
                }
            }
        }

        /// <summary>
        /// Scans every file, recursively, under top-level storage directories whose names contain
        /// two consecutive lowercase hex characters anywhere, for example "3f" or "x3f9". A
        /// two-stage dataflow pipeline checks each file against the database and passes
        /// unreferenced ones on for deletion.
        /// </summary>
        private async Task orphaned(CleanSqlOptions cleanOptions, CancellationToken cancellationToken)
        {
            var nonDirRegex = new Regex(@"[0-9a-f]{2}");
            // Returns null when any subject, artefact or attachment path ends with the file's
            // name, since the LIKE pattern "%" plus the name matches by suffix: "ab/12/x.bin"
            // matches x.bin. A query error also yields null, so on failure the file is kept.
            async Task<IFileInfo> checkDir(IFileInfo baseFile)
            {
                var name = baseFile.Name;
                _logger.Information("Checking file: " + name);

                try
                {
                    using (var context = buildContext())
                    {
                        if (context.Files.Any(y => EF.Functions.Like(y.Subject.Path, $"%{name}")))
                        {
                            return null;
                        }
                        else if (context.Files.SelectMany(y => y.Artefacts).Any(y => EF.Functions.Like(y.Path, $"%{name}")))
                        {
                            return null;
                        }
                        else if (context.Files.SelectMany(y => y.Attachments).Any(y => EF.Functions.Like(y.Path, $"%{name}")))
                        {
                            return null;
                        }
                    }
                }
                catch (Exception ex)
                {
                    _logger.Error(ex, "Unexpected Error");
                    return null;
                }

                _logger.Information("No references found for file: " + name + ". Marking to delete");
                return baseFile;
            }
            // Null input means the file is referenced and is skipped; a dry run also does nothing
            // here. With execute it deletes the file, then its directory if no files remain, then
            // that directory's parent if it has no subdirectories left. Failures are logged and
            // the pipeline moves on.
            void removeDirIfEmpty(IFileInfo info)
            {
                if (info == null)
                {
                    return;
                }

                if (cleanOptions.Execute)
                {
                    _logger.Information("Deleting orphan file {path}", info.FullName);
                    try
                    {
                        info.Delete();

                        if (!info.Directory.GetFiles("*").Any())
                        {
                            info.Directory.Delete();

                            if (!info.Directory.Parent.EnumerateDirectories().Any())
                            {
                                info.Directory.Parent.Delete();
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        _logger.Error(ex, "Failed to remove orphan file {path}. Continuing", info.FullName);
                    }
                }
            }

            // Listed in full before the pipeline starts, so the count is logged and the set is
            // fixed before any deletion.
            var initialFiles = getRoot()
                .EnumerateDirectories().Where(d => nonDirRegex.IsMatch(d.Name))
                .SelectMany(d => d.EnumerateFiles("*", SearchOption.AllDirectories))
                .ToList();

            _logger.Information($"Found {initialFiles.Count()} files total. Checking for orphans");

            // Each stage handles one item at a time, but deletion of one file can run while the
            // next file is being checked.
            var deleteBlock = new ActionBlock<IFileInfo>(info => removeDirIfEmpty(info), new ExecutionDataflowBlockOptions
            {
                MaxDegreeOfParallelism = 1,
            });

            var checkBlock = new TransformBlock<IFileInfo, IFileInfo>(info => checkDir(info), new ExecutionDataflowBlockOptions()
            {
                MaxDegreeOfParallelism = 1
            });

            // Null results flow on to the delete stage, which skips them. Because completion
            // propagates, completing the check stage below ends the delete stage once all queued
            // items are done, so awaiting its Completion waits for the whole scan.
            checkBlock.LinkTo(deleteBlock, new DataflowLinkOptions
            {
                PropagateCompletion = true,
            });

            foreach (var file in initialFiles)
            {
                checkBlock.Post(file);
            }

            checkBlock.Complete();

            try
            {
                await deleteBlock.Completion;
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "Failed to clean up files");
                throw;
            }
        }

        /// <summary>
        /// Each call returns a new context that the caller owns and disposes.
        /// </summary>
        private FileStorageContext buildContext()
        {
            var root = getRoot();

            var optionsBuilder = new DbContextOptionsBuilder().UseSqlServer(fileConnectionString);

            var context = new FileStorageContext(optionsBuilder.Options);
            return context;
        }

        /// <summary>
        /// Skips batch * batchSize rows: batch 2 of size 100 returns the 201st to 300th deleted
        /// rows.
        /// </summary>
        private static async Task<List<StoredFileDto>> getDeletedBatch(FileStorageContext context, int batch, int batchSize, CancellationToken cancellationToken)
        {
            return await context.Files
                .Include(dto => dto.Artefacts)
                .Include(dto => dto.Attachments)
                .Where(dto => dto.Deleted)
                .Skip(batch * batchSize)
                .Take(batchSize)
                .ToListAsync(cancellationToken);
        }

        /// <summary>
        /// Progress&lt;T&gt; runs handlers later through the captured synchronization context or
        /// the thread pool, so a handler may see changes made after this report.
        /// </summary>
        private void updateProgress(Action<RunnerProgress> progressAction)
        {
            progressAction.Invoke(_progress);
            ((IProgress<RunnerProgress>)Progress).Report(_progress);
        }

        /// <summary>
        /// State passed to Progress handlers; Purge holds the purge step's status, total and count
        /// of rows handled.
        /// </summary>
        public class RunnerProgress
        {
            public RunnerStatus Status { get; set; }
            public PurgeProgress Purge { get; set; } = new PurgeProgress();
        }
    }
}
