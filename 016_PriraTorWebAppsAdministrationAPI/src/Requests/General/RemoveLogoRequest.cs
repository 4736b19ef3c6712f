/*
 * Empty MediatR request with no parameters, answered with a bool.
 */
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.General;

public class RemoveLogoRequest : IRequest<bool>
{
}
