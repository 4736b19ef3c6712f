/*
 * Empty MediatR request that carries no data and is answered with a bool.
 */
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Pages
{
    public class GetAzureModeRequest : IRequest<bool>
    {
    }
}
