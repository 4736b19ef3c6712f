/*
 * Returns the details and child entries of one browse node for an integration-backed find field on
 * a page. Handle locates the field and hands off to browseNode. browseNode builds filter options
 * from the submitted field values and, where applicable, the metadata of the file linked to the
 * entity, then has the options factory build the integration request options. When no node id is
 * supplied, a default container is resolved. The node's details are fetched before its children,
 * and a failed status on either call throws.
 */
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.Administration.Fields.Integration;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using PriraTor.WebApps.Bundle;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Integrations;
using PriraTor.WebApps.Integrations.Abstractions;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Metadata.Values;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using PriraTor.WebApps.Seedwork.API.Utilities;
using PriraTor.WebApps.Util;
using PriraTor.WebApps.Util.Extensions;
using PriraTor.WebApps.Util.Filter.API;
using PriraTor.WebApps.Util.Filter.Runtime;
using PriraTor.WebApps.Web.Helpers.Fields;
using PriraTor.WebApps.Web.Models.Fields;
using MediatR;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Primitives;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Field = PriraTor.WebApps.Administration.Fields.Field;
using IMetadataCollection = PriraTor.WebApps.Metadata.IMetadataCollection;

namespace PriraTor.WebApps.Web.Requests.Fields.Handlers;

public class GetBrowseNodeRequestHandler: IRequestHandler<GetBrowseNodeRequest, IntegrationBrowseResults>
{
    private readonly IFieldLocatorStrategy _fieldLocator;
    private readonly IntegrationRequestOptionsFactory _integrationRequestOptionsFactory;
    private readonly IntegrationProviderResolver _integrationProviderResolver;
    private readonly ILogger<GetBrowseNodeRequestHandler> _logger;
    private readonly IFormMetadataFactory _metadataFactory;
    private readonly IFileStorageRepository _fileStorageRepository;
    private readonly IndexingReadContext _readModel;
    private readonly SettingsModel _settingsModel;
    
    public GetBrowseNodeRequestHandler(IFieldLocatorStrategy fieldLocator,
        IntegrationProviderResolver integrationProviderResolver,
        IFormMetadataFactory metadataFactory, ILogger<GetBrowseNodeRequestHandler> logger,
        IntegrationRequestOptionsFactory integrationRequestOptionsFactory,
        IFileStorageRepository fileStorageRepository, IndexingReadContext readModel, 
        SettingsModel settingsModel)
    {
        _fieldLocator = fieldLocator;
        _integrationProviderResolver = integrationProviderResolver;
        _metadataFactory = metadataFactory;
        _logger = logger;
        _integrationRequestOptionsFactory = integrationRequestOptionsFactory;
        _fileStorageRepository = fileStorageRepository;
        _readModel = readModel;
        _settingsModel = settingsModel;
    }

    public async Task<IntegrationBrowseResults> Handle(GetBrowseNodeRequest getBrowseNode, CancellationToken cancellationToken)
    {
        // The field is looked up as an IntegrationFindField by page and field id; the payload's
        // node id may be null and is resolved later.
        var field = _fieldLocator.GetField<IntegrationFindField>(getBrowseNode.PageId, getBrowseNode.FieldId);
        var browseResults = await browseNode(cancellationToken, field, getBrowseNode.Payload.NodeId, getBrowseNode.PageId, 
            getBrowseNode.Payload, getBrowseNode.EntityId);
        return browseResults;
    }

