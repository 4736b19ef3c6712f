/*
 * AutoMapper profile that maps the API and integration Instance types in both directions and maps
 * each authentication model to its integration counterpart. A base map between the two
 * authentication root types is declared first. Each concrete pair includes that base map in both
 * directions, so a map requested at the base types dispatches by runtime type.
 */
using AutoMapper;
using PriraTor.WebApps.Administration.API.Models.Integrations.PriraTor;
using PriraTor.WebApps.Integrations.PriraTor;

namespace PriraTor.WebApps.Administration.API.Requests.Integrations.PriraTor.Handlers;

public class PriraTorAdministrationProfile : Profile
{
    public PriraTorAdministrationProfile()
    {
        CreateMap<Models.Integrations.PriraTor.Instance, global::PriraTor.WebApps.Integrations.PriraTor.Instance>()
            .ReverseMap();

        addAuthenticationMaps();
    }

    #region Private Methods

    private void addAuthenticationMaps()
    {
        CreateMap<PriraTorServerAuthentication, AuthenticationBase>()
            .ReverseMap();

        addAuthenticationMap<NoPriraTorServerAuthentication, global::PriraTor.WebApps.Integrations.PriraTor.Authentication.NoAuthentication>();
        addAuthenticationMap<OAuthPriraTorAuthentication, global::PriraTor.WebApps.Integrations.PriraTor.Authentication.OAuthAuthentication>();
        addAuthenticationMap<ApiKeyPriraTorServerAuthentication, global::PriraTor.WebApps.Integrations.PriraTor.Authentication.ApiKeyAuthentication>();
    }

    /// <summary>
    /// Both type parameters are constrained to the authentication roots. IncludeBase on each
    /// direction lets a base-pair map choose this subtype pair; for example, an
    /// OAuthPriraTorAuthentication becomes an OAuthAuthentication.
    /// </summary>
    private void addAuthenticationMap<TModel, TType>() where TModel : PriraTorServerAuthentication
        where TType : AuthenticationBase
    {
        CreateMap<TModel, TType>()
            .IncludeBase<PriraTorServerAuthentication, AuthenticationBase>()
            .ReverseMap()
            .IncludeBase<AuthenticationBase, PriraTorServerAuthentication>();
    }

    #endregion
}
