/*
 * Loads workgroups from the ECM service by id or through a free-form metadata search, and turns
 * them into Workgroup models. Unlike the document type and scanner batch repositories, it casts
 * responses to ResponseGroup. Its search takes the caller's query and row limit unchanged. It
 * reads results page by page and gathers them into one list. Conversion needs the "Is Disabled"
 * and "Work to be Allocated" catalogue fields and the current user's CanSee privilege.
 */
using PriraTor.Connectors.ObjectiveWebTalkPlus.Ralrotro.Exceptions;
using PriraTor.ObjectiveEcmApi;
using PriraTor.ObjectiveEcmApi.Models;
using PriraTor.ObjectiveEcmApi.Models.Responses;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Ralrotro.Repositories;

internal class WorkgroupRepository : IWorkgroupRepository
{
    /// <summary>
    /// Type definition name that limits searches to workgroup objects.
    /// </summary>
    private const string WORKGROUP_TYPE_NAME = "Workgroup";
    /// <summary>
    /// These expansions supply the catalogue fields and the privileges that ConvertResponseObject
    /// reads.
    /// </summary>
    private readonly string[] EXPAND_FIELDS =
    [
        "fields",
        "fields.fieldValues.field",
        "security",
        "security.currentUserPrivileges"
    ];

    private readonly EcmHttpClient _client;
    private readonly ILogger _logger;
    private readonly TypeDefinitionRepository _typeDefinitionRepository;


    public WorkgroupRepository(ILogger logger, EcmHttpClient client, TypeDefinitionRepository type_definition_repository)
    {
        _client = client;
        _logger = logger;
        _typeDefinitionRepository = type_definition_repository;
    }


    public async Task<Workgroup> GetById(string id)
    {
        // The object is cast to ResponseGroup, not ResponseElectronicObject, before conversion.
        var user = await _client.GetObjectByIdAsync(id, new PriraTor.ObjectiveEcmApi.Params.GetResourceOptions {Expand = EXPAND_FIELDS})
            .ConfigureAwait(false);
        return ConvertResponseObject(user.CastTo<ResponseGroup>());
    }


    /// <summary>
    /// The whole result is built before returning: every page is awaited in turn and its hits are
    /// appended in order.
    /// </summary>
    public async Task<IReadOnlyList<Workgroup>> Search(string metadata_query, int max_results)
    {
        var type_definition = await _typeDefinitionRepository.GetDefinitionByName(WORKGROUP_TYPE_NAME).ConfigureAwait(false);

        var request_options = await new SearchOptionsBuilder(_logger, _client)
            .SetExpandFields(EXPAND_FIELDS)
            .SetObjectTypes([type_definition])
            .SetMetadataQuery(metadata_query)
            .SetMaxResults(max_results)
            .BuildAsync()
            .ConfigureAwait(false);

        // The paginated call gives an async sequence of pages that is read in the loop below.
        var pages = _client.AdvancedSearch.PostPaginatedAsync(request_options, 50);

        var search_results = new List<Workgroup>();

        await foreach (var page in pages.ConfigureAwait(false))
        {
            search_results.AddRange(ConvertSearchResults(page));
        }

        return search_results;
    }


    /// <summary>
    /// A page whose HitCount is zero gives an empty array without touching Hits.
    /// </summary>
    private static IReadOnlyList<Workgroup> ConvertSearchResults(IPageResult<ResponseAdvancedSearch> search_results_page)
    {
        if (search_results_page.Content.HitCount > 0)
        {
            return search_results_page.Content.Hits.Select(ConvertSearchHit).ToArray();
        }

        return Array.Empty<Workgroup>();
    }


    private static Workgroup ConvertSearchHit(SearchHit search_hit)
    {
        return ConvertResponseObject(search_hit.Result.CastTo<ResponseGroup>());
    }


    /// <summary>
    /// A missing catalogue value, or either of the two required fields, throws with the group and
    /// field named. A field that exists with no values gives null, or false for IsDisabled.
    /// </summary>
    private static Workgroup ConvertResponseObject(ResponseGroup group)
    {
        var type_catalogue_value = group.FindTypeCatalogueValue() ??
                                   throw new TypeCatalogueValueNotFoundException(group);

        var is_disabled_field_value = type_catalogue_value.FindFieldValueByName("Is Disabled") ??
                                      throw new CatalogueFieldValueNotFoundException(group, "Is Disabled");

        var work_to_be_allocated_field_value = type_catalogue_value.FindFieldValueByName("Work to be Allocated") ??
                                               throw new CatalogueFieldValueNotFoundException(group, "Work to be Allocated");

        var user_privilege = group.Security.CastTo<ResponseSecurityDetails>().CurrentUserPrivileges.CastTo<ResponsePrivilege>();


        return new Workgroup
        {
            Id = group.Id,
            Name = group.Name,
            IsDisabled = is_disabled_field_value.Values.FirstOrDefault()?.Value == "Y",
            WorkToBeAllocated = work_to_be_allocated_field_value.Values.FirstOrDefault()?.Value,
            CanUserSee = user_privilege.CanSee
        };
    }
}
