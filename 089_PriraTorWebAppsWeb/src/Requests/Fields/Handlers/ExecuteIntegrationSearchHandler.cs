/*
 * Runs a search against an external integration configured on a form field and returns its
 * results. Handle finds the field by page and field id, then executeSearch checks the field has an
 * integration, builds metadata from the submitted field values and builds request options from it.
 * It then resolves the integration instance, creates the field's search action provider and runs
 * the search with the mapped constraints. A non-success result is turned into an exception, so the
 * caller only receives successful responses.
 */
using PriraTor.IntegrationServices.Client;
using PriraTor.WebApps.Administration.Fields.Integration;
using PriraTor.WebApps.Integrations;
using PriraTor.WebApps.Integrations.Abstractions;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Metadata.Values;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using PriraTor.WebApps.Seedwork.API.Utilities;
using PriraTor.WebApps.Web.Helpers.Fields;
using PriraTor.WebApps.Web.Models.Fields;
using MediatR;
using Microsoft.Extensions.Primitives;
using System.Net;
using SearchConstraint = PriraTor.WebApps.Integrations.Abstractions.SearchConstraint;

namespace PriraTor.WebApps.Web.Requests.Fields.Handlers
{
    /// <summary>
    /// MediatR handler; all four dependencies are injected and only read.
    /// </summary>
    public class ExecuteIntegrationSearchHandler : IRequestHandler<ExecuteIntegrationSearch, IntegrationSearchResults>
    {
        private readonly IFieldLocatorStrategy _fieldLocator;
        private readonly IntegrationRequestOptionsFactory _integrationRequestOptionsFactory;
        private readonly IntegrationProviderResolver _integrationProviderResolver;
        private readonly IFormMetadataFactory _metadataFactory;

        public ExecuteIntegrationSearchHandler(
            IntegrationProviderResolver integrationProviderResolver, 
            IFieldLocatorStrategy fieldLocator,
            IFormMetadataFactory metadataFactory,
            IntegrationRequestOptionsFactory integrationRequestOptionsFactory
        )
        {
            _integrationProviderResolver = integrationProviderResolver;
            _fieldLocator = fieldLocator;
            _metadataFactory = metadataFactory;
            _integrationRequestOptionsFactory = integrationRequestOptionsFactory;
        }

        public async Task<IntegrationSearchResults> Handle(ExecuteIntegrationSearch request, CancellationToken cancellationToken)
        {
            // Typed lookup: the configured field is expected to be an IntegrationFindField.
            var field = _fieldLocator.GetField<IntegrationFindField>(request.PageId, request.FieldId);
            var results = await executeSearch(cancellationToken, request.Payload, field, request.PageId);

            return buildResponse(results);
        }

        private IntegrationSearchResults buildResponse(SearchResponse results)
            => new IntegrationSearchResults(results);

        private async Task<SearchResponse> executeSearch(
            CancellationToken cancellationToken, 
            IntegrationSearchPayload payload,
            IntegrationFindField field,
            string pageId)
        {
            // Fails with a 500 before any metadata, options or provider work when the field has no
            // integration id.
            if (!field.IntegrationId.HasValue)
                throw new HttpResponseException(HttpStatusCode.InternalServerError, "Integration is not configured");
            // Safe after the check above, so this is always the configured id.
            var instanceId = field.IntegrationId.GetValueOrDefault();

            // The submitted values reach the options build only through filterOptions.Metadata.
            var metadata = await getFields(pageId, payload.Fields, cancellationToken);
            var filterOptions = new IntegrationFilterOptions()
            {
                Metadata = metadata,
            };
            // The result has two parts: Options is used to create the action provider and Settings
            // is passed to ExecuteSearch.
            var options = await _integrationRequestOptionsFactory.Build(field.Search.Settings, instanceId, filterOptions, cancellationToken);

            var integration = await _integrationProviderResolver.ForInstance(instanceId, cancellationToken);
            // The field's search ActionId selects which search action of the integration is run.
            var searchProvider = integration.SearchActions.CreateActionProvider(field.Search.ActionId, options.Options);
            // Deferred projection from the payload's constraint type to the integration
            // abstraction; it is evaluated when the provider enumerates it.
            var constraints = payload.Constraints.Select(c => 
                new SearchConstraint()
                {
                    FieldId = c.FieldId,
                    Operator = c.Operator,
                    Value = c.Value
                });
            var logicalOperator = payload.Mode;
            var typeId = payload.Type;
            var searchResult = await searchProvider.ExecuteSearch(options.Settings, constraints, logicalOperator, typeId, null, cancellationToken).ConfigureAwait(false);

            // Throws when the status code is not a success, using the returned errors; otherwise
            // the response passes through unchanged.
            IntegrationThrowHelper.ThrowIfNotSuccess(searchResult.StatusCode, searchResult.Errors);

            return searchResult;
        }

        private async Task<IMetadataCollection> getFields(string pageId, Dictionary<string, string>? requestFields, CancellationToken ct)
        {
            // With no submitted values, the field locator and metadata factory are not called.
            if (requestFields == null)
                return MetadataCollection.Empty;

            // All field definitions on the page are given to the factory alongside the submitted
            // key/value pairs.
            var fields = _fieldLocator.GetFields(pageId);
            var values = requestFields
                .Select(pair => 
                {
                    var (key, value) = pair;
                    // Each single string becomes a one-element StringValues, for example "a"
                    // becomes ["a"].
                    return new KeyValuePair<string, StringValues>(key, new StringValues(value));
                });

            // populateDisplayableValues is set so the built metadata also carries displayable
            // values.
            return await _metadataFactory.From(
                values, 
                fields, 
                ct, 
                populateDisplayableValues: true
            );
        }
    }
}
