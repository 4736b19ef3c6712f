/*
 * MediatR request with no parameters, answered with the current authentication settings.
 */
using PriraTor.WebApps.Administration.API.Models.Authentication;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Authentication;

public class GetAuthenticationSettings : IRequest<AdminAuthenticationSettings>
{
}
