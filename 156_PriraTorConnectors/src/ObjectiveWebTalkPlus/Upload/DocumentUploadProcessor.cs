/*
 * Resolves the container a document is uploaded into and performs post-upload steps on the ECM
 * server: adding aliases, writing an OBR reference file, starting a workflow slip and building
 * catalogue field values. FindOrCreateParentContainer narrows a single parent id step by step.
 * Each stage searches or creates inside the container found by the stage before it, and the method
 * stops at the first failure. Aliases, OBR files and workflow slips report failures as
 * UploadResult values, with unauthorised API responses kept apart from other errors. The two
 * catalogue builders share one formatter chain (inherit from parent, then inherit from user, then
 * plain formatting) and differ in which object is inherited from and how fields are resolved.
 */
using System.Linq;
using PriraTor.Connectors.ObjectiveWebTalkPlus.Client.Actions;
using PriraTor.Connectors.Shared.Core.IO;
using PriraTor.Connectors.Shared.Core.IO.Windows;
using PriraTor.ObjectiveEcmApi;
using PriraTor.ObjectiveEcmApi.Models.Requests;
using PriraTor.ObjectiveEcmApi.Models.Options;
using PriraTor.ObjectiveEcmApi.Models.Responses;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Upload;

internal class DocumentUploadProcessor
{
    private readonly ILogger _logger;
    /// <summary>
    /// Shared by every server call in this class, and handed to the search builder, value providers
    /// and formatters that are created per call.
    /// </summary>
    private readonly EcmHttpClient    _objectiveClient;
    private readonly CatalogueRepository _catalogueRepository;
    private readonly TargetContainerResolver _targetContainerResolver;

    public DocumentUploadProcessor(ILogger logger, EcmHttpClient objective_client, CatalogueRepository catalogue_repository, TargetContainerResolver target_container_resolver)
    {
        _logger     = logger;
        _objectiveClient = objective_client;
        _catalogueRepository = catalogue_repository;
        _targetContainerResolver = target_container_resolver;
    }

