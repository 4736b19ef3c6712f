/*
 * Works out the final output file paths for a document when the target's conflict action is
 * AddADigit. The main target, the additional targets and, on KFI-indexed routes, the non-combined
 * index files are versioned together in one call. The results are then assigned back by position.
 * Combined index files may take the versioned path of an earlier non-combined index file.
 */
using PriraTor.IO.Windows;
using AppContext = PriraTor.Core.Common.AppContext;
using System.Collections.Generic;
using System.Linq;
using PriraTor.Configuration.Models;
using PriraTor.Core.Abstractions;
using PriraTor.Core.Documents.Placeholders;
using PriraTor.Core.Kfis;
using PriraTor.Core.Routing.Output;
using PriraTor.Core.Routing.Placeholders;
using PriraTor.IO;
using PriraTor.Kfis.Output;
using PriraTor.Placeholders;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Routing.Output;

public class OutputFileNameBuilder
{
    private readonly ILogger _logger;

    public OutputFileNameBuilder(ILogger logger)
    {
        _logger = logger;
    }

    public OutputFileNameResult BuildOutputFileNames(string target_file_path, List<Mapping<string, string>> additional_file_paths, AppContext app_context, RouteConfiguration route, IRouteTarget route_target, KfiConfiguration? kfi, KfiOutput kfi_output, PlaceholderReplacer placeholder_replacer, string prompted_index_base_name, string source_document_base_name)
    {
        try
        {
            IReadOnlyList<TargetIndexFile> target_index_files = [];

            // Any other conflict action returns the paths as given, with no index files.
            if (route_target.ExistingFileAction == NamingConflictActions.AddADigit)
            {
                var overwrite_indexes = Array.Empty<int>();

                var target_folder = string.Empty;
                if (route.RoutingType == RoutingModes.KfiIndexed && kfi != null)
                {
                    target_folder = route_target.TargetFolder;

                    // Registered before the index files are resolved, so their names can use the
                    // unversioned document path. target_folder stays empty on routes that are not
                    // KFI-indexed.
                    placeholder_replacer.RegisterHandler(new OutputDocumentPlaceholderHandler(target_file_path, target_folder, _logger));
                    target_index_files = KfiOutputUtil.GetTargetIndexFiles(kfi, target_folder, target_file_path, prompted_index_base_name, source_document_base_name, kfi_output, placeholder_replacer, _logger);
                    // A null list from GetTargetIndexFiles signals failure, and an unsuccessful
                    // result is returned.
                    if (target_index_files == null) return new OutputFileNameResult {Success = false};
                    // Only non-combined index files are versioned. For example, flags [false,
                    // true, false] give overwrite_indexes [0, 2].
                    overwrite_indexes = Enumerable.Range(0, target_index_files.Count).Where(i => !target_index_files[i].CombinedOutput).ToArray();
                }


                additional_file_paths = additional_file_paths.ToList();

                var unversioned_target_file_paths = new List<string> { target_file_path };
                unversioned_target_file_paths.AddRange(additional_file_paths.Select(p => p.Target));

                var num_existing_target = unversioned_target_file_paths.Count;

                for (var i = 0; i < overwrite_indexes.Length; i++)
                {
                    var target_index = overwrite_indexes[i];
                    unversioned_target_file_paths.Add(target_index_files[target_index].TargetPath);
                }

                // One path comes back per input, in the same order. Position 0 is the main file,
                // the next positions are the additional files, and the positions from
                // num_existing_target onward are the non-combined index files.
                var unversioned_file_paths = new UniqueFilePathGenerator(_logger).GenerateVersionedFilePaths(unversioned_target_file_paths);
                var output_file_paths = unversioned_file_paths.ToList();

                target_file_path = output_file_paths[0];
                // Re-registered with the versioned path so that later placeholder replacement sees
                // the final file name.
                placeholder_replacer.RegisterHandler(new OutputDocumentPlaceholderHandler(target_file_path, target_folder, _logger));

                for (var i = 0; i < additional_file_paths.Count(); i++)
                {
                    additional_file_paths[i].Target = output_file_paths[i + 1];
                }

                for (var i = 0; i < overwrite_indexes.Length; i++)
                {
                    target_index_files[overwrite_indexes[i]].UpdateTargetPath(output_file_paths[i + num_existing_target]);
                }

                foreach (var target_index_file in target_index_files.Where(f=>f.CombinedOutput))
                {   
                    // FindIndex returns -1 when there is no match, and a match among the first
                    // num_existing_target entries also gives a negative value. Both are skipped.
                    // For example, with two leading entries, a match at position 2 gives index 0,
                    // which is overwrite_indexes[0].
                    var index = unversioned_target_file_paths.FindIndex(p=>string.Equals(p, target_index_file.TargetPath, StringComparison.CurrentCultureIgnoreCase)) - num_existing_target;
                    // A combined file adopts the versioned path only when the matching
                    // non-combined file has a lower FileIndex, so both end up writing to the same
                    // file.
                    if (index > -1 && target_index_files[overwrite_indexes[index]].FileIndex < target_index_file.FileIndex)
                    {
                        target_index_file.UpdateTargetPath(target_index_files[overwrite_indexes[index]].TargetPath);
                    }
                }
            }

            return new OutputFileNameResult
            {
                Success = true,
                FilePath = target_file_path,
                AdditionalFilePaths = additional_file_paths,
                TargetIndexFiles = target_index_files
            };
        }
        catch (Exception ex)
        {
            // Exceptions are logged and returned as an unsuccessful result rather than rethrown.
            _logger.LogError("{ex}", ex);
            return new OutputFileNameResult {Success = false};
        }
    }

}
