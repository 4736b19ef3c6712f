/*
 * Decides whether a query-based visibility rule passes, for either a page field or an indexing
 * page action, and returns the answer as a bool. Both Handle overloads find the rule, turn the
 * posted field values into metadata, load the current user's profile summary when there is a user
 * id, and then share one evaluation path. That path builds a filter context from the user,
 * metadata, global placeholders, current field value and, for RIA pages, the stored item. It then
 * sends the rule to an ODBC, SQL or Authority query service, or expands it as placeholder text.
 * The result is reduced to true or false.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Account;
using PriraTor.WebApps.Account.Profile;
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Filters;
using PriraTor.WebApps.Administration.Infrastructure.Models.Connections;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.CustomActions.Visibility.Rules;
using PriraTor.WebApps.Administration.Visibility.Fields;
using PriraTor.WebApps.Indexing.Processing.ProcessingV2.Executors;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Metadata.Values;
using PriraTor.WebApps.Seedwork.API.Utilities;
using PriraTor.WebApps.Util;
using PriraTor.WebApps.Util.Filter;
using PriraTor.WebApps.Util.Filter.Runtime;
using PriraTor.WebApps.Util.Query;
using PriraTor.WebApps.Web.Helpers.Fields;
using MediatR;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Primitives;
using ExecuteQueryVisibility = PriraTor.WebApps.Web.Requests.Fields.ExecuteQueryVisibilityRequest;

namespace PriraTor.WebApps.Web.Requests.Fields.Handlers;

/// <summary>
/// One handler serves both request types, so field rules and action rules are evaluated by the same
/// code.
/// </summary>
public class ExecuteQueryVisibilityHandler : IRequestHandler<ExecuteQueryVisibility, bool>,
    IRequestHandler<ExecuteActionQueryVisibilityRequest, bool>
{
    private readonly IFieldLocatorStrategy _fieldLocator;
    private readonly ILogger<ExecuteQueryVisibilityHandler> _logger;
    private readonly System.Security.Principal.IPrincipal _principal;
    private readonly IProfileService _profileService;
    private readonly SettingsManager _settingsManager;
    private readonly IFormMetadataFactory _metadataFactory;
    private readonly IndexingReadContext _readContext;
    private readonly ISqlQueryService _sqlQueryService;
    private readonly IOdbcQueryService _odbcQueryService;
    private readonly IAuthorityQueryService _authorityQueryService;

    public ExecuteQueryVisibilityHandler(
        IFieldLocatorStrategy fieldLocator, 
        SettingsManager settingsManager,
        ILogger<ExecuteQueryVisibilityHandler> logger,
        System.Security.Principal.IPrincipal principal, 
        IProfileService profileService,
        IFormMetadataFactory metadataFactory,
        ISqlQueryService sqlQueryService,
        IOdbcQueryService odbcQueryService,
        IAuthorityQueryService authorityQueryService,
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

    public async Task<bool> Handle(ExecuteQueryVisibility request, CancellationToken cancellationToken)
    {
        // A missing field fails with KeyNotFoundException instead of returning false.
        var field = _fieldLocator.GetField(request.PageId, request.FieldId)
                ?? throw new KeyNotFoundException($"Unable to find field with id: {request.FieldId}");
        
        // Only a QueryFieldVisibility with the requested id counts. A rule with that id but
        // another type, or null settings or rules, ends in the same KeyNotFoundException.
        var visibility = field.FieldVisibilitySettings?.Rules?
            .Where(y => y.Id == request.RuleId && y is QueryFieldVisibility)?
            .Cast<QueryFieldVisibility>()?
            .FirstOrDefault() 
                ?? throw new KeyNotFoundException($"Unable to find rule with id: {request.RuleId}");
        
        // The posted field values become metadata that the filter context later exposes to the
        // query.
        var metadata = await getMetadata(request.PageId, request.Payload.Fields, cancellationToken);
        
        // The profile stays null for anonymous callers and is passed on as null to the filter
        // builder.
        IProfile profile = null;
        if (IdentityHelper.GetUserId(_principal) != null)
        {
            _logger.LogDebug("User detected, getting profile");
            profile = await _profileService.GetSummary(IdentityHelper.GetUserId(_principal));
        }
        else
        {
            _logger.LogDebug("No user detected, skip getting profile");
        }

        return await runLookupAndReturnValuesAsTable(visibility, metadata, field, profile, request, cancellationToken);
    }

    /// <summary>
    /// An indexing page action's query visibility rule (written for the build): the rule as the page's settings hold it,
    /// run as a field's query rule is, with no current field.
    /// </summary>
    public async Task<bool> Handle(ExecuteActionQueryVisibilityRequest request, CancellationToken cancellationToken)
    {
        // The page must be a RIAPage, and the action and rule ids must match. A null at any step
        // of the chain throws KeyNotFoundException.
        var rule = _settingsManager.Cached.AppPages.OfType<RIAPage>().FirstOrDefault(y => y.Id == request.PageId)?
                       .Actions?.FirstOrDefault(y => y.Id == request.ActionId)?
                       .Visibility?.VisibilityRules.OfType<CustomActionVisibilityQuery>().FirstOrDefault(y => y.Id == request.RuleId)
                   ?? throw new KeyNotFoundException($"Unable to find rule with id: {request.RuleId}");
        // Only the provider and the data source and query ids are copied, which is all the shared
        // evaluation path reads from the rule.
        var visibility = new QueryFieldVisibility { Provider = rule.Provider, DataSourceId = rule.DataSourceId, DataQueryId = rule.DataQueryId };

        var metadata = await getMetadata(request.PageId, request.Payload.Fields, cancellationToken);
        var userId = IdentityHelper.GetUserId(_principal);
        var profile = userId != null ? await _profileService.GetSummary(userId) : null;

        // A field request is built with a null field id, so getFilter can still read PageId and
        // EntityId. The field argument is null, so no current field value is named.
        return await runLookupAndReturnValuesAsTable(visibility, metadata, null, profile,
            new ExecuteQueryVisibility(request.PageId, null, request.RuleId, request.Payload, request.EntityId), cancellationToken);
    }

    private async Task<IMetadataCollection> getMetadata(string pageId, Dictionary<string, string> requestFields,
        CancellationToken cancellationToken)
    {
        // With no posted fields the page's field definitions are not loaded and an empty
        // collection is used.
        if (requestFields == null) return MetadataCollection.Empty;
        
        var fields = _fieldLocator.GetFields(pageId);
        // Each posted string becomes a single-value StringValues, the shape the metadata factory
        // takes.
        var values = requestFields.Select(pair => new KeyValuePair<string, StringValues>(pair.Key, pair.Value));
        return await _metadataFactory.From(values, fields, cancellationToken, true);
    }

    private async Task<bool> runLookupAndReturnValuesAsTable(
        QueryFieldVisibility visibility,
        IMetadataCollection metadata,
        Field field,
        IProfile profile,
        ExecuteQueryVisibility request,
        CancellationToken cancellationToken)
    {
        // The filter is built before the provider is checked, so an unknown provider still pays
        // for it, including any item read.
        var filterContext = await getFilter(metadata, profile, field, request);
        
        // Provider names are compared exactly. Any other value yields false rather than an error.
        switch (visibility.Provider)
        {
            case "System.Data.Odbc":
            {
                // The using declaration disposes the returned table once it has been reduced to a
                // bool.
                using var dbTable = await _odbcQueryService.ExecuteQuery(visibility.DataSourceId,
                    visibility.DataQueryId, filterContext, cancellationToken);
                return await parseDataTable(dbTable);
            }
            case "System.Data.SqlClient":
            {
                using var dbTable = await _sqlQueryService.ExecuteQuery(visibility.DataSourceId,
                    visibility.DataQueryId, filterContext, cancellationToken);
                return await parseDataTable(dbTable);
            }
            // Authority queries are found by query id alone, with no data source id.
            case "Authority.Server":
            {
                using var dbTable = await _authorityQueryService.ExecuteQuery(visibility.DataQueryId, filterContext,
                    cancellationToken);
                return await parseDataTable(dbTable);
            }
            case "PriraTor.WebApps.Placeholder":
                return await runPlaceholderLookup(visibility, filterContext);
            default:
                return false;
        }
    }

    /// <summary>
    /// Reduces a query result to visibility. No rows gives false. More than one column gives true
    /// whatever the values. Otherwise the first cell decides: null or empty gives false, and text
    /// that bool.TryParse accepts gives its value. Any other text is true, so a cell holding "0"
    /// makes the rule pass.
    /// </summary>
    private async Task<bool> parseDataTable(DataTable table)
    {
        if (table.Rows.Count == 0)
        {
            return false;
        }

        if (table.Columns.Count > 1)
        {
            return true;
        }

        var result = table.Rows[0][0]?.ToString();

        if (string.IsNullOrEmpty(result)) return false;
        
        if (bool.TryParse(result, out var boolResult)) return boolResult;

        return true;
    }

    /// <summary>
    /// Instead of querying a database, this expands the stored query text through FilterHelper
    /// against the built filter context and reads the expansion as the answer.
    /// </summary>
    private async Task<bool> runPlaceholderLookup(QueryFieldVisibility visibility, FilterContextBuilder filterBuilder)
    {
        // DataQueryId is nullable here, and .Value throws InvalidOperationException when it has no
        // value.
        var query = getDataQuery(visibility.DataQueryId.Value);
        _logger.LogDebug("Query to run: {0}", query);
        
        var processor = new FilterHelper(filterBuilder.Build());
        var result = await (processor.Process(query, false));
        // A direct cast is used, so a non-string result from Process throws rather than being
        // converted.
        var stringResult = (string)result;
        
        // Blank or whitespace-only output hides the target. Parsable output gives its value, and
        // any other text shows it.
        if (string.IsNullOrEmpty(stringResult) || string.IsNullOrWhiteSpace(stringResult)) return false;
        
        if (bool.TryParse(stringResult, out var boolResult))
        {
            return boolResult;
        }

        return true;
    }

    /// <summary>
    /// Returns the text of the first configured data query with this id, or null when none matches.
    /// </summary>
    private string getDataQuery(Guid dataQueryId)
    {
        var dataSource = _settingsManager.Cached.ConnectionDataQueries.Where(y => y.Id == dataQueryId).FirstOrDefault();
        return dataSource?.Query;
    }

    private async Task<FilterContextBuilder> getFilter(IMetadataCollection metadata, IProfile profile, Field currentField,
            ExecuteQueryVisibility request)
    {
        // Each part is layered onto one builder: user, posted metadata, global placeholders, then
        // the current field's value.
        var parametersContext = new FilterContextBuilderFactory()
            .Default()
            .AddUser(profile);
        parametersContext.AddMetadata(metadata);
        parametersContext.AddGlobalPlaceholders(_settingsManager);
        // For action rules the field name is null.
        parametersContext.AddCurrentFieldValue(metadata, currentField?.FieldName);

        // An item is added only when all three hold: an entity id is given, the page is a RIAPage,
        // and the id parses as a Guid. Otherwise the filter has no item data.
        if (!string.IsNullOrEmpty(request.EntityId) 
                && _settingsManager.Cached.AppPages.Where(y => y.Id == request.PageId && y is RIAPage).Any()
                && Guid.TryParse(request.EntityId, out var itemId))
        {
            // The item is read with its Queue and without change tracking. If no row matches, the
            // result is null and null is still handed to AddItem.
            var item = await _readContext.Items.Where(y => y.Id == itemId).Include(dto => dto.Queue)
                .AsNoTracking()
                .FirstOrDefaultAsync();
                
            parametersContext.AddItem(item, _settingsManager.Cached);
        }
            
        return parametersContext;
    }
}