    /// <summary>
    /// Returns the id of the container to upload into. It starts from ParentId and looks the parent
    /// up by FileNumber only when ParentId is null or empty. It then applies ParentFolder,
    /// ParentFile, SubFolders, SubFile and SubFileFolder in that order, resolving each inside the
    /// current parent_id and replacing it. If no option is set, the result is ParentId as given,
    /// even when empty. Exceptions from the lookups are not caught here.
    /// </summary>
    public async Task<UploadResult<string>> FindOrCreateParentContainer(ParentContainerOptions options, CancellationToken cancellation_token)
    {
        string parent_id =options.ParentId;

        // Get parent using 'File Number' field
        if (string.IsNullOrEmpty(parent_id) && !string.IsNullOrEmpty(options.FileNumber))
        {
            this._logger.LogInformation("Getting File ID using File Number {FileNumber}", options.FileNumber);

            // GetFileByNumber returns null when the search has no hits, and that null becomes the
            // error result below.
            var file_info = await this.GetFileByNumber(options.FileNumber, cancellation_token).ConfigureAwait(false);

            if (file_info != null)
            {
                parent_id = file_info.Id;
            }
            else
            {
                return UploadResult.Error("Unable to locate parent file using number " + options.FileNumber);
            }
        }


        // If a 'Parent Folder' is specified - see if the folder exists and use that folder instead
        if (options.ParentFolder != null)
        {
            var (success, new_parent, error_message) = await _targetContainerResolver.SearchForFolder(options.ParentFolder, parent_id).ConfigureAwait(false);

            if (success)
            {
                parent_id = new_parent;
            }
            else
            {
                return UploadResult.Error("Search For Folder Failed: " + error_message);
            }
        }

        // If a 'Parent File' is specified - see if the folder exists and use that folder instead
        if (options.ParentFile != null)
        {
            // FileNumber is passed here even when ParentId was supplied and the number lookup
            // above was skipped.
            var (success, new_parent, error_message) = await _targetContainerResolver.SearchForPhysicalFile(options.ParentFile, parent_id, options.FileSeriesId, options.FileNumber).ConfigureAwait(false);

            if (success)
            {
                parent_id = new_parent;
            }
            else
            {
                return UploadResult.Error("Search For File Failed: " + error_message);
            }
        }

        // Create sub-folders
        if (options.SubFolders?.Any() == true)
        {
            // Folders nest, each found or created inside the previous one. For SubFolders [A, B],
            // A goes in the current parent and B inside A, and B's id is carried on. A failure at
            // B still leaves A in place and returns an error.
            foreach (CreateSubFolderOptions next_folder in options.SubFolders)
            {
                var (success, new_folder_id, error_message) = await _targetContainerResolver.GetOrCreateFolderByNameInContainer(next_folder, parent_id, cancellation_token).ConfigureAwait(false);

                if (success)
                {
                    parent_id = new_folder_id;
                }
                else
                {
                    return UploadResult.Error("Create sub folder failed - " + error_message);
                }
            }
        }

        // Create sub-file
        if (options.SubFile != null)
        {
            _logger.LogInformation("Processing 'Create Sub File' field value");

            // The sub-file is found or created under the current parent using FileSeriesId, and
            // its id becomes the new parent.
            var (success, new_folder_id, error_message) = await _targetContainerResolver.GetOrCreatePhysicalFileByNameOnContainer(parent_id, options.FileSeriesId, options.SubFile, cancellation_token).ConfigureAwait(false);

            if (success)
            {
                parent_id = new_folder_id;
            }
            else
            {
                return UploadResult.Error("Create sub file failed - " + error_message);
            }

            // SubFileFolder is only considered when SubFile is set, and it is placed inside the
            // sub-file just resolved.
            if (options.SubFileFolder != null)
            {
                var (sub_success, new_sub_folder_id, sub_error_message) = await _targetContainerResolver.GetOrCreateFolderByNameInContainer(options.SubFileFolder, parent_id, cancellation_token).ConfigureAwait(false);

                if (sub_success)
                {
                    parent_id = new_sub_folder_id;
                }
                else
                {
                    // By this point parent_id already holds the sub-file's id, so the message
                    // names the file the folder was meant to go in.
                    return UploadResult.Error($"Create sub folder in file '{parent_id}' failed - " + sub_error_message);
                }
            }
        }

        return UploadResult.Success(parent_id);
    }

