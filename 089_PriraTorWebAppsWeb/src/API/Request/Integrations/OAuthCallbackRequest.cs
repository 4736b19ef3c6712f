/*
 * An empty MediatR request with no response value and no data.
 */
using PriraTor.IntegrationServices.Client;
using MediatR;
using Microsoft.Extensions.Configuration;

namespace PriraTor.WebApps.Web.API.Request.Integrations
{
    public class OAuthCallbackRequest : IRequest
    {
    }
}
