/*
 * Keeps each batch's working files in a folder named after the batch GUID inside BatchesFolder.
 * Source documents go into a Sources subfolder, page renders into a Renders subfolder, and the
 * batch state into batch.json. StoreDocuments copies or moves the source files, fills in their
 * stored location, creation date and metadata, and only then adds the documents to the batch. The
 * render methods move files into Renders and rewrite page references to the new paths. SaveState
 * and LoadState round-trip the state model as JSON, and AvailableStates lists batch GUIDs whose
 * folders contain that file. SaveState does not create the batch folder, so the folder must
 * already exist.
 */
using PriraTor.Core.Documents.Serialisation;
using PriraTor.Core.Settings;
using PriraTor.Documents.Abstractions;
using PriraTor.IO;
using PriraTor.IO.Windows;
using PriraTor.IO.Windows.RestartManager;
using PriraTor.Images.Drarivan;
using PriraTor.Images.Exif;
using PriraTor.Images.Exif.Drarivan;
using PriraTor.Documents;
using PriraTor.Collections;
using Newtonsoft.Json;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace PriraTor.Core.Documents.Serialisers
{
    public class LocalBatchManager : IBatchManager
    {
        private readonly ILogger _logger;

        /// <summary>
        /// Shared by SaveState, LoadState and FindSavedBatches, so saving, loading and listing all
        /// look for the same file name.
        /// </summary>
        public static string BatchFileName
        {
            get { return "batch.json"; }
        }

        /// <summary>
        /// Root folder for every batch folder; the constructor rejects null.
        /// </summary>
        public string BatchesFolder { get; }

        public LocalBatchManager(string batches_folder, ILogger logger)
        {
            _logger = logger;
            BatchesFolder = batches_folder ?? throw new ArgumentNullException(nameof(batches_folder));
        }

        /// <summary>
        /// Only computes the path; no directory is created.
        /// </summary>
        public string LocalBatchFolder(Guid guid)
        {
            return BuildBatchFolderPath(guid);
        }

        /// <summary>
        /// A missing folder is a no-op. If the process's current directory is the batch folder, it
        /// first moves to the parent, because Windows does not remove a directory that is some
        /// process's current directory.
        /// </summary>
        public void Delete(Guid batch_guid)
        {
            if (batch_guid == Guid.Empty)
            {
                throw new ArgumentException("Unable to delete Batch as its Id has not been set");
            }

            var batch_folder = BuildBatchFolderPath(batch_guid);
            if (Directory.Exists(batch_folder))
            {
                if (PathUtil.AreEqual(Directory.GetCurrentDirectory(), batch_folder))
                {
                    Directory.SetCurrentDirectory(System.IO.Path.GetDirectoryName(batch_folder));
                }

                _logger.LogInformation($"Deleting batch folder '{batch_folder}'");
                new DebugLoggedSafeDirectoryDeleter(_logger).Delete(batch_folder);
            }
        }

        /// <summary>
        /// Returns true only when DirectoryUtil.Create reports Success for the batch folder; an
        /// unset GUID throws instead.
        /// </summary>
        public bool Initialise(Batch batch)
        {
            if (batch.Guid == Guid.Empty)
            {
                throw new ArgumentException("Unable to initialise Batch as its Id has not been set");
            }
            return DirectoryUtil.Create(BuildBatchFolderPath(batch), _logger) == FileSystemResult.Success;
        }

        private string BuildBatchFolderPath(Batch batch)
        {
            if (batch == null)
            {
                throw new ArgumentNullException(nameof(batch));
            }
            return BuildBatchFolderPath(batch.Guid);
        }

        /// <summary>
        /// Format "D" gives the hyphenated 8-4-4-4-12 hex form, which AvailableStates parses back
        /// with Guid.TryParse.
        /// </summary>
        private string BuildBatchFolderPath(Guid guid)
        {
            return PathUtil.Combine(BatchesFolder, guid.ToString("D"));
        }

        public StoreResult StoreDocuments(Batch batch, List<InputDocument> documents)
        {
            var batch_folder = BuildBatchFolderPath(batch ?? throw new ArgumentNullException(nameof(batch)));
            var sources_folder = PathUtil.Combine(batch_folder, "Sources");
            // A null list is treated as empty, so both null and an empty list end in the
            // ArgumentException below.
            documents = documents ?? new List<InputDocument>();
            if (documents.Count == 0)
            {
                throw new ArgumentException("No documents or index files were provided");
            }

            if (DirectoryUtil.Create(sources_folder, _logger) != FileSystemResult.Success)
            {
                throw new ArgumentException($"Failed to create sources folder '{sources_folder}'");
            }

            // One flat list holds each document's main source file followed by every companion
            // file; documents with null CompanionFiles contribute only their main file.
            var source_files = documents.Select(d => d.SourceFile).Concat(documents.Where(d => d.CompanionFiles != null).SelectMany(d => d.CompanionFiles)).ToList();

            foreach (var source_file in source_files)
            {
                // Each stored name is the file's own Guid plus the original extension, e.g. a file
                // with Guid g from scan.tif becomes Sources\g.tif; this is set before any copy or
                // move so both paths below use it.
                source_file.CurrentLocation = PathUtil.Combine(sources_folder, source_file.Guid.ToString() + System.IO.Path.GetExtension(source_file.SourceDetails.SourceLocation));
            }

            // Files from a local batch rerun are moved into the batch; all other sources are
            // copied, leaving the originals in place, and File.Copy throws if the target name
            // already exists.
            var storable_source_files = source_files.Where(file => file.Source == FileSources.LocalBatchRerun).ToArray();
            foreach (var source_file in source_files.Except(storable_source_files))
            {
                _logger.LogInformation($"Storing document copy '{source_file.SourceDetails.SourceLocation}' to '{source_file.CurrentLocation}'");
                File.Copy(source_file.SourceDetails.SourceLocation, source_file.CurrentLocation);
            }

            if (storable_source_files.Any())
            {
                var sources_to_targets = storable_source_files.Select(file => new Mapping<string, string>(file.SourceDetails.SourceLocation, file.CurrentLocation)).ToArray();

                foreach (var mapping in sources_to_targets)
                {
                    _logger.LogInformation($"Storing document '{mapping.Source}' as '{mapping.Target}'");
                }

                // The rerun files are moved as one group; rollback_completed reports whether moves
                // already made were undone after a failure.
                var move_result = new MoveWithLocking(_logger).MoveFilesUsingLocking(sources_to_targets, out bool rollback_completed);

                if (move_result.FileSystemResult != FileSystemResult.Success)
                {
                    if (move_result.FileSystemResult == FileSystemResult.Locked)
                    {
                        try
                        {
                            // For a locked file, every process holding it is logged; any error
                            // while gathering this is only a warning so it cannot replace the move
                            // failure.
                            foreach (var process_info in new LockingProcessFinder().FindProcessesLockingResource(move_result.ProblemFile))
                            {
                                var processInfo = process_info;
                                // Rebuilds the 64-bit FILETIME from its two 32-bit halves, e.g.
                                // high 1 and low 0 give 4294967296, which DateTime.FromFileTime
                                // turns into a local time.
                                var startTime = DateTime.FromFileTime((Convert.ToInt64(processInfo.Process.ProcessStartTime.dwHighDateTime) << 32) | Convert.ToInt64(processInfo.Process.ProcessStartTime.dwLowDateTime));
                                _logger.LogInformation($"Process ({processInfo.Process.dwProcessId}) {processInfo.strAppName} is locking '{move_result.ProblemFile}' [type {processInfo.ApplicationType}, status {processInfo.AppStatus}, ts {processInfo.TSSessionId}, start {startTime:yyyy'/'MM'/'dd HH':'mm':'ss})]");
                            }
                        }
                        catch (Exception e)
                        {
                            _logger.LogWarning($"Unable to log locking processes for file '{move_result.ProblemFile}' due to error '{e.Message}'");
                        }
                    }

                    // A rolled-back or partial failure is reported as a result whose
                    // ProblemSourceFiles lists every file in the moved group; any other failure
                    // throws. In both cases the documents are not added to the batch.
                    if (rollback_completed || move_result.FileSystemResult == FileSystemResult.PartialFailure)
                    {
                        return new StoreResult()
                        {
                            FileSystemResult = move_result.FileSystemResult,
                            ErrorMessage = move_result.ErrorMessage,
                            ProblemSourceFiles = storable_source_files.Select(file => file.SourceDetails.SourceLocation).ToArray(),
                            RollbackCompleted = rollback_completed
                        };
                    }
                    else
                    {
                        throw new IOException($"Move failed with result: '{move_result.FileSystemResult}' - {move_result.ErrorMessage}");
                    }
                }
            }

            // Runs only once every file sits at its stored location; CreatedDate comes from the
            // stored file only when not already set, and the image date-time tag seeds metadata
            // only when none was supplied.
            foreach (var source_file in source_files)
            {
                if (source_file.CreatedDate == null)
                {
                    source_file.CreatedDate = FileUtil.GetCreationDateTime(source_file.CurrentLocation);
                }
                var tag = new ImageXDateTimeTagReader(source_file.CurrentLocation, new DateTimeTagValueParser(), new ImagXpressFactory(PriraTor.Core.Common.ExternalLicensingProxy.Instance), _logger).Query();
                if (source_file.MetaData == null)
                {
                    source_file.MetaData = new BasicDocumentMetaData(tag);
                }

            }

            // Documents join the batch only after all of their files were stored successfully.
            batch.InputDocuments.AddRange(documents);

            return new StoreResult() { FileSystemResult = FileSystemResult.Success };
        }

        public List<DocumentPage> StorePageRenders(Batch batch, IEnumerable<DocumentPage> pages)
        {
            var stored_pages = new List<DocumentPage>();

            var batch_folder = BuildBatchFolderPath(batch ?? throw new ArgumentNullException(nameof(batch)));
            var renders_folder = PathUtil.Combine(batch_folder, "Renders");

            // Case-insensitive map from a path to its stored path, seeded with each source
            // document's original and current locations both pointing at the current one, so pages
            // that reference the source file itself are never moved into Renders.
            var converson_store = new CaseInsensitiveDictionary<string>();
            foreach (var source_document in pages.Select(p => p.SourceDocument).Distinct())
            {
                converson_store.Add(source_document.SourceFile.SourceDetails.SourceLocation, source_document.SourceFile.CurrentLocation);
                converson_store.Add(source_document.SourceFile.CurrentLocation, source_document.SourceFile.CurrentLocation);
            }

            foreach (var page in pages)
            {
                // Any other path is moved into Renders under a fresh GUID name with the same
                // extension and recorded, so later pages or alternates sharing that file reuse the
                // stored path instead of moving it a second time.
                if (!converson_store.TryGetValue(page.PageReference.Path, out string stored_path))
                {
                    var storage_file_name = System.IO.Path.ChangeExtension(Guid.NewGuid().ToString("D"), System.IO.Path.GetExtension(page.PageReference.Path));
                    stored_path = PathUtil.Combine(renders_folder, storage_file_name);
                    Directory.CreateDirectory(renders_folder);
                    System.IO.File.Move(page.PageReference.Path, stored_path);
                    converson_store.Add(page.PageReference.Path, stored_path);
                }

                // New references are set on the clone, and the clones are what the method returns.
                var stored_page = page.Clone();
                stored_page.PageReference = new FilePageReference { Path = stored_path, PageNumber = page.PageReference.PageNumber };

                // A null AlternateRenders list counts as zero alternates.
                var alt_count = stored_page.AlternateRenders?.Count ?? 0;
                for (int i = 0; i < alt_count; ++i)
                {
                    var alt_render_path = stored_page.AlternateRenders[i].Path;
                    if (!converson_store.TryGetValue(alt_render_path, out string alt_stored_path))
                    {
                        var alternate_render_file_name = System.IO.Path.ChangeExtension(Guid.NewGuid().ToString("D"), System.IO.Path.GetExtension(alt_render_path));
                        alt_stored_path = PathUtil.Combine(renders_folder, alternate_render_file_name);
                        Directory.CreateDirectory(renders_folder);
                        System.IO.File.Move(alt_render_path, alt_stored_path);
                        converson_store.Add(alt_render_path, alt_stored_path);
                    }
                    // Each alternate keeps its page number and only its path changes.
                    stored_page.AlternateRenders[i] = new FilePageReference { Path = alt_stored_path, PageNumber = stored_page.AlternateRenders[i].PageNumber };
                }

                stored_pages.Add(stored_page);
            }

            return stored_pages;
        }

        /// <summary>
        /// Moves the new render into Renders, replaces the page's reference in place and increments
        /// Revision once for each stored update.
        /// </summary>
        public void StoreUpdatedPageRender(Batch batch, DocumentPage page, IFilePageReference page_reference)
        {
            var stored = StorePageRender(batch, page_reference.Path);
            page.PageReference = new FilePageReference() { Path = stored, PageNumber = page_reference.PageNumber };
            page.Revision++;
        }

        /// <summary>
        /// Always moves the file under a new GUID name in Renders without consulting any earlier
        /// mapping, so the file no longer exists at file_path afterwards.
        /// </summary>
        private string StorePageRender(Batch batch, string file_path)
        {
            var extension = System.IO.Path.GetExtension(file_path);
            var file_name = System.IO.Path.ChangeExtension($"{Guid.NewGuid()}", extension);
            var batch_folder = BuildBatchFolderPath(batch ?? throw new ArgumentNullException(nameof(batch)));
            var renders_folder = PathUtil.Combine(batch_folder, "Renders");
            var stored_path = PathUtil.Combine(renders_folder, file_name);
            Directory.CreateDirectory(renders_folder);
            System.IO.File.Move(file_path, stored_path);
            return stored_path;
        }

        /// <summary>
        /// Writes indented JSON without null properties, replacing any existing batch.json; it
        /// always returns true, and failures surface as exceptions.
        /// </summary>
        public bool SaveState(PrimaryItemContextStorageModel primary_item_context_storage_model)
        {
            if (primary_item_context_storage_model == null)
            {
                throw new ArgumentNullException(nameof(primary_item_context_storage_model));
            }

            var batch_folder = BuildBatchFolderPath(primary_item_context_storage_model.BatchContext.Batch.Guid);

            using (var fs = File.CreateText(PathUtil.Combine(batch_folder, BatchFileName)))
            using (var jw = new JsonTextWriter(fs))
            {
                var sz = new JsonSerializer
                {
                    Formatting = Newtonsoft.Json.Formatting.Indented,
                    NullValueHandling = NullValueHandling.Ignore
                };

                sz.Serialize(jw, primary_item_context_storage_model);
            }

            return true;
        }

        /// <summary>
        /// Deserialises with default settings and throws if the batch folder or batch.json is
        /// missing.
        /// </summary>
        public PrimaryItemContextStorageModel LoadState(Guid guid)
        {
            var batch_folder = BuildBatchFolderPath(guid);

            using (var fs = File.OpenText(PathUtil.Combine(batch_folder, BatchFileName)))
            using (var jr = new JsonTextReader(fs))
            {
                var sz = new JsonSerializer();
                var model = sz.Deserialize(jr, typeof(PrimaryItemContextStorageModel));
                return (PrimaryItemContextStorageModel)model;
            }
        }

        /// <summary>
        /// Checks only the immediate subfolders of the root and keeps those that contain
        /// batch.json; a missing root yields an empty sequence.
        /// </summary>
        private static IEnumerable<string> FindSavedBatches(string batches_folder)
        {
            return Directory.Exists(batches_folder)
                ? Directory.EnumerateDirectories(batches_folder)
                    .Select(batch_folder => PathUtil.Combine(batch_folder, BatchFileName))
                    .Where(batch_file => File.Exists(batch_file)) : Enumerable.Empty<string>();
        }

        /// <summary>
        /// Folder names that do not parse as a GUID map to Guid.Empty and are filtered out; the
        /// query is lazy and rescans the disk each time it is enumerated.
        /// </summary>
        public IEnumerable<Guid> AvailableStates()
        {
            return FindSavedBatches(BatchesFolder)
                .Select(file_path => Guid.TryParse(System.IO.Path.GetFileName(System.IO.Path.GetDirectoryName(file_path)), out var guid) ? guid : Guid.Empty)
                .Where(batch_guid => batch_guid != Guid.Empty);
        }
    }
}
