/*
 * Finds the container and name under which an uploaded document should be stored. Execute first
 * searches for the one open file whose catalogue and transaction reference match. It then walks
 * down that file's children along the document type's default sub-folder path. Finally it asks a
 * DocumentNameFormatter to build the name for that container. Any step that finds nothing, or
 * finds more than one file, throws. That ends the whole call without a partial result.
 */
using PriraTor.ObjectiveEcmApi;
using PriraTor.ObjectiveEcmApi.Extensions;
using PriraTor.ObjectiveEcmApi.Models.Responses;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Ralrotro.Upload;

internal class RalrotroFileDistribution
{
    public const string SCANNER_BATCH_NAME = "DMB";
    private readonly ILogger _logger;
    private readonly EcmHttpClient _client;
    private readonly TypeDefinitionRepository _typeDefinitionRepository;

    public RalrotroFileDistribution(
        ILogger logger,
        EcmHttpClient client,
        TypeDefinitionRepository type_definition_repository
    )
    {
        _logger = logger;
        _client = client;
        _typeDefinitionRepository = type_definition_repository;
    }


    /// <summary>
    /// Returns the resolved parent container, either the file itself or its deepest sub-folder,
    /// together with the document name generated for it.
    /// </summary>
    public async Task<(ResponseRef, string)> Execute(
        RalrotroFileDistributionOptions options,
        CancellationToken cancellation_token
    )
    {
        _logger.LogInformation(
            "Search for file by transaction reference '{TransactionReference}'",
            options.TransactionReference
        );
        // Note: `TransactionReference` "Document Number" on an RALROTRO File.
        // Is a mandatory field, so indexing of this value should be possible.
        var file_ref = await FindFileByTransactionReference(
                options.DocumentType.DefaultFileType,
                options.TransactionReference,
                cancellation_token
            )
            .ConfigureAwait(false);
        _logger.LogInformation("RALROTRO File ID = {FileId}", file_ref.Id);

        // The folder walk must follow the file search because it starts from the file found there.
        var parent_ref = await GetFileSubFolderOrSelf(file_ref, options.DocumentType, cancellation_token)
            .ConfigureAwait(false);

        // Step 3. Generate the document name based on the naming format.
        var naming_format_parameters = new DocumentNameFormatArguments
        {
            FreeText = options.DocumentNameFreeText,
            TransactionReference = options.TransactionReference
        };
        // The formatter is built for the resolved container, not the file, so any naming that
        // depends on the parent uses the final sub-folder.
        var namer = new DocumentNameFormatter(
            _logger,
            _client,
            parent_ref,
            options.DocumentType
        );
        var document_name = await namer.Format(naming_format_parameters, cancellation_token)
            .ConfigureAwait(false);

        return (parent_ref, document_name);
    }

    /// <summary>
    ///     Search by Transaction Reference over the default File Type for a
    ///     specified document type.
    /// </summary>
    /// <param name="file_catalogue_id">[Required] catalogue/identifier of RALROTRO File for document type.</param>
    /// <param name="transaction_reference">[Required] transaction reference found in RALROTRO contract search.</param>
    private async Task<ResponseRef> FindFileByTransactionReference(
        string file_catalogue_id,
        string transaction_reference,
        CancellationToken cancellation_token
    )
    {
        var file_type = await _typeDefinitionRepository.GetDefinitionByName("file")
            .ConfigureAwait(false);

        // Both values sit inside double-quoted terms of the metadata query, which is why
        // QueryValue rejects quotes. Only files whose date closed is blank are matched. Two
        // results are enough to tell a single match from several.
        var search_options = await new SearchOptionsBuilder(_logger, _client)
            .SetObjectTypes([file_type])
            .SetMetadataQuery($"\"catalogue\" \"is\" \"{QueryValue(file_catalogue_id, nameof(file_catalogue_id))}\" and \"Transaction Reference\" \"is exactly\" \"{QueryValue(transaction_reference, nameof(transaction_reference))}\" and \"date closed\" \"is blank\" \"\"")
            .SetMaxResults(2)
            .BuildAsync()
            .ConfigureAwait(false);

        var results = await _client.AdvancedSearch.PostAsync(search_options, cancellation_token)
            .ConfigureAwait(false);
        _logger.LogInformation("File search returned {Count} hits", results.HitCount);

        // A missing file and an ambiguous match both fail rather than guess a target.
        if (results.HitCount == 0)
        {
            throw new Exception("Could not find RALROTRO file with number '" + transaction_reference + "'");
        }

        if (results.HitCount > 1)
        {
            throw new Exception("Found more than 1 RALROTRO file with number '" + transaction_reference + "'");
        }

        return results.Hits[0].Result;
    }

    private static string QueryValue(string value, string parameter_name)
    {
        // A quote would end the quoted term early and change the meaning of the query. Such values
        // are refused, and other values are returned unchanged.
        if (value.Contains('"'))
        {
            throw new ArgumentException("Value must not contain a double quote character.", parameter_name);
        }

        return value;
    }

    private async Task<ResponseRef> GetFileSubFolderOrSelf(
        ResponseRef file,
        DocumentType document_type,
        CancellationToken cancellation_token
    )
    {
        _logger.LogInformation("DefaultFileSubFolder = {SubFolder}", document_type.DefaultFileSubFolder);
        // The path is split on backslashes and empty segments are dropped. So "Letters\\Incoming"
        // descends two levels, and a leading or doubled backslash adds no level. A null or empty
        // path leaves the file itself as the target.
        var default_file_sub_folder = document_type.DefaultFileSubFolder?
            .Split('\\', StringSplitOptions.RemoveEmptyEntries)
            ?? [];

        if (!default_file_sub_folder.Any())
        {
            return file;
        }

        var parent = file;
        foreach (var sub_folder_name in default_file_sub_folder)
        {
            _logger.LogInformation(
                "Searching for sub folder with name '{Name}'. ParentId={ParentId}",
                sub_folder_name,
                parent.Id
            );
            var child_folder = await FindChildByName(parent, sub_folder_name, cancellation_token)
                .ConfigureAwait(false);
            _logger.LogInformation("Found sub folder: Id={Id} Type={Type}", child_folder.Id, child_folder.Type);
            // Each segment is searched inside the folder found for the previous one. If any level
            // is missing, FindChildByName throws and the walk stops.
            parent = child_folder;
        }

        return parent;
    }

    private async Task<ResponseRef> FindChildByName(
        ResponseRef parent,
        string search_for_name,
        CancellationToken cancellation_token
    )
    {
        // Folders and files list their children through different calls. Either way, children are
        // read in pages of 50. Any other container type is rejected before anything is fetched.
        var foreach_children = parent switch
        {
            ResponseFolder => _client.GetFolderChildren(parent.Id, 50)
                .WithCancellation(cancellation_token)
                .ConfigureAwait(false),
            ResponseFile => _client.GetFileChildren(parent.Id, 50)
                .WithCancellation(cancellation_token)
                .ConfigureAwait(false),
            _ => throw new ArgumentException($"Parent container must be of type folder or file. Id={parent.Id} Type={parent.Type}")
        };


        await foreach (var children in foreach_children)
        {
            foreach (var child_ref in children.Content.Cast<ResponseRef>())
            {
                var child_name = child_ref.GetName();
                // Names are compared ignoring case under the current culture, and the first match
                // in listing order wins. Later pages are not fetched once a match is found.
                if (string.Equals(child_name, search_for_name, StringComparison.CurrentCultureIgnoreCase))
                {
                    return child_ref;
                }
            }
        }

        throw new Exception($"Could not find child folder with name '{search_for_name}'. ParentId={parent.Id}");
    }
}
