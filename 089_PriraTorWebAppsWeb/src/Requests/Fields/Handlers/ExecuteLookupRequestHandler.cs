// Written for the build: the handler of the lookup field's search (FieldsController.ExecuteLookup), whose logger
// category VueFieldMetadataTransformer also takes. The lookup engine was not shipped; as the field's query rules do
// (ExecuteQueryValidationHandler), the handler runs the field's data query on its data source through the query
// service of its provider, with the posted field values, the user and the global placeholders (and an indexing page's
// item) as the query's placeholders, and answers the rows it gives (LookupResults); another provider gives none.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Primitives;
using PriraTor.WebApps.Account;
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Filters;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using PriraTor.WebApps.Indexing.Processing.ProcessingV2.Executors;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Seedwork.API.Utilities;
using PriraTor.WebApps.Util;
using PriraTor.WebApps.Util.Filter.Runtime;
using PriraTor.WebApps.Util.Query;
using PriraTor.WebApps.Web.Helpers.Fields;
using PriraTor.WebApps.Web.Models.Shared.Fields;

namespace PriraTor.WebApps.Web.Requests.Fields.Handlers;

/// <summary>
/// Answers a lookup field's search by running the field's data query and turning every returned row
/// into a column-name-to-string dictionary.
/// </summary>
public class ExecuteLookupRequestHandler : IRequestHandler<ExecuteLookupRequest, LookupResults>
{
    private readonly IFieldLocatorStrategy _fieldLocator;
    private readonly ILogger<ExecuteLookupRequestHandler> _logger;
    /// <summary>
    /// The injected principal identifies the user whose profile feeds the query placeholders.
    /// </summary>
    private readonly IPrincipal _principal;
    private readonly IProfileService _profileService;
    private readonly SettingsManager _settingsManager;
    private readonly IFormMetadataFactory _metadataFactory;
    private readonly ISqlQueryService _sqlQueryService;
    private readonly IOdbcQueryService _odbcQueryService;
    private readonly IAuthorityQueryService _authorityQueryService;
    /// <summary>
    /// Used only to load an indexing item when the lookup runs on an RIA page.
    /// </summary>
    private readonly IndexingReadContext _readContext;

    public ExecuteLookupRequestHandler(IFieldLocatorStrategy fieldLocator, ILogger<ExecuteLookupRequestHandler> logger,
        IPrincipal principal, IProfileService profileService, SettingsManager settingsManager, IFormMetadataFactory metadataFactory,
        ISqlQueryService sqlQueryService, IOdbcQueryService odbcQueryService, IAuthorityQueryService authorityQueryService,
        IndexingReadContext readContext)
    {
        _fieldLocator = fieldLocator;
        _logger = logger;
        _principal = principal;
        _profileService = profileService;
        _settingsManager = settingsManager;
        _metadataFactory = metadataFactory;
        _sqlQueryService = sqlQueryService;
        _odbcQueryService = odbcQueryService;
        _authorityQueryService = authorityQueryService;
        _readContext = readContext;
    }

    public async Task<LookupResults> Handle(ExecuteLookupRequest request, CancellationToken cancellationToken)
    {
        // Requesting the field as a LookupField means a field of another type is reported as not
        // found, just like an unknown id.
        var field = _fieldLocator.GetField<LookupField>(request.PageId, request.FieldId)
                    ?? throw new KeyNotFoundException($"Unable to find field with id: {request.FieldId}");

        var metadata = await getMetadata(request.PageId, request.Payload?.Fields, cancellationToken);
        var userId = IdentityHelper.GetUserId(_principal);
        var profile = userId != null ? await _profileService.GetSummary(userId) : null;
        // Placeholders are added in this order: user, posted field values, global placeholders,
        // and finally the current field's own value, taken from the posted metadata by the field's
        // name.
        var filter = new FilterContextBuilderFactory().Default()
            .AddUser(profile)
            .AddMetadata(metadata)
            .AddGlobalPlaceholders(_settingsManager)
            .AddCurrentFieldValue(metadata, field.FieldName);

        // The item is added only when all three conditions hold: EntityId is non-empty, the page
        // in the cached settings is an RIAPage, and EntityId parses as a Guid. For example,
        // EntityId "abc" on an RIA page is skipped silently.
        if (!string.IsNullOrEmpty(request.EntityId) && _settingsManager.Cached.AppPages.Any(y => y.Id == request.PageId && y is RIAPage) &&
            Guid.TryParse(request.EntityId, out var itemId))
        {
            // The item is read with its Queue included and without tracking. FirstOrDefaultAsync
            // gives null when no item has that id, and that null still goes to AddItem.
            var item = await _readContext.Items.Where(y => y.Id == itemId).Include(dto => dto.Queue).AsNoTracking().FirstOrDefaultAsync(cancellationToken);
            filter.AddItem(item, _settingsManager.Cached);
        }

        _logger.LogDebug("Lookup {fieldId} runs query {queryId} ({provider})", request.FieldId, field.DataQueryId, field.ProviderName);
        // The using statement disposes the DataTable when Handle returns. An unrecognised provider
        // gives a null table and therefore an empty result.
        using var table = field.ProviderName switch
        {
            "System.Data.Odbc" => await _odbcQueryService.ExecuteQuery(field.DataSourceId, field.DataQueryId, filter, cancellationToken),
            "System.Data.SqlClient" => await _sqlQueryService.ExecuteQuery(field.DataSourceId, field.DataQueryId, filter, cancellationToken),
            "Authority.Server" => await _authorityQueryService.ExecuteQuery(field.DataQueryId, filter, cancellationToken),
            _ => null
        };

        // Each row becomes a dictionary keyed by column name. DBNull becomes null, and other
        // values are converted with the invariant culture, so a decimal 1.5 yields "1.5" whatever
        // the server culture is. ToArray copies everything before the table is disposed, and a
        // null table yields an empty array.
        return new LookupResults
        {
            Rows = table?.Rows.Cast<DataRow>()
                .Select(row => (IDictionary<string, string>)table.Columns.Cast<DataColumn>().ToDictionary(column => column.ColumnName,
                    column => row[column] is DBNull ? null : Convert.ToString(row[column], CultureInfo.InvariantCulture)))
                .ToArray() ?? []
        };
    }

    /// <summary>
    /// A null set of posted fields yields the empty collection. Otherwise each value is wrapped in
    /// StringValues and read against every field of the page.
    /// </summary>
    private async Task<IMetadataCollection> getMetadata(string pageId, Dictionary<string, string> requestFields, CancellationToken cancellationToken)
    {
        if (requestFields == null) return Metadata.Values.MetadataCollection.Empty;

        var values = requestFields.Select(pair => new KeyValuePair<string, StringValues>(pair.Key, pair.Value));
        return await _metadataFactory.From(values, _fieldLocator.GetFields(pageId), cancellationToken, true);
    }
}
