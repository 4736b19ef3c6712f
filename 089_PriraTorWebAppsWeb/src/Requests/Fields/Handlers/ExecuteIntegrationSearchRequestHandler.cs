/*
 * Runs an integration search for a find field and returns the integration's response wrapped in
 * IntegrationSearchResults. Handle locates the field and hands off to executeSearch. That method
 * checks that an instance is configured and builds form metadata from the payload's field values.
 * When the search settings use metadata placeholders, it also loads the metadata of the current
 * item's file and passes both to the options factory. It then creates the configured search action
 * and runs it with the payload's constraints, mode and type, throwing on non-success statuses.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Autofac.Features.Indexed;
using PriraTor.IntegrationServices.Client;
using PriraTor.IntegrationServices.Client.Extensions;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Bundle;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Integrations;
using PriraTor.WebApps.Integrations.Abstractions;
using PriraTor.WebApps.Metadata.Values;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using PriraTor.WebApps.Seedwork.API.Utilities;
using PriraTor.WebApps.Web.Helpers.Fields;
using PriraTor.WebApps.Web.Models.Fields;
using MediatR;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Primitives;
using PriraTor.WebApps.Administration.Fields.Extensions;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Util.Extensions;

namespace PriraTor.WebApps.Web.Requests.Fields.Handlers
{
    public class ExecuteIntegrationSearchRequestHandler : IRequestHandler<ExecuteIntegrationSearchRequest, IntegrationSearchResults>
    {
        private readonly IFieldLocatorStrategy _fieldLocator;
        private readonly IntegrationRequestOptionsFactory _integrationRequestOptionsFactory;
        private readonly IntegrationProviderResolver _integrationProviderResolver;
        private readonly IFormMetadataFactory _metadataFactory;
        private readonly SettingsModel _settingsModel;
        private readonly IFileStorageRepository _fileStorageRepository;
        private readonly IndexingReadContext _readModel;

        public ExecuteIntegrationSearchRequestHandler(IntegrationProviderResolver integrationProviderResolver,IFieldLocatorStrategy fieldLocator,
            IFormMetadataFactory metadataFactory, IntegrationRequestOptionsFactory integrationRequestOptionsFactory, SettingsModel settingsModel,
            IFileStorageRepository fileStorageRepository, IndexingReadContext readModel)
        {
            _integrationProviderResolver = integrationProviderResolver;
            _fieldLocator = fieldLocator;
            _metadataFactory = metadataFactory;
            _integrationRequestOptionsFactory = integrationRequestOptionsFactory;
            _settingsModel = settingsModel;
            _fileStorageRepository = fileStorageRepository;
            _readModel = readModel;
        }

        public async Task<IntegrationSearchResults> Handle(ExecuteIntegrationSearchRequest request, CancellationToken cancellationToken)
        {
            var field = _fieldLocator.GetField<Administration.Fields.Integration.IntegrationFindField>(request.PageId, request.FieldId);

            var results = await executeSearch(cancellationToken, request.Payload, field, request.PageId, request.EntityId);

            return buildResponse(results);
        }


        private IntegrationSearchResults buildResponse(SearchResponse results)
        {
            // The response is passed through whole; no mapping or key swapping happens on the
            // search path.
            return new IntegrationSearchResults(results);
        }


        private async Task<SearchResponse> executeSearch(CancellationToken cancellationToken, IntegrationSearchPayload payload,
            Administration.Fields.Integration.IntegrationFindField field, string pageId, string entityId)
        {
            // A missing IntegrationId is a configuration error and yields a 500 before any
            // metadata or database work starts.
            if (field.IntegrationId == null)
                throw new HttpResponseException(System.Net.HttpStatusCode.InternalServerError, "Integration is not configured");

            var instanceId = field.IntegrationId.GetValueOrDefault();
            var metadata = await getFields(pageId, payload.Fields, cancellationToken);
            var fileMetadata = await getFileMetadata(entityId, pageId, field.Search.Settings);
            var filterOptions = new IntegrationFilterOptions() { FieldsMetadata = metadata, FileMetadata = fileMetadata };
            // The settings come from the field's Search section, the same settings that decide
            // whether file metadata is loaded.
            var options = await _integrationRequestOptionsFactory.Build(field.Search.Settings, instanceId,filterOptions, cancellationToken);
            var integration = await _integrationProviderResolver.ForInstance(instanceId, cancellationToken);
            var action = integration.SearchActions.CreateActionProvider(field.Search.ActionId, options.Options);
            // Each payload constraint maps one to one onto the client's SearchConstraint. The
            // Select is deferred, so this mapping runs only when ExecuteSearch enumerates it.
            var constraints = payload.Constraints.Select(c => new SearchConstraint()
            {
                FieldId = c.FieldId, Operator = c.Operator, Value = c.Value
            });
            var mode = payload.Mode;
            var type = payload.Type;
            // options.Settings goes to the call, as options.Options went to the provider. The
            // fifth argument is passed as null.
            var results = await action.ExecuteSearch(options.Settings, constraints, mode, type , null, cancellationToken)
                .ConfigureAwait(false);

            // A failed search becomes an exception here, so callers never receive a response that
            // carries errors.
            IntegrationThrowHelper.ThrowIfNotSuccess(results.StatusCode, results.Errors);

            return results;
        }


        private async Task<IMetadataCollection> getFileMetadata(string entityId, string pageId, Administration.Fields.Integration.SavedSetting[] settings)
        {
            // File metadata is loaded only when a search setting value has metadata placeholders,
            // the entity id parses as a Guid and the page is an RIAPage. Any failed check returns
            // the empty collection without touching the database.
            if (!settings.Any(y => y.Value.HasMetadataPlaceholders()) || !System.Guid.TryParse(entityId, out var itemId) || !_settingsModel.AppPages.Any(
                    y => y.Id == pageId && y is RIAPage))
                return MetadataCollection.Empty;
            
            // Reads only the item's file id, without tracking. When no item has this id, the
            // default id is what reaches the repository.
            var fileId = await _readModel.Items.Where(y => y.Id == itemId)
                .Include(dto => dto.File)
                .AsNoTracking()
                .Select(y => y.File.Id)
                .FirstOrDefaultAsync();
            
            var fileBundle =  _fileStorageRepository.Get(fileId);
            return fileBundle.Metadata;
        }

        private async Task<IMetadataCollection> getFields(string pageId, 
            System.Collections.Generic.Dictionary<string, string> requestFields, CancellationToken ct)
        {
            // A payload without fields yields empty form metadata rather than null.
            if (requestFields == null)
                return MetadataCollection.Empty;
            var actualFields = _fieldLocator.GetFields(pageId);
            // Each value is wrapped explicitly in a single-entry StringValues before the pairs and
            // the page's field definitions go to the metadata factory.
            var valuePairs = requestFields.Select(pair => new System.Collections.Generic.KeyValuePair<string, StringValues>(pair.Key, new StringValues(pair.Value)));
            var metadata = await _metadataFactory.From(valuePairs, actualFields, ct, true);
            return metadata;
        }
    }
}
