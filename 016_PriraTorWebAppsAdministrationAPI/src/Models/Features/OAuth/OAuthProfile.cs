/*
 * Registers an AutoMapper map from OAuthProvider to OAuthProviderModel that derives TokenExpiresAt
 * as LastUpdated plus TokenDuration seconds, so 10:00 with a duration of 3600 gives 11:00.
 */
using AutoMapper;
using PriraTor.WebApps.Administration.Infrastructure.Models.OAuth;

namespace PriraTor.WebApps.Administration.API.Models.Features.OAuth
{
    public class OAuthProfile : Profile
    {
        public OAuthProfile()
        {
            CreateMap<OAuthProvider, OAuthProviderModel>()
                .ForMember(y => y.TokenExpiresAt, cfg => { cfg.MapFrom(x => x.LastUpdated.AddSeconds(x.TokenDuration)); });
        }
    }
}
