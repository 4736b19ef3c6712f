/*
 * Exports one indexed item's file into a directory chosen by the stage configuration. Depending on
 * the format, the output is a single bundle, the subject as original and/or preview, every
 * attachment plus the subject, or a selected subset of artefacts, attachments and subject. Execute
 * checks the stage type, stores it in Stage, loads the item and hands off to exportFiles.
 * exportFiles expands the directory path, creates the directory and dispatches on the output
 * format. Every written file takes its name from a naming pattern or from its source name, then
 * passes through getOuputFilename for collision handling and a containment check, and may get an
 * XML metadata sidecar. All helpers read the Stage property, so they only work after Execute has
 * assigned it.
 */
using System;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Account;
using PriraTor.WebApps.Account.Profile;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Administration.Pages.Indexing.Processing;
using PriraTor.WebApps.Bundle;
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.FileManagement.Bundle.Indexed;
using PriraTor.WebApps.Indexing.Domain.Item;
using PriraTor.WebApps.Indexing.Domain.Processor;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Util;
using PriraTor.WebApps.Util.Filter;
using PriraTor.WebApps.Util.Filter.Data;
using PriraTor.WebApps.Util.Filter.Runtime;
using Serilog;
using Serilog.Context;
using Serilog.Core;

namespace PriraTor.WebApps.Indexing.Processing.Processing
{
    /// <summary>
    /// Executor for ExportFileProcessorStage configurations; apart from Stage, which each Execute
    /// call overwrites, it keeps no per-item state.
    /// </summary>
    [System.Obsolete("Replaced with Processing V2")]
    internal class ExportFileProcessorStageExecutor : IProcessorStageExecutor<ExportFileProcessorStage>
    {
        /// <summary>
        /// Member name under which fileTypePlaceholder exposes "subject", "attachment" or
        /// "generated", so one naming pattern can tell which kind of content it is naming.
        /// </summary>
        private const string FilterFiletype = "fileType";
        private readonly ILogger _logger = Log.ForContext<ExportFileProcessorStageExecutor>();
        private readonly IRepository<IDomainEvent> _repository;
        private readonly IFileStorageRepository _fileRepository;
        private readonly IIndexingMetadataOutputStrategy _metadataOutput;
        private readonly IFileSystem _filesystem;
        private readonly IPageManagementService _pageManagement;
        private readonly IProfileService _profileService;
        public const string ThumbnailType = "http://norvetra.prirator.com.au/bundle/artefacts/type/thumbnail";
        /// <summary>
        /// Type identifier that marks an artefact as the subject's preview; outputPreviewSubject
        /// takes the first artefact whose Info.Type equals it exactly.
        /// </summary>
        private const string PreviewFileType = "http://norvetra.prirator.com.au/bundle/artefacts/type/preview";
        /// <summary>
        /// Each naming call takes a fresh builder from Default(), so every export name is evaluated
        /// only against the values added in that call.
        /// </summary>
        private readonly FilterContextBuilderFactory _filterContextBuilderFactory = new FilterContextBuilderFactory();

        public ExportFileProcessorStageExecutor(IRepository<IDomainEvent> repository,
            IFileStorageRepository fileRepository,
            IIndexingMetadataOutputStrategy metadataOutput,
            IFileSystem filesystem,
            IPageManagementService pageManagement,
            IProfileService profileService)
        {
            _repository = repository;
            _fileRepository = fileRepository;
            _metadataOutput = metadataOutput;
            _filesystem = filesystem;
            _pageManagement = pageManagement;
            _profileService = profileService;
        }

