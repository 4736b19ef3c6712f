/*
 * Builds a FileEnumerator that scans one route's import folder. It takes the accept, ignore and
 * delete patterns, sort modes, folder depth and empty-folder cleanup from the route, and passes
 * the supplied filter through so each candidate file is also checked by it. In-use files are
 * skipped, and the refresh mode is fixed to RefreshToFirstFile. For third-party upload routes, the
 * accept pattern comes from the named upload configuration in the application settings instead of
 * from the route.
 */
using System.Collections.Generic;
using PriraTor.Configuration.Models;
using PriraTor.Core.IO;
using Microsoft.Extensions.Logging;
using System;

namespace PriraTor.Core.Routing.Import
{
    class FileEnumeratorFactory
    {
        private readonly ApplicationConfiguration _settings;
        private readonly RouteConfiguration _route;
        private readonly ILogger _logger;
        private readonly IFileEnumeratorFilter _filter;

        public FileEnumeratorFactory(ApplicationConfiguration app_config, RouteConfiguration route, ILogger logger, IFileEnumeratorFilter filter)
        {
            _settings = app_config;
            _route = route;
            _logger = logger;
            _filter = filter;
        }

        public FileEnumerator Create(string base_import_folder)
        {
            // Every route ignores *.bad and *.db. The switch below may add one more pattern, and
            // input sources it does not list add nothing; for example, a Barcode route ends up
            // with "*.bad|*.db|*.txt" once the list is joined with "|".
            List<string> ignore_extensions = new List<string>{ "*.bad", "*.db" };
            // Third-party upload routes skip the input-source extension, so their ignore list
            // stays at the two base patterns.
            if (_route.RoutingType != RoutingModes.ThirdPartyUpload)
            {
                switch (_route.InputSource)
                {
                    case SourceType.Barcode: ignore_extensions.Add("*.txt"); break;
                    case SourceType.Regex: ignore_extensions.Add("*.hps"); break;
                    case SourceType.INI: ignore_extensions.Add("*.ini"); break;
                    case SourceType.XML: ignore_extensions.Add("*.xml"); break;
                    case SourceType.XSTSTS: ignore_extensions.Add("*.xst"); break;
                }
            }

            // Create an import folder searcher with the above set-up rules
            FileEnumerator import_file_search = new FileEnumerator(_logger, _filter)
            {
                FilesToAccept = _route.FilesToImport,                            // Import routing files filters
                FilesToIgnore = string.Join("|", ignore_extensions),             // Always ignore OCR and Recog/search data files
                FilesToDelete = _route.FilesToDelete,                      // Always delete any helper files
                FileSortMode = _route.ImportFolderFileSortMode,  // Use the routing sort mode
                FolderSortMode = _route.ImportFolderFolderSortMode,
                FolderSearchDepth = _route.MaximumFolderImportDepth,
                FolderPath = base_import_folder,               // Import Path
                DeleteEmptySubFolders = _route.RemoveSubDirs,             // Delete any empty folders found in the search
                IgnoreInUseFiles = true,                             // Ignore files still being written to
                RefreshMode = FolderRefreshModes.RefreshToFirstFile
            };

            // This overwrites the route's FilesToAccept set above, so for these routes only the
            // upload's SourceFilter decides which files are accepted.
            if (_route.RoutingType == RoutingModes.ThirdPartyUpload)
            {
                // The 3rd party upload configuration uses templated upload configurations
                UploadConfiguration upload = _settings.Uploads.ItemOrNullByName(_route.Upload.Name);
                // A missing upload is logged as a warning and then thrown as an exception, so
                // Create returns no enumerator for that route.
                if (upload == null)
                {
                    string error = $"Route '{_route.Name}' has a missing Upload '{_route.Upload.Name}' specified - Import failed";
                    _logger.LogWarning(error);
                    throw new Exception(error);
                }

                import_file_search.FilesToAccept = upload.SourceFilter;
            }
            return import_file_search;
        }
    }
}
