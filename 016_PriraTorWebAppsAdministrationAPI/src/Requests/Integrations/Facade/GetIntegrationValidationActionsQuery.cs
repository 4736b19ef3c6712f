/*
 * A MediatR request for the validation actions of one integration instance, answered with
 * ActionInfo entries.
 */
using System;
using System.Collections.Generic;
using PriraTor.IntegrationServices.Client;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Integrations.Facade;

public class GetIntegrationValidationActionsQuery : IRequest<IReadOnlyList<ActionInfo>>
{
    public required Guid InstanceId { get; init; }
}
