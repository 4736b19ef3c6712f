/*
 * Parameterless MediatR request answered with a LocalFileResponse; it carries no data.
 */
using MediatR;

namespace PriraTor.WebApps.Web.Requests.Partial;

public class GetLogo : IRequest<LocalFileResponse>
{
}
