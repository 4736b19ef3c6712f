/*
 * Loads scanner batch objects from the ECM service by id or by exact name, and turns them into
 * ScannerBatch models. Both paths share EXPAND_FIELDS and ConvertResponseObject. Name searches
 * resolve the "Scanner Batch" type definition first and then send one advanced search capped at
 * two results. The converter needs four named catalogue fields. It reads the document type lists
 * in two different ways: one field as multiple values, the other as a comma-separated string.
 */
using PriraTor.Connectors.ObjectiveWebTalkPlus.Ralrotro.Exceptions;
using PriraTor.ObjectiveEcmApi;
using PriraTor.ObjectiveEcmApi.Models;
using PriraTor.ObjectiveEcmApi.Models.Responses;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Ralrotro.Repositories;

internal class ScannerBatchRepository : IScannerBatchRepository
{
    /// <summary>
    /// Type definition name that restricts FindByName to scanner batch objects.
    /// </summary>
    private const string SCANNER_BATCH_TYPE_NAME = "Scanner Batch";
    /// <summary>
    /// Expands catalogue field values and the current user's privileges. ConvertResponseObject
    /// relies on both.
    /// </summary>
    private readonly string[] EXPAND_FIELDS =
    [
        "fields",
        "fields.fieldValues.field",
        "security",
        "security.currentUserPrivileges"
    ];

    private readonly ILogger _logger;
    private readonly EcmHttpClient _client;
    private readonly TypeDefinitionRepository _typeDefinitionRepository;


    public ScannerBatchRepository(ILogger logger, EcmHttpClient client, TypeDefinitionRepository type_definition_repository)
    {
        _logger = logger;
        _client = client;
        _typeDefinitionRepository = type_definition_repository;
    }


    public async Task<ScannerBatch> GetById(string id)
    {
        // The response is cast to ResponseElectronicObject, and conversion throws if required
        // catalogue data is missing.
        var scanner_batch = await _client.GetObjectByIdAsync(id, new PriraTor.ObjectiveEcmApi.Params.GetResourceOptions {Expand = EXPAND_FIELDS})
            .ConfigureAwait(false);
        return ConvertResponseObject(scanner_batch.CastTo<ResponseElectronicObject>());
    }


    /// <summary>
    /// A cap of two results lets callers tell a unique name from a duplicated one. No hits, or a
    /// null Hits list, gives an empty array.
    /// </summary>
    public async Task<IReadOnlyList<ScannerBatch>> FindByName(string name)
    {
        var type_definition = await _typeDefinitionRepository.GetDefinitionByName(SCANNER_BATCH_TYPE_NAME).ConfigureAwait(false);

        var search_options = await new SearchOptionsBuilder(_logger, _client)
            .SetExpandFields(EXPAND_FIELDS)
            .SetObjectTypes([type_definition])
            .SetMetadataQuery($"name \"is exactly\" \"{name}\"")
            .SetMaxResults(2)
            .BuildAsync()
            .ConfigureAwait(false);

        var search_page = await _client.AdvancedSearch.PostAsync(search_options).ConfigureAwait(false);

        return search_page.Hits?.Select(ConvertSearchHit).ToArray() ?? Array.Empty<ScannerBatch>();
    }


    private static ScannerBatch ConvertSearchHit(SearchHit search_hit)
    {
        return ConvertResponseObject(search_hit.Result.CastTo<ResponseElectronicObject>());
    }


    /// <summary>
    /// Any missing catalogue value or any of the four required fields raises an exception naming
    /// the object and the field.
    /// </summary>
    private static ScannerBatch ConvertResponseObject(ResponseElectronicObject electronic_object)
    {
        var type_catalogue_value = electronic_object.FindTypeCatalogueValue() ??
                                   throw new TypeCatalogueValueNotFoundException(electronic_object);

        // All four fields must exist even if they are empty. A missing field throws, while an
        // empty one gives null, false or an empty array.
        var is_disabled_field_value = type_catalogue_value.FindFieldValueByName("Is Disabled") ??
                                      throw new CatalogueFieldValueNotFoundException(electronic_object, "Is Disabled");

        var managed_by_field_value = type_catalogue_value.FindFieldValueByName("Managed By") ??
                                     throw new CatalogueFieldValueNotFoundException(electronic_object, "Managed By");

        var document_types_field_value = type_catalogue_value.FindFieldValueByName("Document Types") ??
                                         throw new CatalogueFieldValueNotFoundException(electronic_object, "Document Types");

        var additional_document_types_field_value = type_catalogue_value.FindFieldValueByName("Additional Document Types") ??
                                                    throw new CatalogueFieldValueNotFoundException(electronic_object, "Additional Document Types");

        var user_privilege = electronic_object.Security.CastTo<ResponseSecurityDetails>().CurrentUserPrivileges.CastTo<ResponsePrivilege>();


        return new ScannerBatch
        {
            Id = electronic_object.Id,
            Name = electronic_object.Name,
            IsDisabled = is_disabled_field_value.Values.FirstOrDefault()?.Value == "Y",
            ManagedBy = managed_by_field_value.Values.FirstOrDefault()?.Value,
            DocumentTypes = document_types_field_value.Values.Select(v => v.Value).ToArray(),
            AdditionalDocTypes = additional_document_types_field_value.Values.FirstOrDefault()?.Value?.Split(',', StringSplitOptions.RemoveEmptyEntries) ?? Array.Empty<string>(),
            CanUserSee = user_privilege.CanSee
        };
    }
}
