/*
 * Cleans a storage directory that holds a SQLite database named db.db3 and blob files kept in
 * hex-named subdirectories. Run first checks that the database is present, then runs up to three
 * phases in a fixed order, each switched on by its own option: purge deletes the blob data of
 * records marked deleted, truncate removes those records and their dependent rows, and orphaned
 * deletes blob files that no record references. Each phase builds its own database context from
 * the same root directory. The Execute option gates every destructive step, so without it the
 * phases only log what they find. Purge progress is reported through Progress by changing one
 * shared RunnerProgress instance.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Threading.Tasks.Dataflow;
using Dapper;
using PriraTor.WebApps.FileManagement.Infrastructure.EF;
using PriraTor.WebApps.FileManagement.Infrastructure.EF.Dto;
using PriraTor.WebApps.FileManagement.Tool.ParsedOptions;
using Microsoft.EntityFrameworkCore;
using Serilog;

namespace PriraTor.WebApps.FileManagement.Tool.Runners
{
    public class CleanRunner
    {
        private readonly IFileSystem _fileSystem;
        private readonly ILogger _logger = Log.ForContext<CleanRunner>();
        /// <summary>
        /// The single instance that every updateProgress call changes and then reports, so
        /// subscribers always receive the same object rather than a snapshot.
        /// </summary>
        private RunnerProgress _progress = new RunnerProgress();

        public Progress<RunnerProgress> Progress { get; } = new Progress<RunnerProgress>();

        public CleanRunner(IFileSystem fileSystem)
        {
            _fileSystem = fileSystem;
        }

        /// <summary>
        /// Any exception from a phase is logged here and rethrown, so the caller still sees the
        /// failure and later phases do not run.
        /// </summary>
        public async Task Run(CleanOptions cleanOptions, CancellationToken cancellationToken)
        {
            try
            {
                guardDirectory(cleanOptions);

                if (cleanOptions.Purge)
                {
                    _logger.Information("Purging BLOB data that has been deleted");
                    await purge(cleanOptions, cancellationToken);
                }

                // Truncate must follow purge: purge finds blob paths through the rows marked
                // Deleted, and truncate deletes those rows, so the reverse order would leave their
                // blobs unreachable by purge.
                if (cleanOptions.Truncate)
                {
                    _logger.Information("Truncating database records that have been deleted");
                    await truncate(cleanOptions, cancellationToken);
                }

                if (cleanOptions.Orphaned)
                {
                    _logger.Information("Removing orphaned BLOB data that has no associated records");
                    await orphaned(cleanOptions, cancellationToken);
                }
            }
            catch (Exception e)
            {
                _logger.Error(e, "Cleaning failed");
                throw;
            }
        }

        /// <summary>
        /// Looks for db.db3 only in the root directory itself, which is the same path buildContext
        /// opens.
        /// </summary>
        private void guardDirectory(CleanOptions cleanOptions)
        {
            var root = getRoot(cleanOptions);

            if (!root.EnumerateFiles("db.db3").Any())
            {
                throw new InvalidOperationException("File storage database does not exist in directory " +
                                                    cleanOptions.Directory);
            }
        }

        /// <summary>
        /// Pages through deleted records 100 at a time, starting the query for the next page before
        /// processing the current one. With 250 deleted records the pages hold 100, 100 and 50; the
        /// page of 50 starts no prefetch, so the loop ends. With exactly 100 records, a second,
        /// empty page is fetched and processed before the loop stops.
        /// </summary>
        private async Task purge(CleanOptions cleanOptions, CancellationToken cancellationToken)
        {
            updateProgress(progress => progress.Purge.Status = PurgeStatus.Running);

            var root = getRoot(cleanOptions);
            var store = new FileStore(root.FullName, _fileSystem);

            List<StoredFileDto> filesToClean;

            using var context = buildContext(cleanOptions);
            // The total is counted once up front, so Purge.Total stays fixed while Purge.Purged
            // climbs toward it.
            var total = await context.Files.Where(f => f.Deleted).LongCountAsync(cancellationToken);
            _logger.Information( "{count} total deleted files to check for cleanup", total);
            updateProgress(progress => progress.Purge.Total = total);

            var batch = 0;
            filesToClean = await getDeletedBatch(context, batch, 100, cancellationToken);

            while (true)
            {
                batch++;
                Task<List<StoredFileDto>>? getNextBatch = null;

                // Only a full page can have more records after it, so a short page marks the last
                // one.
                if (filesToClean.Count == 100)
                {
                    _logger.Debug("Preemptively getting next batch");
                    getNextBatch = getDeletedBatch(context, batch, 100, cancellationToken);
                }

                _logger.Information("Purging {count} files", filesToClean.Count);
                foreach (var fileToClean in filesToClean)
                {
                    // A dry run only reports the file whose data would be purged.
                    if (cleanOptions.Execute)
                        purgeFile(fileToClean, store);
                    else
                        _logger.Information("Dry run: data of deleted file {fileId} would be purged", fileToClean.Id);
                    // Counted in dry runs as well, so progress reaches the total whether or not
                    // data is actually removed.
                    updateProgress(progress => progress.Purge.Purged++);
                }

                if (getNextBatch == null)
                {
                    _logger.Debug("No more files to purge");
                    break;
                }

                filesToClean = await getNextBatch;
            }

            _logger.Information("Purging files complete");
            updateProgress(progress => progress.Purge.Status = PurgeStatus.Completed);
        }

        /// <summary>
        /// Each removal goes through tryRemoveFile, which handles its own errors, so one bad path
        /// does not stop the rest of the file's data or the batch.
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
        /// Resolves the stored path through the file store, deletes the file, then prunes up to two
        /// levels of directories that the deletion left empty. Directory removal is non-recursive,
        /// so a directory that still holds anything makes Delete throw, and that is logged at debug
        /// level only.
        /// </summary>
        private void tryRemoveFile(string path, IFileStore store)
        {
            var info = store.ResolveFile(path);
            _logger.Debug("Resolved input file {inputPath} as {outputPath}", path, info?.FullName);

            if (!info.Exists)
            {
                _logger.Debug("File {path} does not exist, thus cannot be removed", path);
                return;
            }

            try
            {
                info.Delete();
                _logger.Debug("Successfully removed {path}", path);
            }
            catch (Exception e)
            {
                _logger.Error(e, "Failed to remove stored file. Continuing");
            }

            // If the delete above failed, the file is still present, so this check stops before
            // any directory is removed.
            var directory = info.Directory;
            if (directory == null || !directory.Exists || directory.EnumerateFiles().Any())
            {
                return;
            }

            try
            {
                directory.Delete(false);
            }
            catch (Exception e)
            {
                _logger.Debug(e, "Failed to remove empty file directory {path}", directory.FullName);
            }

            var parentDirectory = directory.Parent;

            // The parent is only attempted when none of its subdirectories directly holds files;
            // an empty sibling directory still makes the non-recursive delete fail.
            if (parentDirectory == null ||
                !parentDirectory.Exists ||
                parentDirectory.EnumerateDirectories().Any(d => d.EnumerateFiles().Any()))
            {
                return;
            }

            try
            {
                parentDirectory.Delete(false);
            }
            catch (Exception e)
            {
                _logger.Debug(e, "Failed to remove empty file directory {path}", parentDirectory.FullName);
            }
        }

        /// <summary>
        /// A null or empty Directory option means the process's current working directory is used
        /// as the storage root.
        /// </summary>
        private IDirectoryInfo getRoot(CleanOptions cleanOptions)
        {
            if (string.IsNullOrEmpty(cleanOptions.Directory))
            {
                return _fileSystem.DirectoryInfo.FromDirectoryName(_fileSystem.Directory.GetCurrentDirectory());
            }

            return _fileSystem.DirectoryInfo.FromDirectoryName(cleanOptions.Directory);
        }

        /// <summary>
        /// Both counts are always logged; the raw SQL and VACUUM run only when Execute is set.
        /// </summary>
        private async Task truncate(CleanOptions cleanOptions, CancellationToken cancellationToken)
        {
            using var context = buildContext(cleanOptions);

            _logger.Information("Found {entries} entries total", await context.Files.CountAsync(cancellationToken));
            _logger.Information("Found {entries} entries to truncate",
                await context.Files.CountAsync(f => f.Deleted, cancellationToken));

            if (cleanOptions.Execute)
            {
                // The context's own connection is opened so that the Dapper calls below run
                // against the same SQLite file.
                var connection = context.Database.GetDbConnection();
                await connection.OpenAsync(cancellationToken);
                _logger.Information("Removing deleted entries from DB table");
                // defer_foreign_keys postpones foreign key checks until COMMIT, so Files rows can
                // be deleted before their child rows. Child rows whose file no longer exists are
                // then removed, along with unowned rows, except for attachments still used as some
                // file's SubjectId.
                connection.Execute(@"
PRAGMA defer_foreign_keys = TRUE;
BEGIN;
DELETE FROM Files WHERE Deleted = 1;
DELETE FROM HistoryEvents WHERE StoredFileDtoId NOT IN (SELECT Id FROM Files);
DELETE FROM Metadata WHERE StoredFileDtoId NOT IN (SELECT Id FROM Files);
DELETE FROM Artefacts WHERE StoredFileDtoId NOT IN (SELECT Id FROM Files);
DELETE FROM Attachments WHERE StoredFileDtoId NOT IN (SELECT Id FROM Files);
DELETE FROM Metadata WHERE StoredFileDtoId IS NULL;
DELETE FROM Artefacts WHERE StoredFileDtoId IS NULL;
DELETE FROM Attachments WHERE StoredFileDtoId IS NULL AND Id NOT IN (SELECT SubjectId from Files);
COMMIT;
");
                _logger.Information("Vacuuming DB");
                // Runs after COMMIT because SQLite cannot VACUUM inside a transaction; it rebuilds
                // the file to reclaim the freed pages.
                await connection.ExecuteAsync("VACUUM");
                _logger.Information("Found {entries} entries after cleanup",
                    await context.Files.CountAsync(cancellationToken));
            }
        }

        private async Task orphaned(CleanOptions cleanOptions, CancellationToken cancellationToken)
        {
            // The pattern is unanchored, so any directory name containing two consecutive
            // lowercase hex characters qualifies. All matching files are gathered recursively into
            // a list before any checks begin.
            var files = getRoot(cleanOptions).EnumerateDirectories()
                .Where(d => Regex.IsMatch(d.Name, "[0-9a-f]{2}"))
                .SelectMany(d => d.EnumerateFiles("*", SearchOption.AllDirectories))
                .ToList();

            _logger.Information($"Found {files.Count} files total. Checking for orphans");

            // Receives null for files that are referenced and skips them. The file's directory is
            // removed when no files remain, and then that directory's parent is removed when it
            // has no subdirectories left. A parallelism of 1 keeps these deletions serial.
            var markForDelete = new ActionBlock<IFileInfo?>(info =>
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
                    catch (Exception e)
                    {
                        _logger.Error(e, "Failed to remove orphan file {path}. Continuing", info.FullName);
                    }
                }
            }, new ExecutionDataflowBlockOptions {MaxDegreeOfParallelism = 1});

            // Opens a fresh context for each file and checks subject, artefact and attachment
            // paths in turn, stopping at the first match. LIKE with a leading % matches any stored
            // path that ends in the file's name. A query error returns null, which keeps the file.
            var checkForReferences = new TransformBlock<IFileInfo, IFileInfo?>(async baseFile =>
            {
                var name = baseFile.Name;
                _logger.Information("Checking file: " + name);

                try
                {
                    using var context = buildContext(cleanOptions);

                    if (await context.Files.AnyAsync(f => EF.Functions.Like(f.Subject.Path, $"%{name}")))
                    {
                        return null;
                    }

                    if (await context.Files.SelectMany(y => y.Artefacts).AnyAsync(y =>
                        EF.Functions.Like(y.Path, $"%{name}")))
                    {
                        return null;
                    }

                    if (await context.Files.SelectMany(y => y.Attachments).AnyAsync(y =>
                        EF.Functions.Like(y.Path, $"%{name}")))
                    {
                        return null;
                    }
                }
                catch (Exception e)
                {
                    _logger.Information(e, "error");
                    return null;
                }

                _logger.Information($"No references found for file: {name}. Marking to delete");
                return baseFile;
            }, new ExecutionDataflowBlockOptions {MaxDegreeOfParallelism = 1});

            // Completion propagates, so once the check block has drained, the delete block
            // completes too, and awaiting its Completion waits for the whole pipeline.
            checkForReferences.LinkTo(markForDelete, new DataflowLinkOptions{PropagateCompletion = true});

            foreach (var file in files)
            {
                // Both blocks use the default unbounded capacity, so Post accepts every file
                // immediately.
                checkForReferences.Post(file);
            }

            checkForReferences.Complete();

            try
            {
                await markForDelete.Completion;
            }
            catch (Exception e)
            {
                _logger.Error(e, "Failed to clean up files");
                throw;
            }
        }

        /// <summary>
        /// Each call returns a new context, owned and disposed by the caller, pointing at db.db3
        /// under the resolved root.
        /// </summary>
        private FileStorageContext buildContext(CleanOptions cleanOptions)
        {
            var root = getRoot(cleanOptions);
            var optionsBuilder = new DbContextOptionsBuilder<FileStorageContext>();

            return new FileStorageContext(
                optionsBuilder.UseSqlite($"Data Source={root.FullName}/{"db.db3"}").Options);
        }

        /// <summary>
        /// Offset paging: batch 2 with a size of 100 skips 200 deleted rows and takes the next 100.
        /// Artefacts and attachments are eagerly loaded so purgeFile can read their paths without
        /// further queries.
        /// </summary>
        private static async Task<List<StoredFileDto>> getDeletedBatch(
            FileStorageContext context,
            int batch,
            int batchSize,
            CancellationToken cancellationToken)
        {
            return await context.Files
                .Include(dto => dto.Artefacts)
                .Include(dto => dto.Attachments)
                .Where(dto => dto.Deleted == true)
                .Skip(batch * batchSize)
                .Take(batchSize)
                .ToListAsync(cancellationToken);
        }

        /// <summary>
        /// Applies the change, then reports the shared instance through Progress's IProgress
        /// interface.
        /// </summary>
        private void updateProgress(Action<RunnerProgress> progressAction)
        {
            progressAction.Invoke(_progress);
            ((IProgress<RunnerProgress>)Progress).Report(_progress);
        }

        public class RunnerProgress
        {
            public RunnerStatus Status { get; set; }
            public PurgeProgress Purge { get; set; } = new PurgeProgress();
        }
    }

    /// <summary>
    /// Total is set once from the deleted-record count and Purged rises by one for each processed
    /// record, so 50 of 200 means a quarter of the purge is done.
    /// </summary>
    public class PurgeProgress
    {
        public PurgeStatus Status { get; set; }
        public long Total { get; set; }
        public long Purged { get; set; }
    }
}