    /// <summary>
    /// Searches objects of type file whose 'file number' metadata exactly equals file_number,
    /// asking for at most one hit. Returns that hit, or null when HitCount is zero. Search errors
    /// are not caught and reach the caller.
    /// </summary>
    private async Task<ResponseFile> GetFileByNumber(string file_number, CancellationToken cancellation_token)
    {
        string meta_data_query = $"\"file number\" \"is exactly\" \"{file_number}\"";

        var new_search_options = await new SearchOptionsBuilder(_logger, _objectiveClient).SetObjectTypes(new[] { "file" }).SetMetadataQuery(meta_data_query).SetMaxResults(1).BuildAsync().ConfigureAwait(false);

        var search_results = await _objectiveClient.AdvancedSearch.PostAsync(new_search_options, cancellation_token).ConfigureAwait(false);

        if (search_results.HitCount > 0)
        {
            // Only the first hit is read, and its Result is cast to ResponseFile; a result of
            // another type would throw InvalidCastException.
            return (ResponseFile)search_results.Hits[0].Result;
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Adds an alias of the document to each folder in list order and returns Success when all
    /// succeed, including for an empty list. The first failure stops the loop and returns that
    /// result with its message prefixed. The `with` copy keeps the status, so an unauthorised
    /// failure stays Unauthorised. Aliases already made in earlier folders are not removed.
    /// </summary>
    public async Task<UploadResult> CreateAliases(string new_document_id, IReadOnlyList<string> alias_folder_ids, string alias_name, CancellationToken cancellation_token)
    {
        foreach (var folder_id in alias_folder_ids)
        {
            var result = await AddAlias(new_document_id, folder_id, alias_name, cancellation_token).ConfigureAwait(false);


            if (result.Status == UploadResultStatus.Success)
            {
                var new_alias = result.Value;

                _logger.LogInformation("Alias '{AliasName}' successfully created in folder {FolderId}. Alias ID: {AliasId}", new_alias.Name, folder_id, new_alias.Id);
            }
            else
            {
                return result with { ErrorMessage = "Add alias failed. Error = " + result.ErrorMessage };
            }
        }

        return UploadResult.Success();
    }

    /// <summary>
    /// Creates an alias of object_id in parent_folder_id, then renames it when alias_name is
    /// non-empty. Any exception becomes a failed result: 401 maps to Unauthorised and everything
    /// else to Error. This includes a failed rename after the alias already exists.
    /// </summary>
    private async Task<UploadResult<ResponseAlias>> AddAlias(string object_id, string parent_folder_id, string alias_name, CancellationToken cancellation_token)
    {
        try
        {
            var request = new RequestAlias { OriginalId= object_id, ParentId = parent_folder_id };

            var new_alias = await _objectiveClient.PostAliasesAsync(request).ConfigureAwait(false);

            if (!string.IsNullOrEmpty(alias_name))
            {
                var new_name = new RequestRename { Name = alias_name };

                await _objectiveClient.PutAliasesNameByIdAsync(new_alias.Id, new_name).ConfigureAwait(false);
            }

            return UploadResult.Success(new_alias);
        }
        catch (ApiException ex) when (ex.StatusCode == System.Net.HttpStatusCode.Unauthorized)
        {
            this._logger.LogWarning(ex, ex.ToString());
            return UploadResult.Unauthorised(ex.Message);
        }
        catch (Exception ex)
        {
            this._logger.LogWarning(ex, ex.ToString());
            return UploadResult.Error(ex.Message);
        }
    }

    /// <summary>
    /// Writes the bulk reference (OBR) content for one object into output_directory, creating the
    /// directory first if it is missing. The extension of output_filename is replaced, so
    /// 'report.pdf' and 'report' both become 'report.obr'. File.Create overwrites an existing file
    /// of that name. Directory creation logs through the logger argument; everything else uses the
    /// instance logger.
    /// </summary>
    public async Task<UploadResult> CreateObrFile(string new_document_id, string output_directory, string output_filename, CancellationToken cancellation_token, ILogger logger)
    {
        if (!Directory.Exists(output_directory))
        {
            _logger.LogInformation("Creating directory '{Directory}'", output_directory);

            var result = DirectoryUtil.Create(output_directory, logger);

            if (result != FileSystemResult.Success)
            {
                return UploadResult.Error($"Create directory '{output_directory}' failed. Result={result}");
            }
        }

        string full_filename = Path.Combine(output_directory, Path.ChangeExtension(output_filename, "obr"));

        this._logger.LogInformation("Open file stream '{FilePath}' to write OBR contents", full_filename);

        // The file is opened before the try block, so a failure to create it throws to the caller
        // instead of returning a result. The using declaration closes the stream when the method
        // returns.
        using var file_stream = File.Create(full_filename);

        try
        {
            this._logger.LogInformation("Generating OBR content for object {ObjectId}", new_document_id);

            var opts = new GetBulkReferencesOptions() { ObjectIds = [new_document_id] };
            // The response body is written straight into file_stream.
            await this._objectiveClient.GetBulkReferencesAsync(opts, file_stream, cancellation_token).ConfigureAwait(false);

            return UploadResult.Success();
        }
        catch (ApiException ex) when (ex.StatusCode == System.Net.HttpStatusCode.Unauthorized)
        {
            _logger.LogWarning(ex, ex.ToString());
            return UploadResult.Unauthorised("Create OBR failed. Error=" + ex.Message);
        }
        catch (Exception ex)
        {
            // Delete the OBR file...
            _logger.LogWarning(ex, ex.ToString());
            // This runs before the return, so the stream is already marked when the using
            // declaration disposes it.
            new StreamHelper(_logger).SetStreamToBeDeletedOnClose(file_stream);

            return UploadResult.Error("Create OBR failed. Error=" + ex.Message);
        }
    }

    /// <summary>
    /// Starts a workflow slip on the document, using the workflow, comment and optional owner from
    /// create_slip_options. Failures come back as results rather than exceptions, with 401
    /// responses as Unauthorised. A null NamePrefix or Workflow also fails this way, through the
    /// general catch.
    /// </summary>
    public async Task<UploadResult> RunWorkflow(PriraTor.Connectors.ObjectiveWebTalkPlus.Common.CreateWorkflowSlipOptions create_slip_options, string document_id, CancellationToken cancellation_token = default)
    {
        try
        {
            this._logger.LogInformation("Attempting to start workflow slip for document");

            // A prefix starting with NO_NAME, in any case, gives a name of a single space.
            // Otherwise the name is the prefix, then ' Slip ', then the local date as dd/MM/yyyy,
            // where '/' is the current culture's date separator. For example, prefix 'Audit'
            // yields 'Audit Slip ' followed by that date.
            var slip_name = create_slip_options.NamePrefix.StartsWith("NO_NAME", StringComparison.CurrentCultureIgnoreCase) ? " " : $"{create_slip_options.NamePrefix} Slip {DateTime.Now:dd/MM/yyyy}";

            var new_slip = new RequestSlip() { Comment = create_slip_options.Comment, CaseObjectId = document_id, Name = slip_name, OwnerId = create_slip_options.Owner?.Id, WorkflowId = create_slip_options.Workflow.Id };
            await this._objectiveClient.PostWorkflowSlipsAsync(new_slip).ConfigureAwait(false);

            return UploadResult.Success();
        }
        catch (ApiException ex) when (ex.StatusCode == System.Net.HttpStatusCode.Unauthorized)
        {
            this._logger.LogWarning(ex, ex.ToString());

            return UploadResult.Unauthorised("Start workflow failed. Error=" + ex.Message);
        }
        catch (Exception ex)
        {
            this._logger.LogWarning(ex, ex.ToString());
            return UploadResult.Error("Start workflow failed. Error=" + ex.Message);
        }
    }

    /// <summary>
    /// Used for new documents
    /// </summary>
    public Task<IList<RequestCatalogue>> BuildCatalogueFieldValues(string parent_id, IReadOnlyList<IReadOnlyCustomField> custom_fields)
    {
        var manager           = new DocumentCatalogueFieldsManager(_logger, _catalogueRepository);
        var catalogue_resolver = new CatalogueFieldResolver(_logger, _catalogueRepository);

        // Each formatter handles its own INHERIT_FROM_ prefix and hands any other value to its
        // InnerValueFormatter. A value is therefore tried against the parent, then the user, then
        // plain catalogue formatting. For new documents, the parent keywords read from parent_id.
        var value_formatter = new InheritFromParentFieldValueFormatter(_logger, _objectiveClient, parent_id)
        {
            InnerValueFormatter = new InheritFromUserFieldValueFormatter(_logger, _objectiveClient)
            {
                InnerValueFormatter = new CatalogueFieldValueFormatter(_logger)
            }
        };

        // Fields with no catalogue name are resolved by the base CatalogueFieldResolver on this
        // path.
        return manager.BuildCatalogueUpdatesFromCustomFields(custom_fields, catalogue_resolver, false, value_formatter);
    }

    /// <summary>
    /// User on existing documents to perform an index update
    /// </summary>
    public Task<IList<RequestCatalogue>> BuildCatalogueFieldValuesForExistingDocument(string document_id, IReadOnlyList<IReadOnlyCustomField> custom_fields)
    {
        var manager                     = new DocumentCatalogueFieldsManager(_logger, _catalogueRepository);
        var object_values_provider      = new ObjectCatalogueValuesProvider(_logger, _objectiveClient, document_id);
        // For fields with no catalogue name, this resolver searches the catalogues already
        // populated on the document.
        var catalogue_resolver          = new ExistingDocumentCatalogueFieldResolver(_logger, _catalogueRepository, object_values_provider);

        // The parent formatter is given document_id itself. INHERIT_FROM_ values on an existing
        // document therefore read from that document's own catalogue values, not from its
        // container.
        var value_formatter = new InheritFromParentFieldValueFormatter(_logger, _objectiveClient, document_id)
        {
            InnerValueFormatter = new InheritFromUserFieldValueFormatter(_logger, _objectiveClient)
            {
                InnerValueFormatter = new CatalogueFieldValueFormatter(_logger)
            }
        };

        return manager.BuildCatalogueUpdatesFromCustomFields(custom_fields, catalogue_resolver, true, value_formatter);
    }
}
