/*
 * Exports one indexed file's content into an output directory in one of several layouts: a packed
 * bundle, the subject and attachments chosen by an original/preview selection, individually
 * selected items, the subject alone, or only a metadata sidecar. Output dispatches on the format
 * to private writers. Each writer picks a file name, either a default taken from the item name or
 * a naming template expanded through a filter context from buildContext. It then passes the name
 * to getOutputFilename, which keeps it inside the directory and avoids clashes, copies the source
 * stream, and can call writeMetadata to place an XML sidecar beside the result. Preview writers
 * look up a generated preview artefact and return false when none exists, so callers can fall back
 * to the original. File and path operations go through the injected IFileSystem, except the
 * base-name comparison used to match subject previews.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Administration.Pages.Indexing.Processing;
using PriraTor.WebApps.Account.Profile;
using PriraTor.WebApps.Authorization;
using PriraTor.WebApps.Bundle;
using PriraTor.WebApps.Util;
using PriraTor.WebApps.FileManagement.Bundle.Indexed;
using PriraTor.WebApps.Indexing.Processing.Processing;
using PriraTor.WebApps.Indexing.Processing.ProcessingV2.Executors;
using PriraTor.WebApps.Indexing.Services;
using PriraTor.WebApps.Util.Filter;
using PriraTor.WebApps.Util.Filter.Data;
using PriraTor.WebApps.Util.FileSystem;
using PriraTor.WebApps.Util.Filter.Runtime;
using Microsoft.Extensions.Logging;

namespace PriraTor.WebApps.Indexing.Processing.ProcessingV2
{
    /// <summary>
    /// Holds no per-export state beyond its injected services, so each Output call works only from
    /// the arguments it receives.
    /// </summary>
    public class OutputFileGenerator : IOutputFileGenerator
    {
        /// <summary>
        /// File system abstraction used for path building, existence checks, temp files and all
        /// opened streams, which lets the writers run against a substituted file system.
        /// </summary>
        private readonly IFileSystem _filesystem;
        private readonly IIndexingMetadataOutputStrategy _metadataOutput;
        private readonly IProfileService _profileService;
        private readonly IActionLocator _actionLocator;
        /// <summary>
        /// Key of the filter member added by fileTypePlaceholder; naming templates can read it to
        /// tell subject-like items ("subject") from generated artefacts ("generated").
        /// </summary>
        private const string FilterFiletype = "fileType";

        public OutputFileGenerator(IIndexingMetadataOutputStrategy metadataOutput, IFileSystem filesystem, IProfileService profileService, IActionLocator actionLocator)
        {
            _metadataOutput = metadataOutput;
            _filesystem = filesystem;
            _actionLocator = actionLocator;
            _profileService = profileService;
        }

        /// <summary>
        /// Created per instance rather than injected; buildContext starts every filter context from
        /// its Default() builder.
        /// </summary>
        private readonly FilterContextBuilderFactory _filterContextBuilderFactory = new FilterContextBuilderFactory();
        /// <summary>
        /// Entry point. Only the bundle path receives the cancellation token. The All and
        /// SubjectOnly formats read selection.Subject or selection.Attachments, so they need a
        /// non-null selection, while SelectionOnly ignores selection and uses context.FileSelection
        /// instead. naming is optional, and each branch passes only the template for the item kind
        /// it writes. An unknown format throws ArgumentOutOfRangeException.
        /// </summary>
        public async Task Output(ProcessorStageV2Context context, Microsoft.Extensions.Logging.ILogger logger, DirectoryOutputFormat outputFormat, string outputDirectoryPath, FileManagement.IFile file, IIndexingPage page, CancellationToken cancellationToken = default, UploadNamingSettings naming = null, OutputSelection selection = null, bool uniqueName = true, bool includeMetadata = true)
        {
            logger.LogDebug("running output for {format}", outputFormat);
            switch (outputFormat)
            {
                case DirectoryOutputFormat.Bundle:
                    await outputBundle(outputDirectoryPath, file, logger, context, cancellationToken, naming, uniqueName);
                    break;
                // Writes every attachment and then the subject. Each item goes through the
                // original/preview rules of outputAttachment and outputSubject; artefacts are not
                // written in this mode.
                case DirectoryOutputFormat.All:
                    await outputAll(outputDirectoryPath, file, page, context, logger, selection, naming, uniqueName, includeMetadata);
                    break;
                // Per-item choice comes from the selection stored in the processing context, not
                // from the selection argument.
                case DirectoryOutputFormat.SelectionOnly:
                    await outputSelectedOnly(outputDirectoryPath, file, page, context, logger, naming, uniqueName, includeMetadata);
                    break;
                case DirectoryOutputFormat.SubjectOnly:
                    await outputSubject(outputDirectoryPath, file, page, context, logger, selection, naming?.Subject, uniqueName, includeMetadata);
                    break;
                // Only the subject naming template applies here, because the single file written
                // is the subject's sidecar.
                case DirectoryOutputFormat.MetadataOnly:
                    await outputMetadata(outputDirectoryPath, file, page, context, logger, naming?.Subject, uniqueName);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Produces only the XML sidecar. It computes the name the subject would have had, then
        /// hands it to writeMetadata, which swaps the extension for .xml, so the subject content
        /// itself is never copied. With uniqueName, the uniqueness check runs against the
        /// subject-named path, not the .xml path.
        /// </summary>
        private async Task outputMetadata(string outputDir, FileManagement.IFile file, IIndexingPage page,
            ProcessorStageV2Context context, Microsoft.Extensions.Logging.ILogger logger, string name = null, bool uniqueName = true)
        {
            logger.LogInformation("Outputting only metadata contents for {fileId} to {path}", file.Id, outputDir);
            FilterHelper filterContext = await buildContext(context, file, logger, fileTypePlaceholder("subject"), file.Subject.Name);
            // With no template, the subject's own name is used; otherwise the template is expanded
            // with fileType "subject" and the subject name as the file path.
            if (name.IsNullOrWhitespace())
            {
                name = file.Subject.Name;
            }
            else
            {
                name = (string) await filterContext.Process(name);
            }

            // The subject's extension is forced onto the name so writeMetadata later replaces a
            // known extension. For example, template output "case-12" with subject "scan.tiff"
            // becomes "case-12.tiff", and the sidecar becomes "case-12.xml".
            name = _filesystem.Path.ChangeExtension(name, _filesystem.Path.GetExtension(file.Subject.Name));
            string outputFilename = getOutputFilename(outputDir, name, logger, uniqueName);
            IFileInfo outputFile = _filesystem.FileInfo.FromFileName(outputFilename);

            await writeMetadata(outputFile, file, page, context, logger);
        }

        /// <summary>
        /// Packs the whole file into a bundle. It builds the bundle in a temporary file first and
        /// then copies that into the resolved output path, so the output directory receives only
        /// finished content.
        /// </summary>
        private async Task outputBundle(string outputDir, FileManagement.IFile file, Microsoft.Extensions.Logging.ILogger logger,
            ProcessorStageV2Context context, CancellationToken cancellationToken, UploadNamingSettings naming = null, bool uniqueName = true)
        {
            logger.LogDebug("Outputting bundle to {path}", outputDir);
            
            FilterHelper filterContext = await buildContext(context, file, logger, fileTypePlaceholder("subject"), file.Subject.Name);
            string filename;
            // An empty or missing template falls back to the file id formatted with the "D"
            // specifier.
            if (string.IsNullOrEmpty(naming?.Subject))
            {
                filename = file.Id.ToString("D");
            }
            else
            {
                filename = (string) await filterContext.Process(naming.Subject);
            }

            // Whatever the template produces, the extension is replaced with .ewb, e.g.
            // "export.zip" becomes "export.ewb".
            filename = _filesystem.Path.ChangeExtension(filename, ".ewb");
            filename = getOutputFilename(outputDir, filename, logger, uniqueName);
            IFileInfo outputFile = _filesystem.FileInfo.FromFileName(filename);

            // Creates an empty temporary file, and the finally block below removes it on every
            // exit path.
            string tempFile = _filesystem.Path.GetTempFileName();

            logger.LogDebug("Outputting as {path}", outputFile.FullName);
            logger.LogTrace("Temp file: {path}", tempFile);

            try
            {
                logger.LogTrace("Writing temporary bundle to {path}", tempFile);
                // Disposing the bundle before the copy is needed so its content is complete in the
                // temp file before it is read back.
                using (IndexedBundle bundle = new IndexedBundle(tempFile))
                {
                    await bundle.Import(file, cancellationToken);
                }

                logger.LogDebug("Copying temporary file to output");
                // When uniqueName is false, getOutputFilename has already thrown if the target
                // existed, so this normally opens a path with no existing file.
                using (Stream fs = outputFile.OpenWrite())
                using (Stream tempStream = _filesystem.FileStream.Create(tempFile, FileMode.Open))
                {
                    await tempStream.CopyToAsync(fs, cancellationToken);
                }
            }
            finally
            {
                logger.LogDebug("Removing temporary file at {path}", tempFile);
                // A failed delete is only logged as a warning so that it does not hide the export
                // result or the original exception.
                try
                {
                    _filesystem.File.Delete(tempFile);
                }
                catch (Exception ex)
                {
                    logger.LogWarning(ex, "Failed to remove temporary file {filePath}", tempFile);
                }
            }
            
            logger.LogInformation("Exported file {filePath}", outputFile.FullName);
        }

        /// <summary>
        /// Attachments are written before the subject, so with unique naming a subject whose name
        /// clashes with an attachment is the one that gets the incremented name.
        /// </summary>
        private async Task outputAll(string outputDir, FileManagement.IFile file, IIndexingPage page,
            ProcessorStageV2Context context, Microsoft.Extensions.Logging.ILogger logger, OutputSelection selected = null, UploadNamingSettings naming = null,
            bool uniqueName = true, bool includeMetadata = true)
        {
            logger.LogInformation("Outputting all contents for {fileId} to {path}", file.Id, outputDir);

            logger.LogDebug("Iterating attachments in {fileId}", file.Id);
            // Every attachment is visited; whether its original, its preview or both are written
            // depends on selection.Attachments.
            foreach (var attachment in file.Attachments)
            {
                logger.LogDebug("Outputting attachment {attachmentId} - {attachmentName} in file {fileId}", attachment.Info.Id, attachment.Info.Name, file.Info.Id);
                await outputAttachment(outputDir, attachment, file, page, context, logger, selected, naming?.Attachments, uniqueName, includeMetadata);
            }
            
            logger.LogDebug("Calling to output subject file {fileId}", file.Id);
            await outputSubject(outputDir, file, page, context, logger, selected, naming?.Subject, uniqueName, includeMetadata);
        }

        /// <summary>
        /// Writes artefacts, then attachments, then the subject, each only when the context's
        /// selection marks it true. Ids absent from the selection dictionaries count as unselected.
        /// Selected attachments and the subject are always written as originals here, never as
        /// previews.
        /// </summary>
        private async Task outputSelectedOnly(string outputDir, FileManagement.IFile file, IIndexingPage page,
            ProcessorStageV2Context context, Microsoft.Extensions.Logging.ILogger logger, UploadNamingSettings naming = null, bool uniqueName = true,
            bool includeMetadata = true)
        {
            logger.LogInformation("Outputting selected contents for {fileId} to {path}", file.Id, outputDir);

            logger.LogDebug("Iterating selected artefacts in {fileId}", file.Id);
            logger.LogTrace("Selected: {@selectedArtefacts}", context.FileSelection.Artefacts);
            // Artefacts are written through outputArtefact, which tags the naming context with
            // fileType "generated".
            foreach (var artefact in file.Artefacts)
            {
                logger.LogTrace("Testing {artefactId}", artefact.Info.Id);
                // TryGetValue returning false (no entry) and an entry set to false both skip the
                // artefact.
                if (context.FileSelection?.Artefacts.TryGetValue(artefact.Info.Id, out bool selected) == true)
                {
                    if (selected)
                    {
                        logger.LogDebug("Outputting artefact {artefactId} - {artefactName} in file {fileId}",
                            artefact.Info.Id, artefact.Info.Name, file.Info.Id);
                        await outputArtefact(outputDir, artefact, file, page, context, logger, naming?.Artefacts, uniqueName, includeMetadata);
                    }
                }
            }
            
            logger.LogDebug("Iterating selected attachments in {fileId}", file.Id);
            logger.LogTrace("Selected: {@selectedAttachments}", context.FileSelection.Attachments);
            foreach (var attachment in file.Attachments)
            {
                logger.LogTrace("Testing {attachmentId}", attachment.Info.Id);
                if (context.FileSelection?.Attachments.TryGetValue(attachment.Info.Id, out bool selected) == true)
                {
                    if (selected)
                    {
                        logger.LogDebug("Outputting attachment {attachmentId} - {attachmentName} in file {fileId}", attachment.Info.Id, attachment.Info.Name, file.Info.Id);
                        // The original attachment is written even if a preview artefact exists for
                        // it.
                        await outputOriginalAttachment(outputDir, attachment, file, page, context, logger, naming?.Attachments, uniqueName, includeMetadata);
                    }
                }
            }
            
            logger.LogDebug("Testing to output subject file {fileId}", file.Id);
            // Subject selection is a plain flag here, unlike the original/preview pair in
            // OutputSelection.
            if (context.FileSelection.Subject)
            {
                logger.LogDebug("Outputting subject from file {fileId}", file.Id);
                await outputOriginalSubject(outputDir, file, page, context, logger, naming?.Subject, uniqueName, includeMetadata);
            }
        }

        /// <summary>
        /// Writes the original, the preview, or both, depending on the selection flags. When both
        /// flags are set, both files get the same base name with their own extensions, and unique
        /// naming separates them only if those extensions match.
        /// </summary>
        private async Task outputSubject(string outputDir, FileManagement.IFile file, IIndexingPage page, 
            ProcessorStageV2Context context, Microsoft.Extensions.Logging.ILogger logger, OutputSelection selection,
            string name = null, bool uniqueName = true, bool writeMetadata = true)
        {
            // The original is written first, so if its extension matches the preview's, the
            // preview is the file that gets the incremented name.
            if (selection.Subject.Original)
            {
                await outputOriginalSubject(outputDir, file, page, context, logger, name, uniqueName, writeMetadata);
            }

            // Preview alone with no preview artefact (outputPreviewSubject returning false) falls
            // back to the original; with neither flag set, nothing is written.
            if (selection.Subject.Preview)
            {
                if (await outputPreviewSubject(outputDir, file, page, context, logger, name, uniqueName, writeMetadata) == false && selection.Subject.Original == false)
                {
                    // Output the original anyway if there's no preview and the original was not
                    // selected as well.
                    await outputOriginalSubject(outputDir, file, page, context, logger, name, uniqueName, writeMetadata);
                }
            }
        }

        /// <summary>
        /// Returns false without writing anything when no preview artefact exists, and true after
        /// writing one. The output keeps the subject-derived name but takes the preview's
        /// extension.
        /// </summary>
        private async Task<bool> outputPreviewSubject(string outputDir, FileManagement.IFile file, IIndexingPage page,
            ProcessorStageV2Context context, Microsoft.Extensions.Logging.ILogger logger, string name = null, bool uniqueName = true, bool writeMetadata = true)
        {
            logger.LogDebug("Outputting subject to {path}", outputDir);
            
            FilterHelper filterContext = await buildContext(context, file, logger, fileTypePlaceholder("subject"), file.Subject.Name);
            // A preview matches on its type URI and on base names without extensions, e.g. subject
            // "report.docx" matches an artefact named "report.pdf". The first match in artefact
            // order wins.
            IArtefact preview = file.Artefacts.FirstOrDefault(a =>
                a.Info.Type == "http://norvetra.prirator.com.au/bundle/artefacts/type/preview" &&
                Path.GetFileNameWithoutExtension(a.Info.Name) == Path.GetFileNameWithoutExtension(file.Subject.Name));

            if (preview is null)
            {
                return false;
            }
            
            if (name.IsNullOrWhitespace())
            {
                name = file.Subject.Name;
            }
            else
            {
                name = (string) await filterContext.Process(name);
            }

            // Example: subject "report.docx" with preview "report.pdf" gives "report.pdf" by
            // default, or "<template>.pdf" when a template is given.
            name = _filesystem.Path.ChangeExtension(name, _filesystem.Path.GetExtension(preview.Info.Name));
            string outputFilename = getOutputFilename(outputDir, name, logger, uniqueName);
            IFileInfo outputFile = _filesystem.FileInfo.FromFileName(outputFilename);

            logger.LogDebug("Outputting as {path}", outputFile.FullName);
            // CreateNew throws IOException if the resolved path exists by the time it is opened.
            using (Stream artefactStream = preview.Open())
            using (Stream outputStream = outputFile.Open(FileMode.CreateNew))
            {
                await artefactStream.CopyToAsync(outputStream);
                logger.LogDebug("Subject outputted to {path}", outputFile.FullName);
            }

            logger.LogDebug("Writing metadata for file {path}", outputFile.FullName);
            // The debug line above is logged even when writeMetadata is false and no sidecar is
            // written.
            if (writeMetadata)
            {
                await this.writeMetadata(outputFile, file, page, context, logger);
            }

            return true;
        }

        /// <summary>
        /// Copies the subject's own stream under a name that always keeps the subject's extension.
        /// It is used directly by the selection modes and as the fallback when no preview exists.
        /// </summary>
        private async Task outputOriginalSubject(string outputDir, FileManagement.IFile file, IIndexingPage page, 
            ProcessorStageV2Context context, Microsoft.Extensions.Logging.ILogger logger,
            string name = null, bool uniqueName = true, bool includeMetadata = true)
        {
            logger.LogDebug("Outputting subject to {path}", outputDir);
            
            FilterHelper filterContext = await buildContext(context, file, logger, fileTypePlaceholder("subject"), file.Subject.Name);
            if (name.IsNullOrWhitespace())
            {
                name = file.Subject.Name;
            }
            else
            {
                name = (string) await filterContext.Process(name);
            }

            // A template result such as "invoice.txt" for subject "scan.pdf" becomes
            // "invoice.pdf", because the subject's extension replaces whatever the template
            // produced.
            name = _filesystem.Path.ChangeExtension(name, _filesystem.Path.GetExtension(file.Subject.Name));
            string outputFilename = getOutputFilename(outputDir, name, logger, uniqueName);
            IFileInfo outputFile = _filesystem.FileInfo.FromFileName(outputFilename);

            logger.LogDebug("Outputting as {path}", outputFile.FullName);
            using (Stream artefactStream = file.Subject.Open())
            using (Stream outputStream = outputFile.Open(FileMode.CreateNew))
            {
                await artefactStream.CopyToAsync(outputStream);
                logger.LogDebug("Subject outputted to {path}", outputFile.FullName);
            }

            logger.LogDebug("Writing metadata for file {path}", outputFile.FullName);
            // If a preview was also written under the same base name, both share one .xml path,
            // and writeMetadata skips whichever call comes second.
            if (includeMetadata)
            {
                await writeMetadata(outputFile, file, page, context, logger);
            }
        }

        /// <summary>
        /// Resolves the final path for a name. It checks containment before and after the
        /// uniqueness step, because both the template result and the uniqued name could leave the
        /// directory. Without unique, an existing file causes an IOException instead of being
        /// overwritten.
        /// </summary>
        private string getOutputFilename(string outputDir, string name, Microsoft.Extensions.Logging.ILogger logger, bool unique)
        {
            logger.LogDebug("Building unique filename for {name} in {directory}", name, outputDir);
            string outputFilename = _filesystem.Path.Combine(outputDir, name);
            // A name such as "../x.txt" combined with "out" resolves outside "out" and is rejected
            // here before any file is touched.
            ensureWithinDirectory(outputDir, outputFilename);
            if (unique)
            {
                logger.LogDebug("Searching for unique permutation of {path}", outputFilename);
                logger.LogTrace("Strategy: increment");
                // GetUniqueFile works on the bare name within the directory; the result is
                // combined and checked again.
                string uniqueName = _filesystem.DirectoryInfo.FromDirectoryName(outputDir).GetUniqueFile(name);
                outputFilename = _filesystem.Path.Combine(outputDir, uniqueName);
                ensureWithinDirectory(outputDir, outputFilename);
            }
            else if (_filesystem.File.Exists(outputFilename))
            {
                // The non-unique path refuses to overwrite existing files, and the exception
                // propagates to the Output caller.
                logger.LogWarning("File {path} already exists", outputFilename);
                throw new IOException("File " + outputFilename + " already exists");
            }
            
            logger.LogDebug("Unique path: {path}", outputFilename);
            return outputFilename;
        }

        /// <summary>
        /// Throws IOException unless the fully resolved path lies strictly below the resolved
        /// output directory. The check is an ordinal prefix test, so it is case-sensitive.
        /// </summary>
        private void ensureWithinDirectory(string outputDir, string path)
        {
            // An empty or null directory means the current working directory.
            string baseFull = _filesystem.Path.GetFullPath(string.IsNullOrEmpty(outputDir) ? "." : outputDir);
            // The trailing separator stops a sibling from passing as a child: with "/data/out" the
            // prefix becomes "/data/out/", so "/data/out2/a" fails. An empty name resolves to
            // "/data/out" itself and fails as well.
            string prefix = baseFull.EndsWith(_filesystem.Path.DirectorySeparatorChar)
                ? baseFull
                : baseFull + _filesystem.Path.DirectorySeparatorChar;
            string full = _filesystem.Path.GetFullPath(path);
            if (!full.StartsWith(prefix, StringComparison.Ordinal))
            {
                throw new IOException("File " + path + " is outside of the output directory " + outputDir);
            }
        }

        /// <summary>
        /// Same original/preview rules as outputSubject, but applied to one attachment and driven
        /// by selection.Attachments.
        /// </summary>
        private async Task outputAttachment(string outputDir, IAttachment attachment, FileManagement.IFile file,
            IIndexingPage page, ProcessorStageV2Context context,
            Microsoft.Extensions.Logging.ILogger logger, OutputSelection selection, string naming = null, bool uniqueFilename = true, bool includeMetadata = true)
        {
            if (selection.Attachments.Original)
            {
                await outputOriginalAttachment(outputDir, attachment, file, page, context, logger, naming, uniqueFilename, includeMetadata);
            }

            if (selection.Attachments.Preview)
            {
                if (await outputPreviewAttachment(outputDir, attachment, file, page, context, logger, naming, uniqueFilename, includeMetadata) == false && selection.Attachments.Original == false)
                {
                    // Output the original anyway if there's no preview and the original was not
                    // selected as well.
                    await outputOriginalAttachment(outputDir, attachment, file, page, context, logger, naming, uniqueFilename, includeMetadata);
                }
            }
        }

        /// <summary>
        /// Returns false when the attachment has no preview artefact. The naming context uses
        /// fileType "subject" and the attachment name as its file path.
        /// </summary>
        private async Task<bool> outputPreviewAttachment(string outputDir, IAttachment attachment, FileManagement.IFile file,
            IIndexingPage page, ProcessorStageV2Context context,
            Microsoft.Extensions.Logging.ILogger logger, string name = null, bool uniqueFilename = true, bool includeMetadata = true)
        {
            logger.LogDebug("Outputting subject to {path}", outputDir);
            
            FilterHelper filterContext = await buildContext(context, file, logger, fileTypePlaceholder("subject"), attachment.Info.Name);
            
            // Preview artefacts are matched by type and by isPreviewFor, which treats the preview
            // as stored beneath the attachment's name.
            IArtefact preview = file.Artefacts.FirstOrDefault(a =>
                a.Info.Type == "http://norvetra.prirator.com.au/bundle/artefacts/type/preview" && isPreviewFor(a, attachment));

            if (preview is null)
            {
                return false;
            }

            
            if (name.IsNullOrWhitespace())
            {
                // The default name is the last '/'-separated segment, e.g. "mail/parts/photo.jpg"
                // gives "photo.jpg".
                name = attachment.Info.Name.Split('/').Last();
            }
            else
            {
                name = (string) await filterContext.Process(name);
            }

            // The preview's extension replaces the chosen name's, e.g. "photo.jpg" with preview
            // "x/photo.jpg/p.png" gives "photo.png".
            name = _filesystem.Path.ChangeExtension(name, _filesystem.Path.GetExtension(preview.Info.Name));
            string outputFilename = getOutputFilename(outputDir, name, logger, uniqueFilename);
            IFileInfo outputFile = _filesystem.FileInfo.FromFileName(outputFilename);

            logger.LogDebug("Outputting as {path}", outputFile.FullName);
            using (Stream artefactStream = preview.Open())
            using (Stream outputStream = outputFile.Open(FileMode.CreateNew))
            {
                await artefactStream.CopyToAsync(outputStream);
                logger.LogDebug("Subject outputted to {path}", outputFile.FullName);
            }

            logger.LogDebug("Writing metadata for file {path}", outputFile.FullName);
            if (includeMetadata)
            {
                await writeMetadata(outputFile, file, page, context, logger);
            }

            return true;
        }

        /// <summary>
        /// A preview belongs to an attachment when the artefact name, with its last '/' segment
        /// removed, equals the attachment name.
        /// </summary>
        private bool isPreviewFor(IArtefact artefact, IAttachment attachment)
        {
            var artefactPathParts = artefact.Info.Name.Split('/');
            // "docs/a.pdf/preview.png" reduces to "docs/a.pdf". A name without '/' reduces to an
            // empty string and so matches only an attachment with an empty name.
            return string.Join('/', artefactPathParts.Take(artefactPathParts.Length - 1)) == attachment.Info.Name;
        }

        /// <summary>
        /// Copies the attachment's own stream. Unlike the subject writers, it does not force an
        /// extension, so a template result without one produces a file without one, and its sidecar
        /// is named by appending ".xml".
        /// </summary>
        private async Task outputOriginalAttachment(string outputDir, IAttachment attachment, FileManagement.IFile file,
            IIndexingPage page, ProcessorStageV2Context context,
            Microsoft.Extensions.Logging.ILogger logger, string name = null, bool uniqueFilename = true, bool includeMetadata = true)
        {
            logger.LogDebug("Outputting attachment {attachmentId} to {path}", attachment.Info.Id, outputDir);
            
            FilterHelper filterContext = await buildContext(context, file, logger, fileTypePlaceholder("subject"), attachment.Info.Name);

            if (name.IsNullOrWhitespace())
            {
                name = attachment.Info.Name.Split('/').Last();
            }
            else
            {
                name = (string) await filterContext.Process(name);
            }

            // Containment and clash checks happen inside getOutputFilename before the stream is
            // opened.
            IFileInfo fileInfo = _filesystem.FileInfo.FromFileName(getOutputFilename(outputDir, name, logger, uniqueFilename));

            using (Stream artefactStream = attachment.Open())
            using (Stream outputStream = fileInfo.Open(FileMode.CreateNew))
            {
                await artefactStream.CopyToAsync(outputStream);
                logger.LogDebug("Attachment outputted to {path}", fileInfo.FullName);
            }

            logger.LogDebug("Writing metadata for attachment {attachmentId}", attachment.Info.Id);
            if (includeMetadata)
            {
                await writeMetadata(fileInfo, file, page, context, logger);
            }
        }

        /// <summary>
        /// Writes a generated artefact under its last name segment or an expanded template, tagging
        /// the naming context with fileType "generated" so templates can tell it apart from
        /// subjects and attachments.
        /// </summary>
        private async Task outputArtefact(string outputDir, IArtefact artefact, FileManagement.IFile file, IIndexingPage page, 
            ProcessorStageV2Context context, Microsoft.Extensions.Logging.ILogger logger,
            string name = null, bool uniqueName = true, bool includeMetadata = true)
        {
            logger.LogDebug("Outputting attachment {artefactId} to {path}", artefact.Info.Id, outputDir);
            
            // The artefact's full name, not the subject's, becomes the file path available to the
            // template.
            FilterHelper filterContext = await buildContext(context, file, logger, fileTypePlaceholder("generated"), artefact.Info.Name);
            
            if (name.IsNullOrWhitespace())
            {
                name = artefact.Info.Name.Split('/').Last();
            }
            else
            {
                name = (string) await filterContext.Process(name);
            }
            
            IFileInfo fileInfo = _filesystem.FileInfo.FromFileName(getOutputFilename(outputDir, name, logger, uniqueName));

            using (Stream artefactStream = artefact.Open())
            using (Stream outputStream = fileInfo.Open(FileMode.CreateNew))
            {
                await artefactStream.CopyToAsync(outputStream);
                logger.LogDebug("Artefact outputted to {path}", fileInfo.FullName);
            }

            if (includeMetadata)
            {
                await writeMetadata(fileInfo, file, page, context, logger);
            }
        }

        /// <summary>
        /// Builds the variable set used to expand naming templates: processing metadata, frontends,
        /// the action and its frontends, the stages, the user's profile summary, an optional extra
        /// member and a file path. It is rebuilt for every written item, so the profile lookup runs
        /// once per item.
        /// </summary>
        private async Task<FilterHelper> buildContext(ProcessorStageV2Context context, FileManagement.IFile file, Microsoft.Extensions.Logging.ILogger logger,
            FilterPrimitive<string> additionalFilter = null, string filePath = null)
        {
            logger.LogDebug("Building filter context");

            // The action is looked up here and again in getActionFrontends; both lookups use the
            // same context.ActionId.
            FilterContextBuilder filterContext = _filterContextBuilderFactory.Default()
                .AddMetadata(context.Metadata)
                .AddFrontends(context.Frontends, getActionFrontends(context))
                .AddAction(_actionLocator.For(context.ActionId))
                .AddStages(context.Stages);

            // Awaited before the build, so a failing profile lookup aborts the item's output
            // before anything is written.
            var profile = await _profileService.GetSummary(context.UserId);
            filterContext.AddUser(profile);
            
            if (additionalFilter is not null)
            {
                filterContext.AddMember(additionalFilter);
            }

            // Without an explicit path, the subject's name is used, so every context has some file
            // path.
            if (filePath is not null)
            {
                filterContext.AddFilePath(filePath);
            }
            else
            {
                filterContext.AddFilePath(file.Subject.Name);
            }

            return new FilterHelper(filterContext.Build());
        }

        /// <summary>
        /// Yields null when the locator finds no action for the id, which is passed on to
        /// AddFrontends as is.
        /// </summary>
        private IEnumerable<IFrontEnd> getActionFrontends(ProcessorStageV2Context context)
        {
            return _actionLocator.For(context.ActionId)?.Frontends;
        }

        /// <summary>
        /// Wraps the type label as a named string member for the filter context, e.g.
        /// fileTypePlaceholder("generated") adds fileType = "generated".
        /// </summary>
        private static FilterPrimitive<string> fileTypePlaceholder(string type)
        {
            return new FilterPrimitive<string>(FilterFiletype, type);
        }

        /// <summary>
        /// Writes the metadata sidecar next to an already written file by swapping its extension
        /// for "xml". An existing sidecar is left untouched and only a warning is logged, so
        /// repeated or clashing outputs never fail here.
        /// </summary>
        private async Task writeMetadata(IFileInfo fileInfo, Bundle.IBundle file, IIndexingPage page,
            ProcessorStageV2Context context, Microsoft.Extensions.Logging.ILogger logger)
        {
            // Path.ChangeExtension adds the dot, e.g. "out/report.pdf" becomes "out/report.xml",
            // and "out/photo" becomes "out/photo.xml".
            string filename = _filesystem.Path.ChangeExtension(fileInfo.FullName, "xml");
            IFileInfo xmlInfo = _filesystem.FileInfo.FromFileName(filename);

            logger.LogDebug("Writing metadata to file {path}", xmlInfo);
            // Exists is checked before opening, and CreateNew below still throws if the file
            // appears in between.
            if (xmlInfo.Exists)
            {
                logger.LogWarning("Metadata file for file {path} already exists", xmlInfo.FullName);
                logger.LogDebug("File will not be written");
                return;
            }

            // The strategy receives only the content file's bare name, so the sidecar refers to
            // its companion by name rather than by full path.
            await using (Stream fs = xmlInfo.Open(FileMode.CreateNew))
            {
                await this._metadataOutput.Write(file, page, context, fs, fileInfo.Name);
            }

            logger.LogDebug("Successfully written");
        }
    }
}
