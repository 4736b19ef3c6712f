/*
 * A MediatR request for the validation template of one action on an integration instance; both
 * members are required at creation.
 */
using System;
using PriraTor.WebApps.Administration.API.Models.Integrations.BRILELIN;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Integrations.Facade;

public class GetIntegrationValidationTemplateQuery : IRequest<IntegrationValidationTemplate>
{
    public required Guid InstanceId { get; init; }
    public required string ActionId { get; init; }
}
