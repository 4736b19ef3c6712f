// Written for the build: no handler of the fields API's connector validation (FieldsController.ConnectorValidation)
// was shipped. The field's connector validation rule runs its integration's validation action, as the integration
// handlers run theirs (IntegrationProviderResolver, with the rule's settings resolved against the posted field values
// by IntegrationRequestOptionsFactory), and its answer comes back.
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using Microsoft.Extensions.Primitives;
using PriraTor.WebApps.Administration.Validation.Fields;
using PriraTor.WebApps.Integrations;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Metadata.Values;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using PriraTor.WebApps.Seedwork.API.Utilities;
using PriraTor.WebApps.Web.Helpers.Fields;
using PriraTor.WebApps.Web.Models.Shared.Fields;

namespace PriraTor.WebApps.Web.Requests.Fields.Handlers;

/// <summary>
/// Runs one connector validation rule of a field against its integration and returns the
/// integration's verdict.
/// </summary>
public class ExecuteConnectorValidationRequestHandler : IRequestHandler<ExecuteConnectorValidationRequest, ConnectorValidationResponse>
{
    private readonly IFieldLocatorStrategy _fieldLocator;
    private readonly IFormMetadataFactory _metadataFactory;
    private readonly IntegrationProviderResolver _integrationProviderResolver;
    private readonly IntegrationRequestOptionsFactory _integrationRequestOptionsFactory;

    public ExecuteConnectorValidationRequestHandler(IFieldLocatorStrategy fieldLocator, IFormMetadataFactory metadataFactory,
        IntegrationProviderResolver integrationProviderResolver, IntegrationRequestOptionsFactory integrationRequestOptionsFactory)
    {
        _fieldLocator = fieldLocator;
        _metadataFactory = metadataFactory;
        _integrationProviderResolver = integrationProviderResolver;
        _integrationRequestOptionsFactory = integrationRequestOptionsFactory;
    }

    public async Task<ConnectorValidationResponse> Handle(ExecuteConnectorValidationRequest request, CancellationToken cancellationToken)
    {
        // A KeyNotFoundException is thrown both when the field is unknown and, in the next step,
        // when the rule is unknown.
        var field = _fieldLocator.GetField(request.PageId, request.FieldId)
                    ?? throw new KeyNotFoundException($"Unable to find field with id: {request.FieldId}");
        // The rule must be a ConnectorFieldValidation with the posted RuleId. A rule of another
        // type with the same id is not matched.
        var rule = field.FieldValidationSettings?.Rules?.OfType<ConnectorFieldValidation>().FirstOrDefault(y => y.Id == request.RuleId)
                   ?? throw new KeyNotFoundException($"Unable to find rule with id: {request.RuleId}");
        // A rule without an instance id fails with 500, giving the same message as a missing
        // action provider below.
        var instanceId = rule.InstanceId ?? throw new HttpResponseException(HttpStatusCode.InternalServerError, "Integration is not configured");

        IMetadataCollection metadata = MetadataCollection.Empty;
        // Posted values are read against all fields of the page, so rule settings can refer to any
        // field. With no posted fields, the metadata stays empty.
        if (request.Payload?.Fields != null)
            metadata = await _metadataFactory.From(request.Payload.Fields.Select(pair => new KeyValuePair<string, StringValues>(pair.Key, pair.Value)),
                _fieldLocator.GetFields(request.PageId), cancellationToken, true);
        // Null rule settings become an empty list. FieldId is set to the field's FieldName so the
        // settings can be resolved relative to the field under validation.
        var options = await _integrationRequestOptionsFactory.Build(rule.Settings ?? [], instanceId,
            new IntegrationFilterOptions { FieldsMetadata = metadata, FieldId = field.FieldName }, cancellationToken);
        var integration = await _integrationProviderResolver.ForInstance(instanceId, cancellationToken);
        // The action provider is chosen by the rule's ActionId using the built options. A null
        // provider is reported as a configuration error with status 500.
        var validation = integration.ValidationActions.CreateActionProvider(rule.ActionId, options.Options)
                         ?? throw new HttpResponseException(HttpStatusCode.InternalServerError, "Integration is not configured");
        // Validate receives the resolved Settings from the options factory, not the raw rule
        // settings.
        var result = await validation.Validate(options.Settings, cancellationToken);

        // Only Succeeded and Errors from the integration's result are passed back.
        return new ConnectorValidationResponse { Succeeded = result.Succeeded, Errors = result.Errors };
    }
}
