/*
 * Carries the id of one integration through MediatR and is answered with the interactive
 * authorisation type, an authorisation URL and a redirect URL. The id is fixed at construction.
 */
using MediatR;
using System;
using PriraTor.IntegrationServices.Client;

namespace PriraTor.WebApps.Web.API.Request.Integrations
{

    public class GetAuthorisationParamsResponse
    {
        public InteractiveAuthorisationTypes Type { get; set; }
        public string AuthorisationUrl { get; set; }
        public string RedirectUrl { get; set; }
    }

    public class GetAuthParametersRequest : IRequest<GetAuthorisationParamsResponse>
    {
        public GetAuthParametersRequest(Guid integrationId)
        {
            IntegrationId = integrationId;
        }

        public Guid IntegrationId { get; }
    }
}
