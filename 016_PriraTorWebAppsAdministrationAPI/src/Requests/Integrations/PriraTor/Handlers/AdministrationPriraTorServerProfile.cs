/*
 * AutoMapper profile that maps stored server instances and pools to the API models, and API
 * instances to and from the integration Instance type.
 */
using AutoMapper;
using PriraTor.WebApps.Administration.API.Models.Integrations.PriraTor;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Administration.Infrastructure.Models.Integrations.PriraTor;
using PriraTorIntegration = PriraTor.WebApps.Integrations.PriraTor.Instance;
using PriraTorServerInstance = PriraTor.WebApps.Administration.Infrastructure.Models.Integrations.PriraTor.PriraTorServerInstance;

namespace PriraTor.WebApps.Administration.API.Requests.Integrations.PriraTor.Handlers;

internal class AdministrationPriraTorServerProfile : Profile
{
    public AdministrationPriraTorServerProfile()
    {
        // Authentication is not mapped, so the API model is left without it.
        CreateMap<PriraTorServerInstance, Instance>()
            .ForMember(i => i.Authentication, c => c.Ignore());
        // MemberList.None turns off unmapped-member validation for this map.
        CreateMap<PriraTorServerPool, Pool>(MemberList.None);
        CreateMap<UpdatePoolPayload, PriraTorServerPool>();
        
        // Id is not taken from the API model.
        CreateMap<Instance, PriraTorIntegration>()
            .ForMember(i => i.Id, c => c.Ignore());
        CreateMap<PriraTorIntegration, Instance>();
    }
}
