/*
 * Parameterless MediatR request whose handler returns the custom stylesheet file.
 */
using MediatR;

namespace PriraTor.WebApps.Web.Requests.Partial;

public class GetCustomCss : IRequest<LocalFileResponse>
{
}
