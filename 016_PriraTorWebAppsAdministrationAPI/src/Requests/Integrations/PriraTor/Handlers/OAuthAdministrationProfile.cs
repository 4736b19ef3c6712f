/*
 * Maps shared OAuth option types to the administration API's OAuth models and back. The client
 * credentials maps reuse the base OAuth maps in both directions.
 */
using AutoMapper;

namespace PriraTor.WebApps.Administration.API.Requests.Integrations.PriraTor.Handlers
{
    using OAuth = Common.OAuth;
    internal class OAuthAdministrationProfile : Profile
    {
        public OAuthAdministrationProfile()
        {
            CreateMap<OAuth.OAuthOptions, Models.Shared.OAuth.OAuthAuthenticationOptions>().ReverseMap();
            // IncludeBase on each direction makes the inherited OAuth option members map through
            // the base map for the derived types.
            CreateMap<OAuth.ClientCredentialsOAuthOptions, Models.Shared.OAuth.ClientCredentialsAuthenticationOptions>()
                .IncludeBase<OAuth.OAuthOptions, Models.Shared.OAuth.OAuthAuthenticationOptions>()
                .ReverseMap()
                .IncludeBase<Models.Shared.OAuth.OAuthAuthenticationOptions, OAuth.OAuthOptions>();
        }
    }
}
