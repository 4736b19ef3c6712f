/*
 * Returns the search types an integration-find field offers for the current page. Handle locates
 * the field, requires search to be enabled and an integration id to be set, then gathers two
 * metadata sets: one from the posted form fields and one from the file behind an indexing item.
 * Both go to the options factory inside IntegrationFilterOptions, together with the field's saved
 * search settings. The integration's search action provider is then asked for search types, and a
 * non-success response is turned into an exception before the types are wrapped in the result
 * model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.IntegrationServices.Client;
using PriraTor.WebApps.Administration.Fields.Integration;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Integrations;
using PriraTor.WebApps.Integrations.Abstractions;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using PriraTor.WebApps.Seedwork.API.Utilities;
using PriraTor.WebApps.Util.Extensions;
using PriraTor.WebApps.Web.Helpers.Fields;
using PriraTor.WebApps.Web.Models.Fields;
using JetBrains.Annotations;
using MediatR;
using Microsoft.EntityFrameworkCore;

namespace PriraTor.WebApps.Web.Requests.Fields.Handlers
{
    /// <summary>
    /// MediatR resolves this handler for GetIntegrationSearchTypesRequest; its dependencies are set
    /// once in the constructor and only read afterwards.
    /// </summary>
    [UsedImplicitly]
    public class GetIntegrationSearchTypesRequestHandler : IRequestHandler<GetIntegrationSearchTypesRequest, IntegrationSearchTypes>
    {
        private readonly IFieldLocatorStrategy _fieldLocator;
        private readonly IntegrationRequestOptionsFactory _integrationRequestOptionsFactory;
        private readonly IntegrationProviderResolver _integrationService;
        private readonly IFormMetadataFactory _metadataFactory;
        private readonly SettingsModel _settingsModel;
        private readonly IFileStorageRepository _fileStorageRepository;
        private readonly IndexingReadContext _readModel;

        public GetIntegrationSearchTypesRequestHandler(IntegrationProviderResolver integrationProviderResolver, IFieldLocatorStrategy fieldLocator, IFormMetadataFactory metadataFactory, IntegrationRequestOptionsFactory integrationRequestOptionsFactory, SettingsModel settingsModel, IFileStorageRepository fileStorageRepository, IndexingReadContext readModel)
        {
            _integrationService = integrationProviderResolver;
            _fieldLocator = fieldLocator;
            _metadataFactory = metadataFactory;
            _integrationRequestOptionsFactory = integrationRequestOptionsFactory;
            _settingsModel = settingsModel;
            _fileStorageRepository = fileStorageRepository;
            _readModel = readModel;
        }

        public async Task<IntegrationSearchTypes> Handle(GetIntegrationSearchTypesRequest request, CancellationToken cancellationToken)
        {
            // A missing field, or one whose search is absent or disabled, ends in
            // InvalidOperationException. A field without an integration id instead gets a 500
            // response carrying a message.
            var field = _fieldLocator.GetField<IntegrationFindField>(request.PageId, request.FieldId) ?? throw new System.InvalidOperationException();
            if (field.Search == null || !field.Search.Enabled)
            {
                throw new System.InvalidOperationException();
            }

            var integrationId = field.IntegrationId ?? throw new HttpResponseException(HttpStatusCode.InternalServerError, "Integration is not configured");

            // Both metadata sets are awaited before Build, which receives them alongside the same
            // saved settings that decide whether file metadata is loaded at all.
            var metadata = await getFields(request.PageId, request.Payload.Fields, cancellationToken);

            var fileMetadata = await getFileMetadata(request.EntityId, request.PageId, field.Search.Settings);

            var filterOptions = new IntegrationFilterOptions
            {
                FieldsMetadata = metadata,
                FileMetadata = fileMetadata
            };
            var options = await _integrationRequestOptionsFactory.Build(field.Search.Settings, integrationId, filterOptions, cancellationToken);

            var integration = await _integrationService.ForInstance(integrationId, cancellationToken);
            // The provider is created with the Options half of the factory result, while the
            // Settings half is passed to GetSearchTypes.
            var action = integration.SearchActions.CreateActionProvider(field.Search.ActionId, options.Options);
            var response = await action.GetSearchTypes(options.Settings, cancellationToken);

            // This check runs before buildModel, so a failed response never reaches the result
            // model.
            IntegrationThrowHelper.ThrowIfNotSuccess(response.StatusCode, response.Errors);

            return buildModel(response.SearchTypes);
        }

        private async Task<IMetadataCollection> getFields(string pageId, Dictionary<string, string> requestFields, CancellationToken ct)
        {
            // A null dictionary returns the empty collection without looking up the page's fields.
            if (requestFields == null) return Metadata.Values.MetadataCollection.Empty;

            var pageFields = _fieldLocator.GetFields(pageId);

            // Each posted string becomes a single-value StringValues, so the pairs have the
            // key/StringValues shape that From takes.
            var fields = requestFields?.Select(pair => new KeyValuePair<string, Microsoft.Extensions.Primitives.StringValues>(pair.Key, new Microsoft.Extensions.Primitives.StringValues(pair.Value)));

            return await _metadataFactory.From(fields, pageFields, ct, true);
        }

        /// <summary>
        /// Returns empty metadata unless at least one saved setting value contains metadata
        /// placeholders, the entity id parses as a Guid and the page id matches a RIAPage among the
        /// app pages. For example, entityId "abc" fails TryParse and returns empty without any
        /// query. Otherwise it reads the item's file id from the indexing read model and returns
        /// the metadata of that stored file.
        /// </summary>
        private async Task<IMetadataCollection> getFileMetadata(string entityId, string pageId, SavedSetting[] settings)
        {
            //  only load the metadata if required
            if (!settings.Any(y => y.Value.HasMetadataPlaceholders())) return Metadata.Values.MetadataCollection.Empty;

            // request origin should be a indexing page
            //  sanity check we are actually on page

            if (!Guid.TryParse(entityId, out var itemId) || !_settingsModel.AppPages.Any(y => y.Id == pageId && y is Administration.Infrastructure.Models.Pages.RIAPage)) return Metadata.Values.MetadataCollection.Empty;

            // Only the file id is projected and the query is untracked, because the read model is
            // only queried here.
            var id = await _readModel.Items.Where(y => y.Id == itemId).Include(dto => dto.File).Select(y => y.File.Id).AsNoTracking().FirstOrDefaultAsync();

            var file = _fileStorageRepository.Get(id);

            return file.Metadata;
        }

        /// <summary>
        /// The response's search types are passed to the model unchanged.
        /// </summary>
        private static IntegrationSearchTypes buildModel(IEnumerable<SearchType> types)
        {
            return new IntegrationSearchTypes(types);
        }
    }
}
