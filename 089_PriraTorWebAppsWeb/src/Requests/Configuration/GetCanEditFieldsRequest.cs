/*
 * MediatR request with no inputs whose handler answers a yes/no value.
 */
namespace PriraTor.WebApps.Web.Requests.Configuration;

using MediatR;

public class GetCanEditFieldsRequest : IRequest<bool>
{
}
