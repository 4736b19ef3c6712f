/*
 * Builds the integration settings view returned to callers. It copies the cached endpoint, API key
 * and SSL flag into the result. If an endpoint is configured, it also queries the integrations
 * repository for types, instances and service status, and asks the mediator for each instance's
 * usage count. Failures while querying are logged and turned into an ErrorMessage on the result
 * instead of being thrown, so the caller still gets the stored settings back.
 */
using PriraTor.WebApps.Administration.API.Models.Integrations.BRILELIN;
using PriraTor.WebApps.Administration.API.Requests.Integrations.Connectors;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Integrations.BRILELIN;
using MediatR;
using Microsoft.Extensions.Logging;

namespace PriraTor.WebApps.Administration.API.Requests.Integrations.BRILELIN.Handlers;

public class GetIntegrationsConfigurationHandler : IRequestHandler<GetIntegrationsConfiguration,
    IntegrationsConfiguration>
{
    private readonly SettingsManager _settingsManager;
    private readonly IntegrationsRepository _integrationsRepository;
    private readonly IMediator _mediator;
    private readonly ILogger<GetIntegrationsConfigurationHandler> _logger;

    public GetIntegrationsConfigurationHandler(SettingsManager settingsManager,
        IntegrationsRepository integrationsRepository, ILogger<GetIntegrationsConfigurationHandler> logger, IMediator mediator)
    {
        _settingsManager = settingsManager;
        _integrationsRepository = integrationsRepository;
        _logger = logger;
        _mediator = mediator;
    }
    public async Task<IntegrationsConfiguration> Handle(GetIntegrationsConfiguration request,
        CancellationToken cancellationToken)
    {
        var currentSettings = _settingsManager.Cached.IntegrationSettings;

        // These are declared outside the try so that whatever was built before a failure is still
        // attached to the result at the end.
        IntegrationServiceModel? integrationServiceDetails = null;
        ServiceStatus? integrationServiceStatus = null;

        var result = new IntegrationsConfiguration()
        {
            Endpoint = currentSettings.Endpoint,
            ApiKey = currentSettings.ApiKey,
            IgnoreSslErrors = currentSettings.IgnoreSslErrors
        };

        // With no endpoint there is nothing to query, so Service and Status stay unset on the
        // result.
        if (string.IsNullOrEmpty(currentSettings.Endpoint))
        {
            return result;
        }

        try
        {
            var integrationTypes = await _integrationsRepository.GetIntegrationTypes(cancellationToken);
            var existingIntegrationServices = await _integrationsRepository.GetExistingIntegrationInstances(cancellationToken);
            var statusInformation = await _integrationsRepository.GetCurrentIntegrationServiceInfo(cancellationToken);

            // statusInformation may be null. The null-conditional operators then leave every field
            // null, including RequestsSinceStartup, because ?. also skips the ToString call.
            integrationServiceStatus = new ServiceStatus()
            {
                ServerVersion = statusInformation?.ServerVersion,
                MinimumAPIVersion = statusInformation?.MinimumApiVersion,
                LatestAPIVersion = statusInformation?.LatestApiVersion,
                ServiceStarted = statusInformation?.StartedAt,
                RequestsSinceStartup = statusInformation?.TotalRequests.ToString(),

            };
            // IsAvailable is the inverse of the per-instance HasError flag. ToList materialises
            // the instances, so the usage loop below sets ConnectorUsages on the same objects that
            // end up in the result; a re-enumerated Select would build fresh ones.
            integrationServiceDetails = new IntegrationServiceModel()
            {
                IntegrationTypes = integrationTypes
                    .Select(type => new IntegrationType(type))
                ,

                IntegrationInstances = existingIntegrationServices
                    .Select(instanceResult => new ConnectorInstanceModel(instanceResult.Instance)
                    {
                        IsAvailable = !instanceResult.HasError
                    })
                    .ToList()
            };

            // Usage lookups run one at a time. If one throws, Status and Service are already
            // assigned, so the result carries both plus the error message, and the remaining
            // instances get no usage count from this loop.
            foreach (var integrationInstance in integrationServiceDetails.IntegrationInstances)
            {
                var usages = await _mediator.Send(new GetConnectorUsageRequest(integrationInstance.Id));

                integrationInstance.ConnectorUsages = usages.Usages.Count;
            }
        }
        catch (global::PriraTor.IntegrationServices.Client.ApiException apiException)
        {
            // For example, a 401 with body X gives "Integration responded with code:
            // 401.Response:X"; with an empty body only the code part is kept.
            result.ErrorMessage = $"Integration responded with code: {apiException.StatusCode}";

            if (!string.IsNullOrEmpty(apiException.Response))
            {
                result.ErrorMessage += ".Response:" + apiException.Response;
            }
            _logger.LogWarning(apiException, "Unable to get integration service details");
        }
        catch (Exception e)
        {
            // Only one level is unwrapped, so the message of a deeper inner exception is not
            // reached.
            if (e.InnerException != null)
            {
                result.ErrorMessage = e.InnerException.Message;
            }
            else
            {
                result.ErrorMessage = e.Message;
            }

            _logger.LogWarning(e, "Unable to get integration service details");
        }

        result.Service = integrationServiceDetails;
        result.Status = integrationServiceStatus;

        return result;
    }
}