        /// <summary>
        /// Throws InvalidOperationException if the stage is of any other type, before Stage is
        /// touched. It fails the same way when the item is missing from the event repository.
        /// Exceptions from exportFiles propagate, so a Completed result is returned only when every
        /// selected output was written.
        /// </summary>
        public async Task<ProcessorStageResult> Execute(ProcessorStageContext context,
            CancellationToken cancellationToken)
        {
            // Tags every log entry made during this call, including those from the helpers, with
            // the stage id; disposal at method end removes the property again.
            using var _ = LogContext.PushProperty("processorStageId", context.Stage.Id);

            if (context.Stage is not ExportFileProcessorStage stage)
            {
                throw new InvalidOperationException("Provided stage configuration is not of a valid type");
            }

            // Must come before exportFiles, because every helper reads its configuration through
            // Stage.
            Stage = stage;

            var item = _repository.Get<Item>(context.ItemId);
            if (item == null)
            {
                _logger.Warning("Could not find item {itemId} for execution", context.ItemId);
                throw new InvalidOperationException($"Item {context.ItemId} could not be found");
            }

            await exportFiles(item, context, CancellationToken.None);

            _logger.Debug("Export successful. Returning success result");
            return new ProcessorStageResult
            {
                Id = context.Stage.Id,
                State = StageStatus.Completed
            };
        }

