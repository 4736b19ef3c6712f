/*
 * Checks one query-based validation rule on a form field and returns whether it passes. Handle
 * finds the field and the rule by id, builds metadata from the submitted field values, and loads
 * the signed-in user's profile summary when there is one. runQueryValidation then builds a filter
 * context from these and sends it to the query service picked by the rule's provider string. Table
 * results are read by parseDataTable, while the placeholder provider runs a stored query text
 * through FilterHelper. Both read the outcome the same way: empty means false, a boolean string is
 * taken as is, and any other value means true.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Account;
using PriraTor.WebApps.Account.Profile;
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Filters;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using PriraTor.WebApps.Administration.Validation.Fields;
using PriraTor.WebApps.Indexing.Processing.ProcessingV2.Executors;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Indexing.ReadModel.Dtos;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Seedwork.API.Utilities;
using PriraTor.WebApps.Util;
using PriraTor.WebApps.Util.Filter;
using PriraTor.WebApps.Util.Filter.Runtime;
using PriraTor.WebApps.Util.Query;
using PriraTor.WebApps.Util.Xml;
using PriraTor.WebApps.Web.Helpers.Fields;
using MediatR;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Primitives;
using ExecuteQueryValidation = PriraTor.WebApps.Web.Requests.Fields.ExecuteQueryValidationRequest;

namespace PriraTor.WebApps.Web.Requests.Fields.Handlers
{
    /// <summary>
    /// Called through MediatR. All dependencies are injected into read-only fields, and the handler
    /// keeps no other state between requests.
    /// </summary>
    public class ExecuteQueryValidationHandler : IRequestHandler<ExecuteQueryValidation, bool>
    {
        private readonly IFieldLocatorStrategy _fieldLocator;
        private readonly ILogger<ExecuteQueryValidationHandler> _logger;
        private readonly IPrincipal _principal;
        private readonly IProfileService _profileService;
        private readonly SettingsManager _settingsManager;
        private readonly IFormMetadataFactory _metadataFactory;
        private readonly IndexingReadContext _readContext;
        private readonly ISqlQueryService _sqlQueryService;
        private readonly IOdbcQueryService _odbcQueryService;
        private readonly IAuthorityQueryService _authorityQueryService;

        public ExecuteQueryValidationHandler(IFieldLocatorStrategy fieldLocator,
            SettingsManager settingsManager,
            ILogger<ExecuteQueryValidationHandler> logger, 
            IPrincipal principal, 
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
        public async Task<bool> Handle(ExecuteQueryValidation request, CancellationToken cancellationToken)
        {
            // The field is looked up by both page id and field id. A missing field ends the
            // request with KeyNotFoundException, so the caller gets an error instead of a failed
            // validation.
            var field = _fieldLocator.GetField(request.PageId, request.FieldId) ?? 
                        throw new KeyNotFoundException($"Unable to find field with id: {request.FieldId}");
            if (field == null) throw new KeyNotFoundException($"Unable to find field with id: {request.FieldId}");
            
            // Only QueryFieldValidation rules count. A rule with a matching id but a different
            // type is treated as not found, and null settings or a null rule list also lead to the
            // throw below.
            var validation = field.FieldValidationSettings?.Rules?
                .Where(y => y.Id == request.RuleId && y is QueryFieldValidation)
                .Cast<QueryFieldValidation>()
                .FirstOrDefault();
            if (validation == null) throw new KeyNotFoundException($"Unable to find rule with id: {request.RuleId}");
            
            // Metadata has to exist before the filter is built, because getFilter reads the
            // current field's value out of it.
            var metadata = await getMetadata(request.PageId, request.Payload.Fields, cancellationToken);
            IProfile? profile = null;
            // For anonymous users the profile stays null, and getFilter passes that null on to
            // AddUser.
            if (IdentityHelper.GetUserId(_principal) != null)
            {
                _logger.LogDebug("User detected, getting profile");
                profile = await _profileService.GetSummary(IdentityHelper.GetUserId(_principal)!);
            }
            else
            {
                _logger.LogDebug("No user detected, skip getting profile");
            }
            
            return await runQueryValidation(validation, metadata, field, profile, request, cancellationToken);
        }

        private async Task<IMetadataCollection> getMetadata(string pageId, Dictionary<string, string>? requestFields, CancellationToken cancellationToken)
        {
            // When no fields were submitted, the empty collection is used, so placeholders that
            // depend on form values have nothing to resolve.
            if (requestFields == null) return Metadata.Values.MetadataCollection.Empty;

            var fields = _fieldLocator.GetFields(pageId);
            // Each submitted value is wrapped as a single-entry StringValues, the same shape as
            // posted form data that the factory accepts.
            var values = requestFields.Select(pair =>
                new KeyValuePair<string, StringValues>(pair.Key, pair.Value));
            return await _metadataFactory.From(values, fields, cancellationToken, true);
        }

        private async Task<bool> runQueryValidation(QueryFieldValidation validation, IMetadataCollection metadata, Field field, IProfile? profile, ExecuteQueryValidation request, CancellationToken cancellationToken)
        {
            var filterContext = await getFilter(metadata, profile, field, request);
            // The provider string is matched exactly and case-sensitively. An unknown provider
            // makes the rule fail with false instead of throwing.
            switch (validation.Provider)
            {
                case "System.Data.Odbc":
                {
                    // The using statement disposes the DataTable once parseDataTable has read it.
                    // The SQL and ODBC services take a data source id, but the Authority service
                    // takes only the query id.
                    using var dbTable = await _odbcQueryService.ExecuteQuery(validation.DataSourceId, validation.DataQueryId, filterContext, cancellationToken);
                    return await parseDataTable(dbTable);
                }
                case "System.Data.SqlClient":
                {
                    using var dbTable = await _sqlQueryService.ExecuteQuery(validation.DataSourceId, validation.DataQueryId, filterContext, cancellationToken);
                    return await parseDataTable(dbTable);
                }
                case "Authority.Server":
                {
                    using var dbTable = await _authorityQueryService.ExecuteQuery(validation.DataQueryId, filterContext, cancellationToken);
                    return await parseDataTable(dbTable);
                }
                case "PriraTor.WebApps.Placeholder":
                    return await runPlaceholderLookup(validation, filterContext);
                default:
                    return false;
            }
        }
        
        /// <summary>
        /// Looks up the query text by id in the cached settings and returns null when no query has
        /// that id.
        /// </summary>
        private string? getDataQuery(Guid dataQueryId)
        {
            var query = _settingsManager.Cached.ConnectionDataQueries
                .Where(y => y.Id == dataQueryId)
                .FirstOrDefault()?.Query;
            return query;
        }
        /// <summary>
        /// Only the first row and first column are read, and only when the table has exactly one
        /// column. For example, zero rows gives false, two columns gives true, a cell "False" gives
        /// false, "True" gives true, "42" gives true, and a DBNull cell becomes "" and gives false.
        /// </summary>
        private async Task<bool> parseDataTable(DataTable table)
        {
            if (table.Rows.Count == 0) {
                return false;
            }
            if (table.Columns.Count > 1) {
                return true;
            }

            string? result = table.Rows[0][0]?.ToString();
            if (string.IsNullOrEmpty(result)) return false;
            return bool.TryParse(result, out var boolResult) ? boolResult : true;
        }
        
        private async Task<bool> runPlaceholderLookup(QueryFieldValidation validation, FilterContextBuilder filterBuilder)
        {
            // Reading .Value throws InvalidOperationException when the rule has no query id.
            var query = getDataQuery(validation.DataQueryId.Value);
            _logger.LogDebug("Query to run: {0}", query);
            var helper = new FilterHelper(filterBuilder.Build(), null);
            
            // The stored query text is processed as a placeholder template against the built
            // context, and the result is cast to a string. Empty or whitespace-only output gives
            // false, and any non-boolean text gives true.
            FilterResult result = await helper.Process(query!, false);
            var stringResult = (string)result;
            if (string.IsNullOrEmpty(stringResult) || string.IsNullOrWhiteSpace(stringResult)) return false;
            return bool.TryParse(stringResult, out var boolResult) ? boolResult : true;
        }

        private async Task<FilterContextBuilder> getFilter(IMetadataCollection metadata, IProfile? profile, Field currentField, 
            ExecuteQueryValidation request)
        {
            // The builder starts from the default context and adds the user, the submitted
            // metadata, global placeholders from settings, and the current field's value, which it
            // takes from the metadata by field name.
            var parametersContext = new FilterContextBuilderFactory().Default()
                .AddUser(profile)
                .AddMetadata(metadata)
                .AddGlobalPlaceholders(_settingsManager)
                .AddCurrentFieldValue(metadata, currentField.FieldName);

            // Item data is added only if all three checks pass: an entity id is present, the page
            // is an RIAPage, and the id parses as a Guid. For example, EntityId "abc" fails
            // TryParse, so the filter gets no item.
            if (!string.IsNullOrEmpty(request.EntityId) && _settingsManager.Cached.AppPages.Where(y => y.Id == request.PageId && y is RIAPage).Any() &&
                Guid.TryParse(request.EntityId, out var itemId))
            {
                // Loads the matching item with its Queue, without change tracking because it is
                // only read. If no item matches, null is still passed to AddItem.
                var item = await _readContext.Items.Where(y => y.Id == itemId)
                    .Include(dto => dto.Queue)
                    .AsNoTracking()
                    .FirstOrDefaultAsync();
                
                parametersContext.AddItem(item, _settingsManager.Cached);
            }
            
            return parametersContext;
        }
    }
}
