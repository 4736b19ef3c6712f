/*
 * Parameterless MediatR query whose response is an array of Instance models.
 */
using PriraTor.WebApps.Administration.API.Models.Integrations.PriraTor;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Integrations.PriraTor;

public class GetInstancesRequest : IRequest<Instance[]>
{
}