        /// <summary>
        /// Loads the item's stored file, expands the configured directory path, makes sure the
        /// directory exists and then picks one writer by output format. An unknown format throws
        /// ArgumentOutOfRangeException only after the directory has been created.
        /// </summary>
        private async Task exportFiles(Item item, ProcessorStageContext context,
            CancellationToken ct)
        {
            _logger.Debug("Exporting as per provided configuration");
            _logger.Verbose("Configuration: {@configuration}", context.Payload);
            _logger.Debug("Getting file {fileId}", item.FileId);
            // A missing file stops the export before any directory is created.
            var file = _fileRepository.Get(item.FileId);
            if (file == null)
            {
                _logger.Warning("Could not find file {fileId}", item.FileId);
                throw new InvalidOperationException($"Failed to find file {item.FileId}");
            }

            _logger.Debug("Using file {fileId}", file.Id);

            _logger.Debug("Building output path");

            var outputDirectoryPath = Stage.Path;

            // The requesting user's profile summary is fetched even when the path holds no
            // filters; it supplies the user values a directory pattern may reference.
            var profile = await _profileService.GetSummary(context.Payload.User);
            // Process filters
            if (FilterHelper.ContainsFilters(outputDirectoryPath))
            {
                // The directory pattern sees the user profile, the subject's file name and the
                // metadata sent in the request payload. The file name patterns differ: they read
                // the file's stored metadata. The FilterResult is cast to string to give the path.
                FilterResult result = await buildContext(context, file, profile)
                    .Process(outputDirectoryPath);
                outputDirectoryPath = (string)result;
            }

            _logger.Debug("Using output directory {path}", outputDirectoryPath);

            // Runs before the format switch so every writer can assume the directory exists.
            createOutputDirectory(outputDirectoryPath);

            // Null when no indexing page has the payload's page id; the page is only passed
            // through to the metadata writer.
            var page = _pageManagement.GetPages().OfType<IIndexingPage>().FirstOrDefault(indexingPage => indexingPage.Id == context.PageId);
            _logger.Debug("running output for {format}", Stage.Selected.OutputFormat);
            switch (Stage.Selected.OutputFormat)
            {
                case DirectoryOutputFormat.Bundle:
                    await outputBundle(file, outputDirectoryPath, ct);
                    break;
                case DirectoryOutputFormat.AllContents:
                    await outputAll(file, outputDirectoryPath, page, context);
                    break;
                case DirectoryOutputFormat.SelectedContents:
                    await outputSelectedOnly(file, outputDirectoryPath, page, context);
                    break;
                case DirectoryOutputFormat.OriginalFileOnly:
                    await outputSubject(outputDirectoryPath, file, page, context);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Combines profile, subject name and payload metadata into one filter context; used only
        /// for the output directory pattern.
        /// </summary>
        private FilterHelper buildContext(ProcessorStageContext context, IFile file, IProfile profile)
        {
            _logger.Debug("Building filter context");

            return new FilterHelper(_filterContextBuilderFactory.Default()
                .AddUser(profile)
                .AddFilePath(file.Subject.Name)
                .AddMetadata(context.Payload.Metadata)
                .Build());
        }


        /// <summary>
        /// An existing directory is left as it is; CreateDirectory also creates any missing parent
        /// directories.
        /// </summary>
        private void createOutputDirectory(string outputDir)
        {
            _logger.Debug("Checking if output directory {path} exists", outputDir);
            if (!_filesystem.Directory.Exists(outputDir))
            {
                _logger.Verbose("Creating output directory {path}", outputDir);
                _filesystem.Directory.CreateDirectory(outputDir);
            }
            _logger.Debug("Output directory exists");
        }

        /// <summary>
        /// Packs the whole file into one indexed bundle with the .ewb extension. The subject naming
        /// pattern is evaluated with the file's metadata, the subject name and fileType "subject".
        /// The result's extension is then replaced, so a pattern producing "invoice.pdf" yields
        /// "invoice.ewb".
        /// </summary>
        private async Task outputBundle(IFile file, string outputDir, CancellationToken ct)
        {
            _logger.Debug("Outputting bundle to {path}", outputDir);

            IFilterContext context = _filterContextBuilderFactory.Default()
                .AddMetadata(file.Metadata)
                .AddFilePath(file.Subject.Name)
                .AddMember(fileTypePlaceholder("subject"))
                .Build();

            // get output filename
            string filename;
            // A null or empty pattern falls back to the file Id formatted with "D". Unlike the
            // other writers, a whitespace-only pattern still goes to the filter.
            if (string.IsNullOrEmpty(Stage.Naming.Subject))
            {
                filename = file.Id.ToString("D");
            }
            else
            {
                filename = (string)await new FilterHelper(context)
                    .Process(Stage.Naming.Subject);
            }

            filename = _filesystem.Path.ChangeExtension(filename, ".ewb");
            filename = getOuputFilename(outputDir, filename);

            IFileInfo outputFile = _filesystem.FileInfo.FromFileName(filename);

            // we need a temporary file to import into because the indexed bundle cannot read from the file it writes
            string tempFile = _filesystem.Path.GetTempFileName();
            _logger.Debug("Outputting as {path}", outputFile.FullName);
            _logger.Verbose("Temp file: {path}", tempFile);

            // The temp file is removed in finally whether the import or the copy fails. A failed
            // delete is only logged, so it neither replaces an exception already in flight nor
            // fails a finished export.
            try
            {
                _logger.Verbose("Writing temporary bundle to {path}", tempFile);
                // The bundle is disposed before the copy, so it has released the temp file by the
                // time the file is reopened for reading.
                using (var bundle = new IndexedBundle(tempFile))
                {
                    await bundle.Import(file, ct);
                }

                _logger.Debug("Copying temporary file to output");
                using Stream fs = outputFile.OpenWrite();
                using Stream tempStream = _filesystem.FileStream.Create(tempFile, FileMode.Open);
                // Copies the finished bundle byte for byte into the collision-checked output path.
                await tempStream.CopyToAsync(fs);
            }
            finally
            {
                _logger.Debug("Removing temporary file at {path}", tempFile);
                try
                {
                    _filesystem.File.Delete(tempFile);
                }
                catch (Exception e)
                {
                    _logger.Warning(e, "Failed to remove temporary file {filePath}", tempFile);
                }
            }

            _logger.Information("Exported file {filePath}", outputFile.FullName);
        }

        /// <summary>
        /// Writes every attachment, then the subject, each through its own naming pattern;
        /// artefacts are not exported in this mode. Because attachments go first, if the subject's
        /// name collides with an attachment name, the subject is the one that gets a counter suffix
        /// or fails with IOException.
        /// </summary>
        private async Task outputAll(IFile file, string outputDir, IIndexingPage page, ProcessorStageContext context)
        {
            _logger.Information("Outputting all contents for {fileId} to {path}", file.Id, outputDir);
            _logger.Debug("Iterating attachments in {fileId}", file.Id);

            foreach (IAttachment attachment in file.Attachments)
            {
                _logger.Debug("Outputting attachment {attachmentId} - {attachmentName} in file {fileId}",
                    attachment.Info.Id, attachment.Info.Name, file.Info.Id);
                await outputAttachment(outputDir, attachment, file, page, context);
            }

            _logger.Debug("Calling to output subject file {fileId}", file.Id);
            await outputSubject(outputDir, file, page, context);
        }

        /// <summary>
        /// Each of the three parts is exported only when its stage flag is on, and the payload
        /// selection narrows artefacts and attachments further. The order is artefacts,
        /// attachments, then subject, which decides who keeps the plain name on a collision.
        /// </summary>
        private async Task outputSelectedOnly(IFile file, string outputDir, IIndexingPage page, ProcessorStageContext context)
        {

            _logger.Information("Outputting selected contents for {fileId} to {path}", file.Id, outputDir);
            _logger.Debug("Iterating selected artefacts in {fileId}", file.Id);
            _logger.Verbose("Selected: {@selectedArtefacts}", context.Payload.FileSelection.Artefacts);

            if (this.Stage.Selected.Selection.Artefacts)
            {
                foreach (IArtefact artefact in file.Artefacts)
                {
                    _logger.Verbose("Testing {artefactId}", artefact.Info.Id);
                    // A null artefact selection exports every artefact. Otherwise an artefact
                    // qualifies when any selection entry's Key equals its id, whatever that
                    // entry's value is.
                    if (context.Payload.FileSelection.Artefacts is null 
                       || context.Payload.FileSelection.Artefacts.Any(a => a.Key == artefact.Info.Id)) // only if we have said its output
                    {
                        _logger.Debug("Outputting artefact {artefactId} - {artefactName} in file {fileId}",
                            artefact.Info.Id, artefact.Info.Name, file.Info.Id);
                        await outputArtefact(outputDir, artefact, file, page, context);
                    }
                }
            }

            _logger.Debug("Iterating selected attachments in {fileId}", file.Id);
            _logger.Verbose("Selected: {@selectedAttachments}", context.Payload.FileSelection.Attachments);

            if (this.Stage.Selected.Selection.Attachments)
            {
                foreach (IAttachment attachment in file.Attachments)
                {
                    _logger.Verbose("Testing {attachmentId}", attachment.Info.Id);
                    // For attachments the selection is read as one flag per attachment id: a null
                    // selection exports all, otherwise the entry for this id must be true.
                    if (context.Payload.FileSelection.Attachments is null || context.Payload.FileSelection.Attachments[attachment.Info.Id])
                    {
                        _logger.Debug("Outputting artefact {attachmentId} - {attachmentName} in file {fileId}",
                            attachment.Info.Id, attachment.Info.Name, file.Info.Id);
                        await outputAttachment(outputDir, attachment, file, page, context);
                    }
                }
            }


            _logger.Debug("Testing to output subject file {fileId}", file.Id);

            // The subject then follows the original and preview flags through outputSubject.
            if (this.Stage.Selected.Selection.Subject)
            {
                _logger.Debug("Outputting subject from file {fileId}", file.Id);

                await outputSubject(outputDir, file, page, context);
            }
        }

        /// <summary>
        /// Original and Preview are independent. With both set, two files are written: the original
        /// under its own extension and the preview under the preview artefact's extension. With
        /// only Preview set and no preview artefact on the file, the original is written instead,
        /// so the subject is still exported. With neither set, nothing is written.
        /// </summary>
        private async Task outputSubject(string outputDir, IFile file, IIndexingPage page, ProcessorStageContext context)
        {
            if (this.Stage.Selected.Subject.Original )
            {
                await outputOriginalSubject(outputDir, file, page, context);
            }

            if (this.Stage.Selected.Subject.Preview )
            {
                if(!await outputPreviewSubject(outputDir, file, page, context) && !this.Stage.Selected.Subject.Original)// false if no preview
                {
                    await outputOriginalSubject(outputDir, file, page, context);
                }
            }
        }

        /// <summary>
        /// Returns false without writing anything when no artefact has the preview type, which lets
        /// outputSubject fall back. Otherwise the name comes from the subject pattern or the
        /// subject name, with its extension swapped for the preview artefact's. For example,
        /// subject "scan.tif" with preview "p.jpg" becomes "scan.jpg".
        /// </summary>
        private async Task<bool> outputPreviewSubject(string outputDir, IFile file, IIndexingPage page, ProcessorStageContext context)
        {
            _logger.Debug("Outputting subject to {path}", outputDir);

            IFilterContext context1 = _filterContextBuilderFactory.Default()
                .AddMetadata(file.Metadata)
                .AddFilePath(file.Subject.Name)
                .AddMember(fileTypePlaceholder("subject"))
                .Build();

            var previewArtefact = file.Artefacts.FirstOrDefault(a => a.Info.Type == PreviewFileType);
            if(previewArtefact is null){
                return false;
            }

            string name;
            if (StringExtensions.IsNullOrWhitespace(Stage.Naming.Subject))
            {
                name = file.Subject.Name;
            }
            else
            {
                name = (string)await new FilterHelper(context1)
                    .Process(Stage.Naming.Subject);
            }

            name = _filesystem.Path.ChangeExtension(name, _filesystem.Path.GetExtension(previewArtefact.Info.Name));

            var outputfilename = getOuputFilename(outputDir, name);

            IFileInfo outputFile = _filesystem.FileInfo.FromFileName(outputfilename);
            _logger.Debug("Outputting as {path}", outputFile.FullName);

            // FileMode.CreateNew throws if a file appeared at this path after the collision check,
            // instead of overwriting it.
            using (var artefactStream = previewArtefact.Open())
            using (Stream outputStream = outputFile.Open(FileMode.CreateNew))
            {
                await artefactStream
                    .CopyToAsync(outputStream);
                _logger.Debug("Subject outputted to {path}", outputFile.FullName);
            }

            _logger.Debug("Writing metadata for file {path}", outputFile.FullName);

            await writeMetadata(outputFile, file, page, context );
            return true;
        }

        /// <summary>
        /// Uses the same naming as the preview path but keeps the name as produced, so the pattern
        /// or the subject name supplies the extension. Streams the stored subject into a new file
        /// and then writes its metadata sidecar.
        /// </summary>
        private async Task outputOriginalSubject(string outputDir, IFile file, IIndexingPage page, ProcessorStageContext context)
        {
                _logger.Debug("Outputting subject to {path}", outputDir);

                IFilterContext context1 = _filterContextBuilderFactory.Default()
                    .AddMetadata(file.Metadata)
                    .AddFilePath(file.Subject.Name)
                    .AddMember(fileTypePlaceholder("subject"))
                    .Build();

                string name;
                if (StringExtensions.IsNullOrWhitespace(Stage.Naming.Subject))
                {
                    name = file.Subject.Name;
                }
                else
                {
                    name = (string) await new FilterHelper(context1)
                        .Process(Stage.Naming.Subject);
                }

                var outputfilename = getOuputFilename(outputDir, name);

                IFileInfo outputFile = _filesystem.FileInfo.FromFileName(outputfilename);
                _logger.Debug("Outputting as {path}", outputFile.FullName);

                using (Stream artefactStream = file.Subject.Open())
                using (Stream outputStream = outputFile.Open(FileMode.CreateNew))
                {
                    await artefactStream
                        .CopyToAsync(outputStream);
                    _logger.Debug("Subject outputted to {path}", outputFile.FullName);
                }

                _logger.Debug("Writing metadata for file {path}", outputFile.FullName);

                await writeMetadata(outputFile, file, page, context);
        }

        /// <summary>
        /// Returns the first free path under outputDir for name. If the plain path exists and
        /// Stage.Unique is off, it throws IOException. If Unique is on, a counter is inserted
        /// before the extension and raised until no file exists: "report.pdf" tries "report_1.pdf",
        /// then "report_2.pdf", and an extensionless "report" tries "report_1". Only existence is
        /// checked; the later CreateNew opens throw if a file appears in between.
        /// </summary>
        private string getOuputFilename(string outputDir, string name)
        {
            _logger.Debug("Building unique filename for {name} in {directory}", name, outputDir);
            int? fileCounter = null;

            string path = resolveOutputPath(outputDir, name);
            if (_filesystem.File.Exists(path))
            {
                _logger.Debug("File at {path} already exists", path);
                if (Stage.Unique)
                {
                    _logger.Debug("Searching for unique permutation of {path}", path);
                    // do {} while () because if the file exists we need to start incrementing
                    _logger.Verbose("Strategy: increment");
                    do
                    {
                        // Null only before the first pass, so numbering starts at 1.
                        fileCounter = fileCounter is null ? 1 : fileCounter + 1;
                        var fname = name;
                        var counter = $"{fname}_{fileCounter}";
                        // Only the last extension moves behind the counter: "a.tar.gz" becomes
                        // "a.tar_1.gz".
                        if (_filesystem.Path.HasExtension(name))
                        {
                            fname = _filesystem.Path.GetFileNameWithoutExtension(name);
                            string extension = _filesystem.Path.GetExtension(name);
                            counter = _filesystem.Path.ChangeExtension($"{fname}_{fileCounter}", extension);
                        }

                        // Each candidate also goes through the containment check, so a name that
                        // escapes the directory throws on the first resolve.
                        path = resolveOutputPath(outputDir, counter);
                    } while (_filesystem.File.Exists(path));
                }
                else
                {
                    _logger.Warning("File {path} already exists", path);
                    throw new IOException("File " + path + " already exists");
                }
            }

            _logger.Debug("Unique path: {path}",path);
            return path;
        }

        /// <summary>
        /// Joins outputDir and name, then throws IOException unless the fully resolved result lies
        /// strictly inside the fully resolved directory. An empty outputDir means the current
        /// directory. The combined path is returned, not the absolute one.
        /// </summary>
        private string resolveOutputPath(string outputDir, string name)
        {
            var path = _filesystem.Path.Combine(outputDir, name);
            var baseDir = _filesystem.Path.GetFullPath(string.IsNullOrEmpty(outputDir) ? "." : outputDir);
            var fullPath = _filesystem.Path.GetFullPath(string.IsNullOrEmpty(outputDir) ? _filesystem.Path.Combine(".", name) : path);
            // Appending the separator stops sibling directories from matching: with base "/out",
            // the path "/out2/x" fails against prefix "/out/". A name such as "../x" resolves
            // outside and is rejected. The comparison is ordinal, so casing must match exactly.
            var prefix = baseDir.EndsWith(_filesystem.Path.DirectorySeparatorChar)
                ? baseDir
                : baseDir + _filesystem.Path.DirectorySeparatorChar;
            if (!fullPath.StartsWith(prefix, StringComparison.Ordinal))
            {
                _logger.Warning("Output name {name} resolves outside of {directory}", name, outputDir);
                throw new IOException("Output name " + name + " resolves outside of the output directory");
            }

            return path;
        }

        /// <summary>
        /// Names the attachment with the attachments pattern, or with the attachment's own name
        /// when no pattern is set. The pattern is evaluated with the file's metadata, the
        /// attachment name as file path and fileType "attachment". The sidecar written alongside
        /// describes the parent file, because writeMetadata receives the file and not the
        /// attachment.
        /// </summary>
        private async Task outputAttachment(string outputDir, IAttachment attachment, IFile file, IIndexingPage page, ProcessorStageContext context)
        {
            _logger.Debug("Outputting attachment {attachmentId} to {path}", attachment.Info.Id, outputDir);

            IFilterContext context1 = _filterContextBuilderFactory.Default()
                .AddMetadata(file.Metadata)
                .AddFilePath(attachment.Info.Name)
                .AddMember(fileTypePlaceholder("attachment"))
                .Build();

            string name;
            if (StringExtensions.IsNullOrWhitespace(Stage.Naming.Attachments))
            {
                name = attachment.Info.Name;
            }
            else
            {
                name = (string)await new FilterHelper(context1)
                    .Process(Stage.Naming.Attachments);
            }

            // determine path
            var outputPath = getOuputFilename(outputDir, name);

            IFileInfo fileInfo = _filesystem.FileInfo.FromFileName(outputPath);

            using (Stream artefactStream = attachment.Open())
            using (Stream outputStream = fileInfo.Open(FileMode.CreateNew))
            {
                await artefactStream.CopyToAsync(outputStream);
                _logger.Debug("Attachment outputted to {path}", fileInfo.FullName);
            }

            _logger.Debug("Writing metadata for attachment {attachmentId}", attachment.Info.Id);
            await writeMetadata(fileInfo, file, page, context);
        }

        /// <summary>
        /// Mirrors outputAttachment for generated artefacts, using the artefacts pattern and
        /// fileType "generated". The artefact is copied as stored, with no extension change.
        /// </summary>
        private async Task outputArtefact(string outputDir, IArtefact artefact, IFile file, IIndexingPage page, ProcessorStageContext context)
        {
            _logger.Debug("Outputting attachment {artefactId} to {path}", artefact.Info.Id, outputDir);

            IFilterContext context1 = _filterContextBuilderFactory.Default()
                .AddMetadata(file.Metadata)
                .AddFilePath(artefact.Info.Name)
                .AddMember(fileTypePlaceholder("generated"))
                .Build();

            string generatedName;
            if (StringExtensions.IsNullOrWhitespace(Stage.Naming.Artefacts))
            {
                generatedName = artefact.Info.Name;
            }
            else
            {
                generatedName = (string)await new FilterHelper(context1)
                    .Process(Stage.Naming.Artefacts);
            }

            // determine path
            var outputPath = getOuputFilename(outputDir, generatedName);

            IFileInfo fileInfo = _filesystem.FileInfo.FromFileName(outputPath);
            // write artefact
            using (Stream artefactStream = artefact.Open())
            using (Stream outputStream = fileInfo.Open(FileMode.CreateNew))
            {
                await artefactStream.CopyToAsync(outputStream);
                _logger.Debug("Artefact outputted to {path}", fileInfo.FullName);
            }

            await writeMetadata(fileInfo, file, page, context);
        }

        /// <summary>
        /// Builds the fileType member that naming patterns can test; the value tells which kind of
        /// content is being named.
        /// </summary>
        private static FilterPrimitive<string> fileTypePlaceholder(string type)
        {
            return new FilterPrimitive<string>(FilterFiletype, type);
        }

        /// <summary>
        /// Writes an XML sidecar next to an exported file when Stage.IncludeMetadata is set,
        /// replacing the extension: "/out/report.pdf" gets "/out/report.xml". An existing sidecar
        /// is kept and only a warning is logged. So when original and preview share a base name,
        /// only the first one written gets a sidecar.
        /// </summary>
        private async Task writeMetadata(IFileInfo fileInfo, IBundle file, IIndexingPage page, ProcessorStageContext context)
        {
            if (!Stage.IncludeMetadata) return;

            var metadataFilename = _filesystem.Path.ChangeExtension(fileInfo.FullName, "xml");
            var metadataFile = _filesystem.FileInfo.FromFileName(metadataFilename);
            _logger.Debug("Writing metadata to file {path}", metadataFile);

            if (metadataFile.Exists)
            {
                _logger.Warning("Metadata file for file {path} already exists", metadataFile.FullName);
                _logger.Debug("File will not be written");
                return;
            }

            using (Stream outputStream = metadataFile.Open(FileMode.CreateNew))
            {
                // The writer is handed the bundle, page, context and the exported file's name; the
                // stream is closed as soon as Write returns.
                _metadataOutput.Write(file, page, context, outputStream, fileInfo.Name);
            }

            _logger.Debug("Successfully written");
        }

        /// <summary>
        /// Reports success without deleting any file or directory this stage wrote.
        /// </summary>
        public bool Rollback(ProcessorStageContext context)
        {
            return true;
        }

        /// <summary>
        /// Set at the start of each Execute and read by every helper; it keeps the last
        /// configuration after a call returns.
        /// </summary>
        public ExportFileProcessorStage Stage { get; private set; }
    }
}