    private async Task<IntegrationBrowseResults> browseNode(CancellationToken cancellationToken, IntegrationFindField field,
        string? nodeId, string pageId, IntegrationBrowsePayload payload, string entityId)
    {
        // A field with no integration instance id cannot be browsed, so the request fails with a
        // 500 before any metadata or provider work is done.
        if (!field.IntegrationId.HasValue)
        {
            throw new HttpResponseException(HttpStatusCode.InternalServerError, "Integration is not configured");
        }

        var instanceId = field.IntegrationId.GetValueOrDefault();

        var metadata = await getFields(pageId, payload.Fields, cancellationToken);
        var fileMetadata = await getFileMetadata(entityId, pageId, field.Browse.Settings);
        // Both metadata collections are passed to the options factory together with the browse
        // settings, so the built options and filter can draw on the submitted values and the
        // file's metadata.
        var filterOptions = new IntegrationFilterOptions
        {
            FieldsMetadata = metadata,
            FileMetadata = fileMetadata
        };

        var options = await _integrationRequestOptionsFactory.Build(field.Browse.Settings, instanceId, filterOptions,
            cancellationToken);

        //get node details
        switch (nodeId)
        {
            // Only a null node id triggers the default lookup; an empty string goes straight to
            // the provider. getDefaultNode can itself return null, which is then passed on
            // unchanged.
            case null:
                nodeId = await getDefaultNode(field, options.Filter);
                break;
        }
        
        var integration = await _integrationProviderResolver.ForInstance(instanceId, cancellationToken);
        var browseProvider = integration.BrowseActions.CreateActionProvider(field.Browse.ActionId, options.Options);

        // Children are requested by the id the provider reports in nodeResult, not the requested
        // id, so a resolved default container is browsed under its provider id.
        var nodeResult = await browseProvider.GetNodeDetails(options.Settings, nodeId, cancellationToken);
        // Throwing here means children are never fetched after a failed details lookup.
        IntegrationThrowHelper.ThrowIfNotSuccess(nodeResult.StatusCode, nodeResult.Errors);

        //get node contents;
        var contents = await browseProvider.GetNodeChildren(options.Settings, nodeResult.Node.Id, cancellationToken);
        IntegrationThrowHelper.ThrowIfNotSuccess(contents.StatusCode, contents.Errors);
        
        return IntegrationBrowseResults.FromIntegrationClient(nodeResult, contents);
    }

    private async Task<IMetadataCollection> getFileMetadata(string entityId, string pageId, SavedSetting[] settings)
    {
        // File metadata is only loaded when some saved setting value contains metadata
        // placeholders; otherwise no database or storage access happens.
        if (!settings.Any(y => y.Value.HasMetadataPlaceholders()))
        {
            return MetadataCollection.Empty;
        }

        // Entity ids that are not GUIDs yield empty file metadata rather than an error.
        if (!Guid.TryParse(entityId, out var itemId))
        {
            return MetadataCollection.Empty;
        }

        // The page id must match a configured app page of type RIAPage; other page types get no
        // file metadata.
        if (!_settingsModel.AppPages.Any(y => y.Id == pageId && y is RIAPage))
        {
            return MetadataCollection.Empty;
        }

        // Reads only the file id of the matching item without change tracking; if no item matches,
        // FirstOrDefaultAsync yields the default id, which is still passed to the repository.
        var fileId = await _readModel.Items
            .Where(y => y.Id == itemId)
            .Include(dto => dto.File)
            .Select(y => y.File.Id)
            .AsNoTracking()
            .FirstOrDefaultAsync();

        var file = _fileStorageRepository.Get(fileId);
        
        return file.Metadata;
    }

    private async Task<IMetadataCollection> getFields(string pageId, Dictionary<string, string>? requestFields, 
        CancellationToken ct)
    {
        // With no submitted field values there is nothing to map, so the page's field definitions
        // are not loaded.
        if (requestFields == null)
        {
            return MetadataCollection.Empty;
        }

        var definitions = _fieldLocator.GetFields(pageId);
        // Each string value is wrapped as StringValues so the pairs fit the metadata factory,
        // which combines them with the page's field definitions.
        var mappedFields = requestFields.Select(pair => new KeyValuePair<string, StringValues>(pair.Key, pair.Value));
        
        return await _metadataFactory.From(mappedFields, definitions, ct);
    }
    
    private async Task<string?> getDefaultNode(IntegrationFindField field, FilterHelper filterHelper)
    {
        _logger.LogDebug("node not provided, checking to see if default container configured");

        // The configured default container is run through the filter helper, and the processed
        // result wins only when it is not blank. For example, if processing yields whitespace, the
        // raw configured value is used as the node id.
        var filterdDefaultContainer = (string?)await filterHelper.Process(field.Browse?.DefaultContainer).ConfigureAwait(false);
        var nodeId = field.Browse?.DefaultContainer;

        if (!filterdDefaultContainer.IsNullOrWhitespace())
        {
            nodeId = filterdDefaultContainer;
        }
        
        // A null result means no default is configured; the caller then asks the provider for node
        // details with a null id.
        switch (nodeId)
        {
            case null:
                _logger.LogDebug("No default node configured");
                return null;
            default:
                _logger.LogDebug("Using default container {nodeId}", nodeId);
                return nodeId;
        }
    }
}
