/*
 * Writes optional extra copies of a routed document alongside its main output. In order, these are
 * the original source file, a second copy of the routing output, the imported index file, and
 * finally any additional file mappings. Each step except the last is switched on by a flag of the
 * route target. The first failed directory creation or copy logs a warning and returns false,
 * leaving earlier copies in place. An empty target folder or file name defaults to the folder or
 * name of the output file path. Exceptions are logged and reported as false.
 */
using PriraTor.IO.Windows;
using PriraTor;
using PriraTor.Configuration.Models;
using PriraTor.Core.IO;
using PriraTor.Integrations.Authentication.Abstractions;
using PriraTor.IO;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Routing.Output
{
    public class DocumentCopies
    {
        private readonly ILogger _logger;

        public DocumentCopies(ILogger logger)
        {
            _logger = logger;
        }

    /// <summary>
    /// Copies of the original and of the output go to the target's original folder plus an optional
    /// sub_folder, while the index file goes into target_folder.
    /// </summary>
    public bool OutputCopiesOfDocument(RouteConfiguration route, IRouteTarget route_target, string sub_folder, string output_file_path, string original_file_copy_path, string original_file_name, string imported_index_file_path, string target_folder, string target_file_name, List<Mapping<string, string>> additional_files)
        {
            try
            {
                // Example: output path "C:\out\a\doc.pdf" gives the default folder "C:\out\a" and
                // the default name "doc.pdf".
                if ((target_folder == null) || (string.IsNullOrEmpty(target_folder)))
                {
                    target_folder = Path.GetDirectoryName(output_file_path);
                }

                if ((target_file_name == null) || (string.IsNullOrEmpty(target_file_name)))
                {
                    target_file_name = Path.GetFileName(output_file_path);
                }

                if (route_target.OutputOriginalDocument)
                {
                    // The builder uses OutputIncludeSubfolders to decide whether sub_folder is
                    // appended.
                    var outputFolder = OptionalFolderPathBuilder.Build(route_target.OutputOriginalFolder,
                        sub_folder, route_target.OutputIncludeSubfolders);

                    var newDir = DirectoryUtil.Create(outputFolder, _logger);
                    if (newDir != FileSystemResult.Success)
                    {
                      _logger.LogWarning($"OutputCopiesOfDocument - Failed to create directory '{outputFolder}'");
                      return false; // failed to create directory
                    }

                    if (!string.IsNullOrEmpty(original_file_copy_path))
                    {
                        //copy original document as is (containing xml data if route outputs indexing for OCR )
                        string dest_original_file_path;
                        // With RetainOriginalFilename the original name is used as it is and no
                        // versioned name is generated. Otherwise the target name takes the
                        // original's extension and is versioned.
                        if (route_target.RetainOriginalFilename)
                        {
                            var filename = original_file_name ?? string.Empty;
                            if (string.IsNullOrEmpty(original_file_name))
                            {
                                _logger.LogWarning("Original filename is not available, using local copy name instead");
                                filename = Path.GetFileName(original_file_copy_path);
                            }

                            dest_original_file_path = PathUtil.Combine(outputFolder, filename);
                        }
                        else
                        {
                            string original_file_ext = Path.GetExtension(original_file_copy_path);
                            // Example: target name "doc.pdf" with original copy "x.tif" gives
                            // "doc.tif" in the output folder before versioning.
                            var fileName = Path.ChangeExtension(PathUtil.Combine(outputFolder, target_file_name), original_file_ext);

                            // using next available filename
                            dest_original_file_path = new UniqueFilePathGenerator(_logger).GenerateVersionedFilePath(fileName, 0);
                        }

                        _logger.LogInformation("Copying original file " + original_file_copy_path + " to " + dest_original_file_path);
                        // Only the original copy uses the timestamp-preserving copy; the other
                        // copies use CopyFileOver.
                        var result_original_file = FileSystemUtil.CopyFileOverWithTimestamp(original_file_copy_path, dest_original_file_path, _logger);

			                    if (result_original_file != FileSystemResult.Success)
			                    {
                        _logger.LogWarning("OutputCopiesOfDocument - Copy original document failed");
                        return false; // failed to create output file
                    }
                      }
                      else
                      {
                        // A missing copy path is only logged and does not fail the method, so the
                        // remaining steps still run.
                        _logger.LogWarning("No original filename detected, was routing restarted?");
                        _logger.LogTrace("Implement code to maintain the original file reference for workflow documents");
                      }
                    }

                    if (route_target.OutputCopyOfDocument)
                    {
                        // NOTE: this makes a copy of routing output, not original copy (even though it uses the target_file_name)
                        var outputFolder = OptionalFolderPathBuilder.Build(route_target.OutputOriginalFolder,
                            sub_folder, route_target.OutputIncludeSubfolders);

                        var newDir = DirectoryUtil.Create(outputFolder, _logger);
                        if (newDir != FileSystemResult.Success)
                        {
                          _logger.LogWarning($"OutputCopiesOfDocument - Failed to create directory '{outputFolder}'");
                          return false; // failed to create directory
                        }

                        // Uses target_file_name, which defaults to the output file name, so this
                        // copy keeps the output's extension.
                        var dest_output_file_path = PathUtil.Combine(outputFolder, target_file_name);

                        // using next available filename
                        dest_output_file_path = new UniqueFilePathGenerator(_logger).GenerateVersionedFilePath(dest_output_file_path, 0);

                        _logger.LogInformation("Copy output file " + output_file_path + " to " + dest_output_file_path);
                        var result_output_file = FileSystemUtil.CopyFileOver(output_file_path, dest_output_file_path, _logger);

                    if (result_output_file != FileSystemResult.Success)
                    {
                        _logger.LogWarning("OutputCopiesOfDocument - Copy output document failed");
                        return false; // failed to create output file
                    }
                }

                if (route_target.OutputImportedIndexFile)
                {
                    // If the flag is set but there is no imported path, this is only logged and
                    // the method does not fail.
                    if (!string.IsNullOrEmpty(imported_index_file_path))
                    {
                        var newDir = DirectoryUtil.Create(target_folder, _logger);
                        if (newDir != FileSystemResult.Success)
                        {
                            _logger.LogWarning($"OutputCopiesOfDocument - Failed to create directory '{target_folder}'");
                            return false; // failed to create directory
                        }

                        // The index copy takes the target file name with the index file's
                        // extension; for example, "doc.pdf" with "in.xml" gives "doc.xml" in
                        // target_folder, which is then versioned.
                        var filename = Path.ChangeExtension(target_file_name, Path.GetExtension(imported_index_file_path));
                        var fileName = PathUtil.Combine(target_folder, filename);
                        fileName = new UniqueFilePathGenerator(_logger).GenerateVersionedFilePath(fileName, 0);

                        _logger.LogInformation("Copying imported index file " + imported_index_file_path + " to " + fileName);
                        var result_index_file = FileSystemUtil.CopyFileOver(imported_index_file_path, fileName, _logger);

                        if (result_index_file != FileSystemResult.Success)
                        {
                            _logger.LogWarning("OutputCopiesOfDocument - Copy imported index file failed");
                            return false; // failed to create output file
                        }
                    }
                    else
                    {
                      _logger.LogInformation("Ignoring outputting imported index file as Route is not set to import index files");
                    }
                }

                // Runs last, only after all enabled steps have succeeded; its result becomes the
                // method's result, and a null list counts as success.
                var output_result = new AdditionFilesOutput(_logger).OutputAdditionalFiles(additional_files);

                return output_result;
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
                return false;
            }
        }

    }
}
