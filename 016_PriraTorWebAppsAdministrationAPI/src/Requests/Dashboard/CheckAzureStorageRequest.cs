/*
 * Empty MediatR request whose handler answers with a boolean.
 */
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Dashboard;

public class CheckAzureStorageRequest : IRequest<bool>
{
}
