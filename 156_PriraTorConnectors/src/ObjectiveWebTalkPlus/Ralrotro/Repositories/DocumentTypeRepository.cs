/*
 * Loads document type objects from the ECM service by id or by exact name, and turns them into
 * DocumentType models. Both paths request the same expanded fields and then share
 * ConvertResponseObject. That method reads five named catalogue fields and the current user's
 * CanSee privilege. A name search first resolves the "Document Type" type definition through
 * TypeDefinitionRepository, so that lookup must succeed before any search is sent.
 */
using System.Collections.Generic;
using PriraTor.Connectors.ObjectiveWebTalkPlus.Ralrotro.Exceptions;
using PriraTor.ObjectiveEcmApi;
using PriraTor.ObjectiveEcmApi.Models;
using PriraTor.ObjectiveEcmApi.Models.Responses;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Ralrotro.Repositories;

internal class DocumentTypeRepository : IDocumentTypeRepository
{
    /// <summary>
    /// Name of the type definition that limits name searches to document type objects.
    /// </summary>
    private const string DOCUMENT_TYPE_TYPE_NAME = "Document Type";
    /// <summary>
    /// These expansions return the catalogue field values and the security privileges that
    /// ConvertResponseObject reads. Dropping one leaves data missing for the conversion.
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


    public DocumentTypeRepository(ILogger logger, EcmHttpClient client, TypeDefinitionRepository type_definition_repository)
    {
        _logger = logger;
        _client = client;
        _typeDefinitionRepository = type_definition_repository;
    }


    public async Task<DocumentType> GetById(string id)
    {
        // The fetched object is cast to ResponseElectronicObject before conversion. Conversion
        // throws if the catalogue value or a required field is missing.
        var type = await _client.GetObjectByIdAsync(id, new PriraTor.ObjectiveEcmApi.Params.GetResourceOptions {Expand = EXPAND_FIELDS})
            .ConfigureAwait(false);
        return ConvertResponseObject(type.CastTo<ResponseElectronicObject>());
    }


    /// <summary>
    /// Returns no more than two matches. That still shows whether a name is unique, because a count
    /// of 2 means more than one object has that name.
    /// </summary>
    public async Task<IReadOnlyList<DocumentType>> FindByName(string name)
    {
        // The type definition is looked up on every call, before the search is built.
        var type_definition = await _typeDefinitionRepository.GetDefinitionByName(DOCUMENT_TYPE_TYPE_NAME).ConfigureAwait(false);

        var search_options = await new SearchOptionsBuilder(_logger, _client)
            .SetExpandFields(EXPAND_FIELDS)
            .SetObjectTypes([type_definition])
            .SetMetadataQuery($"name \"is exactly\" \"{name}\"")
            .SetMaxResults(2)
            .BuildAsync()
            .ConfigureAwait(false);

        var search_result = await _client.AdvancedSearch.PostAsync(search_options).ConfigureAwait(false);

        // A null Hits list gives an empty array, not null. Each hit is converted at once by
        // ToArray, so a conversion failure surfaces here.
        return search_result.Hits?.Select(ConvertSearchHit).ToArray() ?? Array.Empty<DocumentType>();
    }


    private static DocumentType ConvertSearchHit(SearchHit search_hit)
    {
        return ConvertResponseObject(search_hit.Result.CastTo<ResponseElectronicObject>());
    }


    /// <summary>
    /// Throws instead of returning partial data when the type catalogue value or any of the five
    /// fields is absent. A field that exists but has no values gives null, or false for IsDisabled.
    /// </summary>
    private static DocumentType ConvertResponseObject(ResponseElectronicObject electronic_object)
    {
        var type_catalogue_value = electronic_object.FindTypeCatalogueValue() ??
                                   throw new TypeCatalogueValueNotFoundException(electronic_object);

        var default_sub_folder_field_value = type_catalogue_value.FindFieldValueByName("Default File Sub-Folder") ??
                                             throw new CatalogueFieldValueNotFoundException(electronic_object, "Default File Sub-Folder");

        var default_file_type_field_value = type_catalogue_value.FindFieldValueByName("Default File Type") ??
                                            throw new CatalogueFieldValueNotFoundException(electronic_object, "Default File Type");

        var is_disabled_field_value = type_catalogue_value.FindFieldValueByName("Is Disabled") ??
                                      throw new CatalogueFieldValueNotFoundException(electronic_object, "Is Disabled");

        var managed_by_field_value = type_catalogue_value.FindFieldValueByName("Managed By") ??
                                     throw new CatalogueFieldValueNotFoundException(electronic_object, "Managed By");

        var naming_format_field_value = type_catalogue_value.FindFieldValueByName("Naming Format") ??
                                        throw new CatalogueFieldValueNotFoundException(electronic_object, "Naming Format");

        // Security and CurrentUserPrivileges come from the security expansions in EXPAND_FIELDS,
        // and both are cast to their response types.
        var user_privilege = electronic_object.Security.CastTo<ResponseSecurityDetails>().CurrentUserPrivileges.CastTo<ResponsePrivilege>();


        // Each string property takes only the first value of its field.
        return new DocumentType
        {
            Id = electronic_object.Id,
            Name = electronic_object.Name,
            DefaultFileSubFolder = default_sub_folder_field_value.Values.FirstOrDefault()?.Value,
            DefaultFileType = default_file_type_field_value.Values.FirstOrDefault()?.Value,
            IsDisabled = is_disabled_field_value.Values.FirstOrDefault()?.Value == "Y",
            ManagedBy = managed_by_field_value.Values.FirstOrDefault()?.Value,
            NamingFormat = naming_format_field_value.Values.FirstOrDefault()?.Value,
            CanUserSee = user_privilege.CanSee
        };
    }
}
