// Written for the build: no handler of the fields API's search constraints (FieldsController.GetSearchConstraints) was
// shipped. A find field's default search constraints (its search display's, as the field's view model lists them,
// VueSearchConfiguration) with each constraint's placeholder filled from the related fields' values, through the
// filter the integration handlers build for the field's search (IntegrationRequestOptionsFactory); a field with no
// enabled default constraints gives none.
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using Microsoft.Extensions.Primitives;
using PriraTor.WebApps.Administration.Fields.Integration;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Metadata.Values;
using PriraTor.WebApps.Seedwork.API.Utilities;
using PriraTor.WebApps.Web.Helpers.Fields;

namespace PriraTor.WebApps.Web.Requests.Fields.Handlers;

/// <summary>
/// Answers a search-constraints request for an integration find field by locating the field on the
/// page and returning an empty result unless its search display has enabled default constraints.
/// Otherwise it turns the request's posted field values into metadata, passes that metadata to the
/// options factory to get a filter, and copies each default constraint with its placeholder run
/// through that filter. The placeholders are thus filled from the related fields' current values.
/// </summary>
public class GenerateSearchConstraintsRequestHandler : IRequestHandler<GenerateSearchConstraintsRequest, VueDefaultConstraints>
{
    private readonly IFieldLocatorStrategy _fieldLocator;
    private readonly IFormMetadataFactory _metadataFactory;
    private readonly IntegrationRequestOptionsFactory _integrationRequestOptionsFactory;

    public GenerateSearchConstraintsRequestHandler(IFieldLocatorStrategy fieldLocator, IFormMetadataFactory metadataFactory,
        IntegrationRequestOptionsFactory integrationRequestOptionsFactory)
    {
        _fieldLocator = fieldLocator;
        _metadataFactory = metadataFactory;
        _integrationRequestOptionsFactory = integrationRequestOptionsFactory;
    }

    public async Task<VueDefaultConstraints> Handle(GenerateSearchConstraintsRequest request, CancellationToken cancellationToken)
    {
        // A null from the locator becomes a KeyNotFoundException.
        var field = _fieldLocator.GetField<IntegrationFindField>(request.PageId, request.FieldId)
                    ?? throw new KeyNotFoundException($"Unable to find field with id: {request.FieldId}");
        var constraints = field.Search?.Display?.DefaultConstraints;
        // The property pattern also matches null, so a missing search, display or constraints
        // object gives the same empty result as Enabled being false.
        if (constraints is not { Enabled: true })
            return new VueDefaultConstraints();

        // A null payload passes null fields, which getFields turns into empty metadata.
        var metadata = await getFields(request.PageId, request.Payload?.Fields, cancellationToken);
        // Null settings become an empty list, and a missing integration id becomes its type's
        // default value.
        var options = await _integrationRequestOptionsFactory.Build(field.Search.Settings ?? [], field.IntegrationId.GetValueOrDefault(),
            new IntegrationFilterOptions { FieldsMetadata = metadata }, cancellationToken);

        var conditions = new List<VueDefaultConstraint>();
        // Placeholders are awaited one at a time, so the conditions keep the configured order; a
        // null list gives an empty array.
        foreach (var constraint in constraints.Constraints ?? [])
        {
            conditions.Add(new VueDefaultConstraint
            {
                Property = constraint.Property,
                Operator = constraint.Operator,
                Value = (string)await options.Filter.Process(constraint.Placeholder, false),
                Hidden = constraint.Hidden
            });
        }

        return new VueDefaultConstraints { Type = constraints.Type, Conditions = conditions.ToArray() };
    }

    /// <summary>
    /// Without posted fields, the metadata factory is never called. Otherwise each posted value is
    /// wrapped as StringValues and matched against the page's fields.
    /// </summary>
    private async Task<IMetadataCollection> getFields(string pageId, Dictionary<string, string> requestFields, CancellationToken ct)
    {
        if (requestFields == null)
            return MetadataCollection.Empty;

        var values = requestFields.Select(pair => new KeyValuePair<string, StringValues>(pair.Key, pair.Value));
        return await _metadataFactory.From(values, _fieldLocator.GetFields(pageId), ct, true);
    }
}
