/*
 * Finds or creates the folder or file that an upload goes into in the ECM repository, and reports
 * the outcome as a (success, id, error) tuple instead of throwing. Two public methods find a
 * target with an advanced metadata search by type name. The other two list the direct children of
 * a given folder or file page by page. Every public method first resolves the type definition from
 * the options' TypeId and fails early if it is missing. When nothing matches and
 * CreateMissingFilesOrFolders is true, the method posts a new folder or file under the given
 * parent, first turning any catalogue field values into catalogue requests; exceptions,
 * cancellation included, are logged and returned as failure tuples.
 */
using System.Runtime.CompilerServices;
using PriraTor.Connectors.ObjectiveWebTalkPlus.Common;
using PriraTor.Connectors.ObjectiveWebTalkPlus.Extensions;
using PriraTor.ObjectiveEcmApi;
using PriraTor.ObjectiveEcmApi.Common;
using PriraTor.ObjectiveEcmApi.Models;
using PriraTor.ObjectiveEcmApi.Models.Requests;
using PriraTor.ObjectiveEcmApi.Models.Responses;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Upload
{
    /// <summary>
    /// Keeps no per-call state, only the injected client and repositories plus the required
    /// init-only create flag, so the public methods can be called in any order.
    /// </summary>
    internal class TargetContainerResolver
    {
        private readonly ILogger _logger;
        private readonly EcmHttpClient _objectiveClient;
        private readonly CatalogueRepository _catalogueRepository;
        private readonly TypeDefinitionRepository _typeDefinitionRepository;

        public TargetContainerResolver(ILogger logger, EcmHttpClient objective_client, CatalogueRepository catalogue_repository, TypeDefinitionRepository type_definition_repository)
        {
            _logger = logger;
            _objectiveClient = objective_client;
            _catalogueRepository = catalogue_repository;
            _typeDefinitionRepository = type_definition_repository;
        }

        /// <summary>PROPERTY - Search for target container object under a parent folder. If nothing is found and CreateFolderIfMissing set to true then a new folder is created.</summary>
        public required bool CreateMissingFilesOrFolders { get; init; }

        /// <summary>
        /// Searches the whole repository by folder type and either the name or a caller-supplied
        /// condition; parent_id is used only as the parent of a newly created folder, not to scope
        /// the search.
        /// </summary>
        public async Task<(bool success, string? content_id, string? error_message)> SearchForFolder(CreateParentFolderOptions parent_options, string parent_id)
        {
            try
            {
                _logger.LogDebug("Getting folder type name from id: {TypeId}", parent_options.TypeId);
                // A missing type definition ends the call with a failure before any search is
                // made, because the search needs the type's name and the creation needs its Id.
                var type_definition = await _typeDefinitionRepository.GetDefinitionById(parent_options.TypeId).ConfigureAwait(false);
                if (type_definition is null)
                {
                    return (false, null, "Unable to get folder type name from id");
                }

                IList<ResponseFolder>? matching_folders = null;
                // With no custom SearchCondition the lookup is by FolderName; otherwise the
                // supplied condition alone decides what matches.
                if (parent_options.SearchCondition == null)
                {
                    var search_conditions = new SearchConditions();
                    // The server-side "begins" query only narrows the candidates, and the exact
                    // comparison below decides. For FolderName "Reports", both "Reports" and
                    // "Reports 2020" come back, and only "Reports" survives the filter.
                    search_conditions.And(new SearchCondition("name", "begins", parent_options.FolderName));
                    _logger.LogInformation("Searching for folder by name. FolderTypeName={TypeName}", type_definition);
                    // The type is passed by its Name, and the result is limited to 50 hits, so an
                    // exact match beyond the first 50 prefix matches is not seen.
                    matching_folders = await SearchObjects<ResponseFolder>(type_definition.Name, search_conditions, 50).ConfigureAwait(false);
                    // The comparison ignores case, so a folder named "REPORTS" counts as a match
                    // for "Reports".
                    matching_folders = matching_folders?.Where(f => string.Equals(f.Name, parent_options.FolderName, StringComparison.InvariantCultureIgnoreCase)).ToList();
                }
                else
                {
                    var search_conditions = new SearchConditions();
                    // The caller's condition is used as it stands, with no name filter afterwards,
                    // so the first hit is returned even if its name differs from FolderName.
                    search_conditions.And(parent_options.SearchCondition);
                    _logger.LogInformation("Searching for folder by field. FolderTypeName={TypeName}", type_definition);
                    matching_folders = await SearchObjects<ResponseFolder>(type_definition.Name, search_conditions, 50).ConfigureAwait(false);
                }

                // A name search keeps only folders whose whole name equals FolderName. The first
                // remaining result is taken.
                if (matching_folders != null && matching_folders.Any())
                {
                    var match = matching_folders.First();
                    _logger.LogInformation($"Returning folder '{match.Name}' ({match.Id})");
                    return (true, match.Id, null);
                }
                else if (CreateMissingFilesOrFolders)
                {
                    var request_folder = new RequestFolder
                    {
                        Name = parent_options.FolderName,
                        ObjectType = type_definition.Id,
                        ParentId = parent_id
                    };

                    if (parent_options.CatalogueFieldValues != null)
                    {
                        // If a catalogue field name cannot be resolved, this throws before the
                        // POST, so no folder is created and the catch block returns the failure.
                        request_folder.Catalogues = await BuildCatalogueRequestsFromFieldValues(parent_options.CatalogueFieldValues).ConfigureAwait(false);
                    }

                    _logger.LogInformation("Creating folder '{FolderName}' in parent folder {ParentId}", parent_options.FolderName, parent_id);
                    var new_folder = await _objectiveClient.PostFoldersAsync(request_folder).ConfigureAwait(false);
                    return (true, new_folder.Id, null);
                }
                else
                {
                    return (false, null, "Search for folder returned no matches");
                }
            }
            catch (Exception ex)
            {
                // Any exception, including one from the search or the POST, is logged in full and
                // turned into a failure tuple with a method-prefixed message.
                _logger.LogError(ex, ex.ToString());
                return (false, null, "SearchForFolder Error: " + ex.Message);
            }
        }

        /// <summary>
        /// Same find-or-create flow as SearchForFolder but for physical files; file_series_id and
        /// file_number are only used when a new file is created.
        /// </summary>
        public async Task<(bool success, string? content_id, string? error_message)> SearchForPhysicalFile(CreateParentFileOptions parent_options, string parent_id, string? file_series_id, string? file_number)
        {
            try
            {
                _logger.LogDebug("Getting file type name from id: " + parent_options.TypeId);
                var type_definition = await _typeDefinitionRepository.GetDefinitionById(parent_options.TypeId).ConfigureAwait(false);
                if (type_definition is null)
                {
                    return (false, null, "Unable to get file type name from id");
                }

                IList<ResponseFile>? matching_files = null;
                // With no custom SearchCondition the search is by FileName, using the same
                // "begins" query and 50-hit limit as the folder search.
                if (parent_options.SearchCondition == null)
                {
                    var search_conditions = new SearchConditions();
                    search_conditions.And(new SearchCondition("name", "begins", parent_options.FileName));
                    _logger.LogInformation("Searching for file by name. FileTypeName={TypeName}", type_definition);
                    matching_files = await SearchObjects<ResponseFile>(type_definition.Name, search_conditions, 50).ConfigureAwait(false);
                    // A null result list is reported as a search error here, before the exact-name
                    // filter would be applied to it.
                    if (matching_files == null)
                    {
                        return (false, null, "Search returned an error");
                    }
                    // Keeps only files whose whole name equals FileName ignoring case, so "Case
                    // 12" is dropped when FileName is "Case 1".
                    matching_files = matching_files.Where(f => string.Equals(f.Name, parent_options.FileName, StringComparison.InvariantCultureIgnoreCase)).ToList();
                }
                else
                {
                    var search_conditions = new SearchConditions();
                    search_conditions.And(parent_options.SearchCondition);
                    _logger.LogInformation("Searching for file by field. FileTypeName={TypeName}", type_definition);
                    matching_files = await SearchObjects<ResponseFile>(type_definition.Name, search_conditions, 50).ConfigureAwait(false);
                    if (matching_files == null)
                    {
                        return (false, null, "Search returned an error");
                    }
                }

                if (matching_files != null && matching_files.Any())
                {
                    // Like the folder search, the first exact-name or condition hit is
                    // taken.
                    var match = matching_files[0];
                    _logger.LogInformation($"Returning file '{match.Name}' ({match.Id})");
                    return (true, match.Id, null);
                }
                else if (CreateMissingFilesOrFolders)
                {
                    // ObjectType is set from the options' TypeId, ContentFrom is the local time at
                    // creation, and the file is created directly in the Completed state.
                    var create_file_request = new RequestFile
                    {
                        ObjectType = parent_options.TypeId,
                        Name = parent_options.FileName,
                        ContentFrom = DateTime.Now,
                        CreationState = FileCreationState.Completed,
                        HomeLocation = parent_options.HomeLocationId,
                        ParentId = parent_id,
                        FileNumber = file_number.NullIfEmpty(),
                        FileSeries = file_series_id.NullIfEmpty()
                    };

                    if (parent_options.CatalogueFieldValues != null)
                    {
                        create_file_request.Catalogues = await BuildCatalogueRequestsFromFieldValues(parent_options.CatalogueFieldValues).ConfigureAwait(false);
                    }

                    _logger.LogInformation("Creating new file '{FileName}' in parent folder {ParentId}", create_file_request.Name, parent_id);
                    // The Id of the newly posted file is returned as the content id, so the caller
                    // cannot tell a found file from a created one.
                    var new_file = await _objectiveClient.PostFilesAsync(create_file_request).ConfigureAwait(false);
                    return (true, new_file.Id, null);
                }
                else
                {
                    return (false, null, "Search for file returned no matches");
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
                return (false, null, "SearchForPhysicalFile Error: " + ex.Message);
            }
        }

        /// <summary>Build a collection of catalogue requests using the provided field values. These requests can be added to a folder/file request before it is sent to the server.</summary>
        /// <remarks>Used for catalogue fields which are set on the physical file upon creation.</remarks>
        private async Task<List<RequestCatalogue>> BuildCatalogueRequestsFromFieldValues(IReadOnlyList<CatalogueFieldValue> field_values)
        {
            // Keyed by CatalogueId so that several field values for the same catalogue end up in
            // one RequestCatalogue rather than one per value.
            var catalogue_requests = new Dictionary<string, RequestCatalogue>();

            foreach (var field_value in field_values)
            {
                // Create a catalogue request if it does not already exist
                if (!catalogue_requests.TryGetValue(field_value.CatalogueId, out var catalogue_request))
                {
                    catalogue_request = new RequestCatalogue
                    {
                        Id = field_value.CatalogueId,
                        Fields = []
                    };
                    catalogue_requests.Add(field_value.CatalogueId, catalogue_request);
                }

                // Look up the details of the catalogue being updated so we can get the field id by its name
                var catalogue_definition = await _catalogueRepository.GetCatalogueById(field_value.CatalogueId).ConfigureAwait(false);
                // Field names are matched ignoring case under the current culture; an unknown name
                // throws, which aborts the whole build and so the creation that asked for it.
                var field_view = catalogue_definition.FieldViews.FirstOrDefault(f => string.Equals(f.Name, field_value.FieldName, StringComparison.CurrentCultureIgnoreCase)) ??
                                 throw new Exception($"Could not find field by name '{field_value.FieldName}'. CatalogueId={catalogue_definition.Id}");
                _logger.LogDebug("Found field '{Name}': Id={Id}", field_view.Name, field_view.Field.Id);

                // Add the field as a request to the corresponding catalogue
                catalogue_request.Fields.Add(new RequestField
                {
                    Id = field_view.Field.Id,
                    Values =
                    [
                        new RequestFieldValue
                        {
                            Value = field_value.FieldValue
                        }
                    ]
                });
            }

            // Take values for catalogue A fields X and Y and catalogue B field Z: this returns two
            // catalogue requests, A with two fields and B with one.
            return [.. catalogue_requests.Values];
        }

        /// <summary>Find a child folder or file by name in a folder or file container.</summary>
        /// <remarks>Use to find a folder/file below the batch or another folder/file.</remarks>
        private async Task<TChild?> FindChildOfTypeByNameInContainer<TChild>(string parent_id, string search_for_name, CancellationToken cancellation_token) where TChild : ResponseHierarchyObject
        {
            // The container kind is worked out from the shape of the Id itself, with no request to
            // the server.
            var parent_type = ObjectiveHelper.GetObjectTypeFromObjectId(parent_id);
            // Only folders and files can hold children; any other type throws ArgumentException,
            // which the public callers catch and report as a failure.
            ConfiguredCancelableAsyncEnumerable<IPageResult<IList<ResponseRef>>> objects = parent_type switch
            {
                ObjectTypeEnum.ObjectTypeFolder => _objectiveClient.GetFolderChildren(parent_id, 50).WithCancellation(cancellation_token),
                ObjectTypeEnum.ObjectTypeFile => _objectiveClient.GetFileChildren(parent_id, 50).WithCancellation(cancellation_token),
                _ => throw new ArgumentException($"Parent container must be of type folder or file. Id={parent_id} Type={parent_type}")
            };

            // Children are fetched lazily in pages of 50, and returning on a match stops the
            // enumeration, so later pages are never requested.
            await foreach (var page in objects.ConfigureAwait(false))
            {
                // Find the first folder or file with matching name
                foreach (var child in page.Content.OfType<TChild>())
                {
                    if (string.Equals(child.Name, search_for_name, StringComparison.InvariantCultureIgnoreCase))
                    {
                        return child;
                    }
                }
            }

            // Null means no direct child of the requested type has the name; deeper descendants
            // are not searched.
            return null;
        }

        /// <summary>Get an Id for a child folder by name, optionally create the folder if it not found and it is enabled in the connector settings (CreateFolderIfMissing = true).</summary>
        /// <remarks>Use to find or create a folder below the batch or another folder.</remarks>
        public async Task<(bool success, string? child_folder_id, string? error_message)> GetOrCreateFolderByNameInContainer(CreateSubFolderOptions folder_options, string parent_folder_id, CancellationToken cancellation_token)
        {
            try
            {
                // Unlike SearchForFolder, this looks only among the direct children of
                // parent_folder_id and compares whole names ignoring case, with no search query.
                _logger.LogInformation("Checking folder type id '{TypeId}' exists", folder_options.TypeId);
                var folder_definition = await _typeDefinitionRepository.GetDefinitionById(folder_options.TypeId).ConfigureAwait(false);
                if (folder_definition is null)
                {
                    _logger.LogWarning("Folder type definition id is invalid or does not exist");
                    return (false, null, "Folder type definition id is invalid");
                }

                _logger.LogInformation("Checking folder {ParentId} for child folder with name: {ChildName}", parent_folder_id, folder_options.FolderName);
                // Listing the parent's children may throw for a non-folder, non-file Id or on
                // cancellation, and both end up in the catch below.
                var existing_folder = await FindChildOfTypeByNameInContainer<ResponseFolder>(parent_folder_id, folder_options.FolderName, cancellation_token).ConfigureAwait(false);
                if (existing_folder != null)
                {
                    _logger.LogInformation("Found child folder: Id='{Id}', Name='{Name}'", existing_folder.Id, existing_folder.Name);
                    return (true, existing_folder.Id, null);
                }
                else if (CreateMissingFilesOrFolders)
                {
                    // The new folder takes its ObjectType from the resolved definition's Id and is
                    // placed directly under parent_folder_id.
                    var request_folder = new RequestFolder
                    {
                        Name = folder_options.FolderName,
                        ObjectType = folder_definition.Id,
                        ParentId = parent_folder_id
                    };

                    if (folder_options.CatalogueFieldValues != null)
                    {
                        request_folder.Catalogues = await BuildCatalogueRequestsFromFieldValues(folder_options.CatalogueFieldValues).ConfigureAwait(false);
                    }

                    _logger.LogInformation("Creating folder '{FolderName}' in parent folder {ParentId}", folder_options.FolderName, parent_folder_id);
                    var new_folder = await _objectiveClient.PostFoldersAsync(request_folder).ConfigureAwait(false);
                    return (true, new_folder.Id, null);
                }
                else
                {
                    _logger.LogWarning("Search for sub folder returned no matches");
                    return (false, null, "Search for sub folder returned no matches");
                }
            }
            catch (Exception ex)
            {
                // Errors are logged as warnings here, and the raw exception message is returned
                // without a method prefix.
                _logger.LogWarning(ex, ex.ToString());
                return (false, null, ex.Message);
            }
        }

        /// <summary>Get an Id for a child file by name, optionally create the file if it is not found and it is enabled in the connector settings (CreateFolderIfMissing = true).</summary>
        /// <remarks>Use to find or create a file beneath the batch or another folder.</remarks>
        public async Task<(bool success, string? child_file_id, string? error_message)> GetOrCreatePhysicalFileByNameOnContainer(string parent_folder_id, string? file_series_id, CreateSubFileOptions create_options, CancellationToken cancellation_token)
        {
            try
            {
                // Same flow as GetOrCreateFolderByNameInContainer, but it matches child files and
                // creates a physical file when allowed.
                _logger.LogInformation("Checking file type id '{TypeId}' exists", create_options.TypeId);
                var file_definition = await _typeDefinitionRepository.GetDefinitionById(create_options.TypeId).ConfigureAwait(false);
                if (file_definition is null)
                {
                    _logger.LogWarning("File type definition id is invalid or does not exist");
                    return (false, null, "File type definition id is invalid");
                }

                _logger.LogInformation("Checking folder {ParentId} for child file with name: {ChildName}", parent_folder_id, create_options.FileName);
                // Despite the parameter name, parent_folder_id may also be a file Id, since the
                // child lookup accepts either container kind.
                var existing_file = await FindChildOfTypeByNameInContainer<ResponseFile>(parent_folder_id, create_options.FileName, cancellation_token).ConfigureAwait(false);
                if (existing_file != null)
                {
                    _logger.LogInformation("Found child file: Id='{Id}', Name='{Name}'", existing_file.Id, existing_file.Name);
                    return (true, existing_file.Id, null);
                }
                else if (CreateMissingFilesOrFolders)
                {
                    // Compared with SearchForPhysicalFile, this request also carries the disposal
                    // schedule and primary keyword, and takes the file number from the options
                    // rather than a parameter.
                    var request_file = new RequestFile
                    {
                        ObjectType = create_options.TypeId,
                        Name = create_options.FileName,
                        ContentFrom = DateTime.Now,
                        CreationState = FileCreationState.Completed,
                        HomeLocation = create_options.HomeLocationId,
                        ParentId = parent_folder_id,
                        FileNumber = create_options.FileNumber.NullIfEmpty(),
                        FileSeries = file_series_id.NullIfEmpty(),
                        DisposalSchedule = create_options.DisposalSchedule.NullIfEmpty(),
                        PrimaryKeyword = create_options.PrimaryKeyword.NullIfEmpty()
                    };

                    if (create_options.CatalogueFieldValues != null)
                    {
                        request_file.Catalogues = await BuildCatalogueRequestsFromFieldValues(create_options.CatalogueFieldValues).ConfigureAwait(false);
                    }

                    _logger.LogInformation("Creating file {FileName} in parent folder {ParentId}", create_options.FileName, parent_folder_id);
                    // The created file's Id is returned exactly as a found file's would be.
                    var new_file = await _objectiveClient.PostFilesAsync(request_file).ConfigureAwait(false);
                    return (true, new_file.Id, null);
                }
                else
                {
                    _logger.LogWarning("Search for sub file returned no matches");
                    return (false, null, "Search for sub file returned no matches");
                }
            }
            catch (Exception ex)
            {
                _logger.LogWarning(ex, ex.ToString());
                return (false, null, ex.Message);
            }
        }

        /// <summary>
        /// Runs an advanced search for one object type and a metadata query, then gathers the hits
        /// from every returned page into one list.
        /// </summary>
        private async Task<IList<TEntity>> SearchObjects<TEntity>(string search_object_type, SearchConditions search_conditions, int max_search_results) where TEntity : ResponseRef
        {
            // The options are built asynchronously from the type name, the query string and the
            // result limit before the search is posted.
            var options = await new SearchOptionsBuilder(_logger, _objectiveClient)
                .SetObjectTypes(search_object_type)
                .SetMetadataQuery(search_conditions.GetQueryString())
                .SetMaxResults(max_search_results)
                .BuildAsync()
                .ConfigureAwait(false);

            // Search for all objects that match the specified parameters
            var search_result_pages = _objectiveClient.AdvancedSearch.PostPaginatedAsync(options, 50);

            // Add all resulting objects from all pages of the search result to our list
            var result_items = new List<TEntity>();

            // Every page is consumed before returning, so callers get the complete hit list in the
            // order the server returned it.
            await foreach (var page in search_result_pages.ConfigureAwait(false))
            {
                // Process all objects on the page of results
                var search_results = page.Content;
                // A page whose content or hit list is missing counts as zero hits and adds
                // nothing.
                var item_count = search_results?.Hits?.Count() ?? 0;
                _logger.LogInformation("Search returned {ItemCount} results. TotalCount={TotalCount}", item_count, search_results.HitCount);
                if (item_count > 0)
                {
                    foreach (var hit in search_results.Hits)
                    {
                        // Each hit is cast to the requested type; a hit of another type throws
                        // InvalidCastException, which the calling public method turns into a
                        // failure tuple.
                        result_items.Add((TEntity)hit.Result);
                    }
                }
            }

            return result_items;
        }
    }
}
