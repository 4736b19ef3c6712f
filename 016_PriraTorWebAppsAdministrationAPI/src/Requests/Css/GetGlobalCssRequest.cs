/*
 * Parameterless MediatR request for the global custom stylesheet text.
 */
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Css;

internal class GetGlobalCssRequest : IRequest<string>
{
}
