/*
 * Answers a lookup grid data query by running the table query of the integration configured on the
 * field, returning its rows with every property value turned into a string. Handle locates the
 * field and accepts only a connector import source. ExecuteQuery then builds field metadata from
 * the values sent with the request and gets filters and settings from
 * IntegrationRequestOptionsFactory. It resolves the integration provider by instance id and runs
 * the configured action. The result's status is checked before any row is mapped.
 */
namespace PriraTor.WebApps.Web.Requests.Fields.Handlers;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Administration.Fields;
using Administration.Fields.LookupGrid;
using Helpers.Fields;
using Integrations;
using Integrations.Abstractions;
using MediatR;
using Metadata.Values;
using Metadata;
using Microsoft.Extensions.Primitives;
using Models.Fields.LookupGrid;
using Seedwork.API.ErrorHandling;
using Seedwork.API.Utilities;
using LookupGridDataQueryRequest = PriraTor.WebApps.Web.Requests.Fields.LookupGridDataQueryRequest;

public sealed class LookupGridDataQueryRequestHandler :
        IRequestHandler<LookupGridDataQueryRequest, LookupGridDataQueryResult>
{
    private readonly IFieldLocatorStrategy _fieldLocator;
    private readonly IntegrationRequestOptionsFactory _integrationRequestOptionsFactory;
    private readonly IntegrationProviderResolver _integrationProviderResolver;
    private readonly IFormMetadataFactory _metadataFactory;

    public LookupGridDataQueryRequestHandler(
            IFieldLocatorStrategy fieldLocator,
            IntegrationProviderResolver integrationProviderResolver,
            IFormMetadataFactory metadataFactory,
            IntegrationRequestOptionsFactory integrationRequestOptionsFactory)
    {
        _fieldLocator = fieldLocator;
        _integrationProviderResolver = integrationProviderResolver;
        _metadataFactory = metadataFactory;
        _integrationRequestOptionsFactory = integrationRequestOptionsFactory;
    }

    public async Task<LookupGridDataQueryResult> Handle(
            LookupGridDataQueryRequest request,
            CancellationToken cancellationToken)
    {
        var fieldData = _fieldLocator.GetField<LookupGridField>(request.PageId, request.FieldId);

        // Any other import source type, or none at all, ends in a 500 response rather than an
        // empty result.
        switch (fieldData.ImportSource)
        {
            case LookupGridConnectorImportSource importSource:
                var result = await ExecuteQuery(request, importSource, cancellationToken)
                    .ConfigureAwait(false);
                return result;

            default:
                throw new HttpResponseException(
                        HttpStatusCode.InternalServerError,
                        "ImportSource is not configured");
        }
    }

    private async Task<LookupGridDataQueryResult> ExecuteQuery(
            LookupGridDataQueryRequest request,
            LookupGridConnectorImportSource importSource,
            CancellationToken cancellationToken)
    {
        var fieldMetadata = await GetFieldsMetadata(request.PageId, request.Fields, cancellationToken);

        // Only field metadata is passed on; with no FileMetadata and no FieldId, the factory adds
        // neither file metadata nor a current field value to the filters.
        var optionsFilterOptions = new IntegrationFilterOptions
        {
            FieldsMetadata = fieldMetadata
        };
        // InstanceId and ActionId may be null in configuration, so a missing one is reported as a
        // 500 naming it, before any integration call is made.
        var instanceId = importSource.InstanceId
                ?? throw new HttpResponseException(
                    HttpStatusCode.InternalServerError,
                    "ImportSource configuration requires a valid InstanceId");
        var actionId = importSource.ActionId
                ?? throw new HttpResponseException(
                    HttpStatusCode.InternalServerError,
                    "ImportSource configuration requires a valid ActionId");
        // Settings are resolved against the request's field values before the provider is
        // resolved.
        var options = await _integrationRequestOptionsFactory.Build(
            importSource.Settings,
            instanceId,
            optionsFilterOptions,
            cancellationToken);
        var integrationProvider = await _integrationProviderResolver.ForInstance(instanceId, cancellationToken);
        // The action provider receives the options holding both filters, while the query itself
        // gets the resolved settings.
        var tableQueryActionProvider = integrationProvider.TableQueryActions.CreateActionProvider(actionId, options.Options);
        var queryResult = await tableQueryActionProvider.ExecuteQuery(options.Settings, cancellationToken)
                .ConfigureAwait(false);

        // IntegrationThrowHelper checks the status code and errors before the rows are mapped.
        IntegrationThrowHelper.ThrowIfNotSuccess(queryResult.StatusCode, queryResult.Errors);

        return MapResult(queryResult);
    }

    private async Task<IMetadataCollection> GetFieldsMetadata(string pageId,
            IReadOnlyDictionary<string, string>? requestFields,
            CancellationToken cancellationToken)
    {
        // When no field values are sent, an empty metadata collection is used and the page's
        // fields are never loaded.
        if (requestFields == null)
        {
            return MetadataCollection.Empty;
        }

        var fields = _fieldLocator.GetFields(pageId);

        // Each single string value is wrapped into StringValues, the shape the metadata factory
        // takes alongside the page's field definitions.
        var fieldsCollection = requestFields.Select(pair =>
                new KeyValuePair<string, StringValues>(pair.Key, pair.Value));

        var metadata = await _metadataFactory.From(
                fieldsCollection, fields, cancellationToken, true);
        return metadata;
    }

    private static LookupGridDataQueryResult MapResult(TableQueryResult result)
    {
        // Null Rows become an empty array, so the result never carries null Rows.
        return new LookupGridDataQueryResult
        {
            Rows = result.Rows?.Select(MapResultRow).ToArray()
                   ?? Array.Empty<LookupGridDataQueryResultRow>()
        };
    }

    private static LookupGridDataQueryResultRow MapResultRow(TableQueryResultRow row)
    {
        // Each row keeps its property names, and every value goes through ConvertPropertyToString.
        return new LookupGridDataQueryResultRow
        {
            Properties = row.Properties.ToDictionary(kvp => kvp.Key,
                kvp => ConvertPropertyToString(kvp.Value))
        };
    }

    private static string? ConvertPropertyToString(object? propertyValue)
    {
        // Dates and times get fixed invariant formats: a DateOnly becomes year-month-day, and a
        // DateTime or DateTimeOffset gets seconds plus an offset such as +01:00. Other
        // IConvertible values use invariant culture, so 1.5 is always "1.5" whatever the server
        // culture. Order matters here: string and the date types are matched before IConvertible,
        // which they also implement. Null stays null.
        return propertyValue switch
        {
            null => null,
            DateOnly d => d.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture),
            DateTime dt => dt.ToString("yyyy-MM-ddTHH:mm:sszzz", System.Globalization.CultureInfo.InvariantCulture),
            DateTimeOffset dto => dto.ToString("yyyy-MM-ddTHH:mm:sszzz", System.Globalization.CultureInfo.InvariantCulture),
            TimeOnly t => t.ToString("HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture),
            string s => s,
            IConvertible convertible => convertible.ToString(System.Globalization.CultureInfo.InvariantCulture),
            _ => propertyValue.ToString()
        };
    }
}
