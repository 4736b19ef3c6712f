/*
 * Moves a document's output, and the files produced with it, into an exception rule's folder. It
 * first picks the file to deliver, either the original source or the produced output. It then
 * works out the target folder, including an optional sub-folder, and builds final names through
 * OutputFileNameBuilder. Next it copies or moves the main file, writes additional files such as a
 * working TIF render and ancillary files, can copy the imported index file, and moves index files
 * already written for the normal target to their exception names. Temporary working TIF files are
 * deleted in the finally block whether the method succeeds, fails or throws.
 */
using PriraTor.IO.Windows;
using PriraTor.Configuration.Models;
using PriraTor.Core.Abstractions.Progress;
using PriraTor.Core.Common;
using PriraTor.Core.Documents;
using PriraTor.Core.IndexFiles;
using PriraTor.Core.IndexFiles.Output;
using PriraTor.Core.IO;
using PriraTor.Core.Routing.Contexts;
using PriraTor.IO;
using PriraTor.Kfis.Output;
using PriraTor.Placeholders;
using PriraTor.Primitives.Extensions;
using PriraTor.Routing;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Routing.Output
{
    public class ExceptionRedirector
    {
        private readonly CancellationToken _cancellationToken;
        private readonly ILogger _logger;

        public ExceptionRedirector(CancellationToken cancellation_token, ILogger logger)
        {
            _cancellationToken = cancellation_token;
            _logger = logger;
        }

        /// <summary>
        /// A failed step returns Success false, usually with an ErrorMessage. Exceptions are not
        /// caught and propagate after the cleanup in finally. The method writes SubFolderPath back
        /// into the caller's output_document_options. The main file is placed before the additional
        /// files, so a later failure leaves it already in the exception folder.
        /// </summary>
        public RedirectOutputDocumentResult RedirectOutputDocumentToExceptionRule(IBatchDocument document, string target_file_path, IReadOnlyList<TargetIndexFile> target_index_files,
            RouteRuleConfiguration rule, IRouteTarget route_target, RouteContext route_context, DocumentOutputContext document_output_state, 
            OutputDocumentOptions output_document_options, PlaceholderReplacer placeholder_replacer, Common.AppContext app_context, IItemProgressFactory item_progress_factory, IRouteEvents events_handler)
        {
            _logger.LogInformation("Started RedirectOutputDocumentToExceptionRule");

            var filesToCleanup = new List<string>();
            try
            {
                var route = route_context.Route;
                var sourceDoc = document_output_state.OriginalSourceDocument;

                var onlyOutputOriginal = false;
                var originalFilePath = string.Empty;
                var originalFileName = string.Empty;

                // When the rule wants the original and the source file still exists, the produced
                // output is deleted and the source is copied later. If the source is missing, the
                // produced output is used and a warning is logged.
                if (rule.OutputOriginalDocumentOnly)
                {
                    if (File.Exists(sourceDoc.CurrentLocation))
                    {
                        onlyOutputOriginal = true;
                        originalFilePath = sourceDoc.CurrentLocation;
                        if (rule.RetainOriginalFilename)
                        {
                            originalFileName = sourceDoc.SourceDetails.OriginalFileName;
                        }
                        else
                        {
                            // The name keeps the output's base name with the source's extension,
                            // so output "INV_001.pdf" and source "scan.tif" give "INV_001.tif".
                            originalFileName = Path.GetFileNameWithoutExtension(target_file_path) + Path.GetExtension(sourceDoc.CurrentLocation);
                        }
                        _logger.LogInformation("Discarding output file, exception rule requires output original");
                        FileDeleter.Instance.Delete(target_file_path);
                    }
                    else
                    {
                        _logger.LogWarning("Unable to output original document, file not found");
                        originalFilePath = target_file_path;
                        originalFileName = Path.GetFileName(target_file_path);
                    }
                }
                else
                {
                    originalFilePath = target_file_path;
                    originalFileName = Path.GetFileName(target_file_path);
                }

                // A sub-folder is derived only when none was given, the target recreates import
                // sub-directories, the source location is known, and that location lies under the
                // batch's base import folder. The result is the source directory relative to the
                // base import folder, with a leading ".\" removed, so ".\A\B" becomes "A\B".
                if (string.IsNullOrEmpty(output_document_options.SubFolderPath) 
                    && route_target.RecreateImportSubDirectories 
                    && !string.IsNullOrEmpty(sourceDoc.SourceDetails.SourceLocation)
                    && FileSystemUtil.FolderIsChildOf(route_context.BatchContext.Batch.BaseImportFolder, sourceDoc.SourceDetails.SourceLocation, _logger, StringComparison.CurrentCultureIgnoreCase) == PathComparisonResults.Child)
                {
                    output_document_options.SubFolderPath = FileSystemUtil.GetRelativePath(Path.GetDirectoryName(sourceDoc.SourceDetails.SourceLocation), route_context.BatchContext.Batch.BaseImportFolder);
                    output_document_options.SubFolderPath = output_document_options.SubFolderPath.RemoveLeading(".\\");
                }

                var targetFolderPath = route_target.TargetFolder;

                // The sub-folder goes through the placeholder replacer, so any placeholders in it
                // resolve per document before it is joined to the target folder.
                if (!string.IsNullOrEmpty(output_document_options.SubFolderPath))
                {
                    var subDirectoryPath = placeholder_replacer.Replace(output_document_options.SubFolderPath);
                    targetFolderPath = PathUtil.Combine(targetFolderPath, subDirectoryPath);
                }

                // The incoming target path contributed only its name. From here on the path points
                // into the exception rule's folder.
                target_file_path = PathUtil.Combine(targetFolderPath, originalFileName);

                var additionalFilesMappings = new List<Mapping<string, string>>();

                // The working TIF is rendered to a temporary file, and a failed render ends the
                // redirect with Success false and no message. The mapping pairs that temporary
                // file with a destination derived from the main target path and sub-folder.
                if (rule.OutputCopyOfWorkingTif && document.HasWorkingRender)
                {
                    var workingTifFilePath = PathUtil.GenerateTempFilePath(ApplicationInstance.TempFolder, "tif");
                    var workingTifRenderer = new WorkingTifRenderer(document, route_context.Route, _cancellationToken, _logger);
                    if (!workingTifRenderer.RenderWorkingTif(workingTifFilePath).Success)
                    {
                        return new RedirectOutputDocumentResult {  Success = false };
                    }
                    filesToCleanup.Add(workingTifFilePath);
                    var mapping = workingTifRenderer.GenerateWorkingTifOutputMapping(route_target, workingTifFilePath, target_file_path, output_document_options.SubFolderPath);
                    additionalFilesMappings.Add(mapping);
                }

                // Ancillary files keep their own file names and go into the same folder as the
                // main file, subject to any renaming by the builder below.
                if (document_output_state.AncillaryFiles?.Any() ?? false)
                {
                    additionalFilesMappings.AddRange(document_output_state.AncillaryFiles.Select(af =>
                    {
                        var target_ancillary_file_path = PathUtil.Combine(targetFolderPath, Path.GetFileName(af));
                        return new Mapping<string, string>(af, target_ancillary_file_path);
                    }));
                }

                //  -------- Build New Index File Path/Name  -----------
                var fileNameBuilder = new OutputFileNameBuilder(_logger);
                // The builder can rename the main file and every additional mapping, and it
                // returns the index file targets for the exception location. Its paths replace the
                // ones computed above.
                var fileNameResult = fileNameBuilder
                    .BuildOutputFileNames(target_file_path, additionalFilesMappings, app_context, route, route_target, document_output_state.KfiContext?.KfiConfiguration,
                    document_output_state.KfiOutput, placeholder_replacer, output_document_options.PromptedIndexBaseName, output_document_options.SourceDocumentBaseName);

                _ = fileNameResult.Success;
                target_file_path = fileNameResult.FilePath;
                additionalFilesMappings = fileNameResult.AdditionalFilePaths;
                var exceptionIndexFiles = fileNameResult.TargetIndexFiles;

                // The progress event reports the final target path, after the builder has named
                // it.
                events_handler.OnStartRule(target_file_path, "Copying to:", rule.Name);

                // The folder must exist before the copy or move below can place the file.
                DirectoryUtil.Create(targetFolderPath, _logger);

                // The original is copied so the source stays where it is. The produced output is
                // moved, so it leaves its earlier location.
                if (onlyOutputOriginal)
                {
                    if (FileSystemUtil.CopyFileOver(originalFilePath, target_file_path, _logger) != FileSystemResult.Success)
                    {
                        var msg = "Failed to move output file to path: " + target_file_path;
                        _logger.LogWarning(msg);
                        return new RedirectOutputDocumentResult {  Success = false, ErrorMessage = msg };
                    }
                }
                else
                {
                    if (!FileSystemUtil.MoveFileOver(originalFilePath, target_file_path, _logger))
                    {
                        var msg = "Failed to move output file to path: " + target_file_path;
                        _logger.LogWarning(msg);
                        return new RedirectOutputDocumentResult {  Success = false, ErrorMessage = msg };
                    }
                }

                // Additional files are written only after the main file is in place. Their failure
                // is reported as a failed redirect.
                var fileOutput = new AdditionFilesOutput(_logger);
                if (!fileOutput.OutputAdditionalFiles(additionalFilesMappings))
                {
                    var msg = "Failed to output additional files";
                    _logger.LogWarning(msg);
                    return new RedirectOutputDocumentResult {  Success = false, ErrorMessage = msg };
                }

                // Folder-import routes never copy the imported index file. For other sources it
                // takes the final output's base name and keeps its own extension, so output
                // "INV_001.pdf" and index "in.xml" give "INV_001.xml". The copy result is not
                // checked.
                if (route.InputSource != SourceType.FolderImport && rule.OutputImportedIndexFile && document_output_state.SourceIndexFile is not null)
                {
                    var target_index_file = PathUtil.Combine(targetFolderPath, Path.GetFileNameWithoutExtension(target_file_path) + Path.GetExtension(document_output_state.SourceIndexFile.CurrentLocation));

                    _logger.LogInformation($"Copying '{document_output_state.SourceIndexFile.CurrentLocation}' to '{target_index_file}'");
                    FileSystemUtil.CopyFileOver(document_output_state.SourceIndexFile.CurrentLocation, target_index_file, _logger);
                }

                // A count mismatch is only logged. Files are paired by position and the extras on
                // the longer side are ignored, so 3 existing and 2 exception index files move only
                // the first two.
                if (exceptionIndexFiles.Count != target_index_files.Count)
                {
                    _logger.LogWarning("There are a different number of exception files {exception_count} to the original target index files {target_count}", exceptionIndexFiles.Count, target_index_files.Count);
                }

                var totalToMove = Math.Min(exceptionIndexFiles.Count, target_index_files.Count);

                for (var i = 0; i < totalToMove; i++)
                {
                    var existingIndexFile = target_index_files[i];
                    var exceptionIndexFile = exceptionIndexFiles[i];

                    // A file is moved only when its exception path differs, ignoring case, so
                    // nothing is moved onto itself.
                    if (File.Exists(existingIndexFile.TargetPath))
                    {
                        if (!string.Equals(existingIndexFile.TargetPath, exceptionIndexFile.TargetPath, StringComparison.CurrentCultureIgnoreCase))
                        {
                            _logger.LogInformation("Moving '{index_file_path:l}' to '{exception_index_file_path:l}'", existingIndexFile.TargetPath, exceptionIndexFile.TargetPath);
                            FileSystemUtil.MoveFileOver(existingIndexFile.TargetPath, exceptionIndexFile.TargetPath, _logger);
                        }
                    }
                    else //We didn't have a Index file to move so we will check if we generated an error index file then if we did we will move it to exception folder
                    {
                        // When the normal index file is absent, the code looks for the same name
                        // with "_error" appended. If found, it moves that file into the exception
                        // folder under the normal index file's name, not the builder's exception
                        // name.
                        var existingIndexErrorFile = PathUtil.AppendTextToFilename(existingIndexFile.TargetPath, "_error");
                        if (File.Exists(existingIndexErrorFile))
                        {
                            _logger.LogInformation($"Moving '{existingIndexErrorFile}' to '{targetFolderPath}'");
                            var modifiedFilePath = PathUtil.Combine(targetFolderPath, Path.GetFileName(existingIndexFile.TargetPath));
                            FileSystemUtil.MoveFileOver(existingIndexErrorFile, modifiedFilePath, _logger);
                        }
                    }
                }

                // The caller receives the final output path and the exception index files so it
                // can track where everything now lives.
                return new RedirectOutputDocumentResult
                {
                    Success = true,
                    OutputFilePath = target_file_path,
                    TargetIndexFiles = exceptionIndexFiles
                };

            }
            finally
            {
                // Cleanup runs on every exit, including early failure returns and exceptions, and
                // removes only working TIF files added to the list.
                FileUtil.SafeDeleteFiles(filesToCleanup, new LoggedSafeFileDeleter(_logger));

                _logger.LogInformation("Finished RedirectOutputDocumentToExceptionRule");
            }
        }
    }


}
