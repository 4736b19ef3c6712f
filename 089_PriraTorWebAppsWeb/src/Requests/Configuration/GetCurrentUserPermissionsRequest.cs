namespace PriraTor.WebApps.Web.Requests.Configuration;

using MediatR;

/// <summary>
/// Gets the users current permissions
/// </summary>
public class GetCurrentUserPermissionsRequest : IRequest<string[]>
{

}
