/*
 * Serves a lookup field's options by calling the integration instance the field is bound to.
 * Handle checks that a connector is configured and then calls executeLookup. That method gathers
 * metadata from the submitted form values and, when the settings need it, the metadata of the
 * current item's file. It passes both to the options factory before creating and running the
 * lookup action. The result goes through generateModel and then buildResponse, which together swap
 * names and values. Failures surface as HttpResponseException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.IntegrationServices.Client;
using PriraTor.IntegrationServices.Client.Extensions;
using PriraTor.WebApps.Administration.Fields.Integration;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Bundle;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Indexing.ReadModel.Dtos;
using PriraTor.WebApps.Integrations;
using PriraTor.WebApps.Integrations.Abstractions;
using PriraTor.WebApps.Metadata;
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
using PriraTor.WebApps.Util.Extensions;

namespace PriraTor.WebApps.Web.Requests.Fields.Handlers
{
    public class ExecuteIntegrationLookupRequestHandler : IRequestHandler<ExecuteIntegrationLookupRequest, IntegrationLookupResponse>
    {
        private readonly IFieldLocatorStrategy _fieldLocator;
        private readonly IntegrationRequestOptionsFactory _integrationRequestOptionsFactory;
        private readonly IntegrationProviderResolver _integrationProviderResolver;
        private readonly IFormMetadataFactory _metadataFactory;
        private readonly SettingsModel _settingsModel;
        private readonly IFileStorageRepository _fileStorageRepository;
        private readonly IndexingReadContext _readModel;

        public ExecuteIntegrationLookupRequestHandler(IFieldLocatorStrategy fieldLocator,
            IntegrationProviderResolver integrationProviderResolver, 
            IFormMetadataFactory metadataFactory, IntegrationRequestOptionsFactory integrationRequestOptionsFactory, SettingsModel settingsModel,
            IFileStorageRepository fileStorageRepository, IndexingReadContext readModel)
        {
            _fieldLocator = fieldLocator;
            _integrationProviderResolver = integrationProviderResolver;
            _metadataFactory = metadataFactory;
            _integrationRequestOptionsFactory = integrationRequestOptionsFactory;
            _settingsModel = settingsModel;
            _fileStorageRepository = fileStorageRepository;
            _readModel = readModel;
        }

        public async Task<IntegrationLookupResponse> Handle(ExecuteIntegrationLookupRequest request, CancellationToken cancellationToken)
        {
            var field = _fieldLocator.GetField<Administration.Fields.Integration.ConnectorLookupField>(request.PageId, request.FieldId);
            // A field with no connector instance cannot be looked up, and this is reported as a
            // configuration error with status 500.
            if (field.ConnectorSource == null)
                throw new HttpResponseException(System.Net.HttpStatusCode.InternalServerError, "Integration is not configured");
            var instanceId = field.ConnectorSource.GetValueOrDefault();
            var results = await executeLookup(cancellationToken, request, instanceId, field.IntegrationAction, field);
            return buildResponse(results);
        }

        /// <summary>
        /// Swaps each pair that generateModel produced. An item with Name "A" and Value "1" becomes
        /// Key "A", Value "1" there, and leaves here as Key "1", Value "A".
        /// </summary>
        private IntegrationLookupResponse buildResponse(IntegrationLookupResponse results)
        {
            return new IntegrationLookupResponse
            {
                Values = results.Values.Select(v => new IntegrationLookupValue()
                {
                    Key = v.Value,
                    Value = v.Key,
                    Attributes = v.Attributes
                }).ToArray()
            };
        }


        private async Task<IntegrationLookupResponse> executeLookup(CancellationToken cancellationToken, ExecuteIntegrationLookupRequest request, Guid instanceId, string actionId, Administration.Fields.Integration.IntegrationField field)
        {
            // Both metadata sets are gathered first because the options factory receives them
            // through the filter options.
            var metadata = await getFields(request.PageId, request.Request.Fields, cancellationToken);
            var fileMetadata = await getFileMetadata(request.EntityId, request.PageId, field.Settings);
            var filterOptions = new IntegrationFilterOptions() { FieldsMetadata = metadata, FileMetadata = fileMetadata};
            var options = await _integrationRequestOptionsFactory.Build(field.Settings, instanceId, filterOptions, cancellationToken);
            var integration = await _integrationProviderResolver.ForInstance(instanceId, cancellationToken);
            // options.Options configures the action provider, while options.Settings is passed to
            // the lookup call itself.
            var action = integration.LookupActions.CreateActionProvider(actionId, options.Options);
            var result = await action.ExecuteLookup(options.Settings, cancellationToken)
                .ConfigureAwait(false);

            // Non-success statuses become exceptions here, before any values are read.
            IntegrationThrowHelper.ThrowIfNotSuccess(result.StatusCode, result.Errors);

            return generateModel(result);
        }

        

        private async Task<IMetadataCollection> getFileMetadata(string entityId, string pageId, Administration.Fields.Integration.SavedSetting[] settings)
        {
            // The file is read only when some setting value has metadata placeholders, the entity
            // id parses as a Guid and the page is an RIAPage. The cheap checks run first, so a
            // failed check returns the empty collection without querying the database.
            if (!settings.Any(y => y.Value.HasMetadataPlaceholders()) || !System.Guid.TryParse(entityId, out var itemId) || !_settingsModel.AppPages.Any(
                    y => y.Id == pageId && y is RIAPage))
                return MetadataCollection.Empty;
            
            // Projects straight to the item's file id without change tracking. If no item matches,
            // FirstOrDefaultAsync yields the default id, and that id is what goes to the
            // repository.
            var fileId = await _readModel.Items.Where(y => y.Id == itemId)
                .Include(dto => dto.File)
                .AsNoTracking()
                .Select(y => y.File.Id)
                .FirstOrDefaultAsync();
            
            var fileBundle =  _fileStorageRepository.Get(fileId);
            return fileBundle.Metadata;
        }

        private async Task<IMetadataCollection> getFields(string pageId, 
            Dictionary<string, string> requestFields, CancellationToken ct)
        {
            // Without submitted fields there is no form metadata, so an empty collection is
            // returned instead of null.
            if (requestFields == null)
                return MetadataCollection.Empty;
            var actualFields = _fieldLocator.GetFields(pageId);
            // Each submitted string is wrapped as a StringValues pair, and the page's field
            // definitions go to the metadata factory along with these pairs.
            var valuePairs = requestFields.Select(pair => new KeyValuePair<string, StringValues>(pair.Key, pair.Value));
            var metadata = await _metadataFactory.From(valuePairs, actualFields, ct, true);
            return metadata;
        }

        private IntegrationLookupResponse generateModel(LookupResult result)
        {

            // An Unathorised status from the integration is turned into an HTTP 401 response.
            if(result.StatusCode == StatusCode.Unathorised)
                throw new HttpResponseException(System.Net.HttpStatusCode.Unauthorized);

            return new IntegrationLookupResponse
            {
                Values = result.Values.Select(v => new IntegrationLookupValue()
                {
                    Key = v.Name,
                    Value = v.Value,
                    Attributes = v.Attributes
                }).ToArray()
            };
        }
    }
}
