/*
 * Declares the AutoMapper rules that turn domain entities and enums into the export model types
 * for the export path of ImportExportService. The map for the abstract authentication profile
 * includes all derived maps, so each concrete entity becomes the matching concrete model and keeps
 * its JSON discriminator. Job headers and project headers both map to the one RequestHeader model,
 * so exported JSON does not record which kind of owner a header came from.
 */
using AutoMapper;

namespace PriraTor.RestSync.ImportExport;

internal class EntityToModelProfile : Profile
{
    public EntityToModelProfile()
    {
        // Without IncludeAllDerived, mapping a Project's Authentication through its base type
        // would not use the concrete profile map for the runtime type.
        CreateMap<Domain.Entities.AuthenticationProfile, Models.AuthenticationProfile>()
            .IncludeAllDerived();

        CreateMap<Domain.Entities.NoneAuthenticationProfile, Models.NoneAuthenticationProfile>();
        CreateMap<Domain.Entities.BasicAuthenticationProfile, Models.BasicAuthenticationProfile>();
        CreateMap<Domain.Entities.OAuthAuthenticationProfile, Models.OAuthAuthenticationProfile>();
        CreateMap<Domain.Entities.JobPacAuthenticationProfile, Models.JobPacAuthenticationProfile>();
        CreateMap<Domain.Enums.AuthenticationTypes, Models.AuthenticationTypes>();

        CreateMap<Domain.Entities.Job, Models.Job>();
        CreateMap<Domain.Entities.JobQueryParameter, Models.QueryParameter>();
        CreateMap<Domain.Entities.JobRequestHeader, Models.RequestHeader>();
        CreateMap<Domain.Enums.JobSourceTypes, Models.JobSourceTypes>();

        CreateMap<Domain.Enums.OAuthGrantTypes, Models.OAuthGrantTypes>();
        CreateMap<Domain.Enums.OAuthClientAuthenticationTypes, Models.OAuthClientAuthenticationTypes>();

        CreateMap<Domain.Enums.PagingStrategies, Models.PagingStrategies>();

        CreateMap<Domain.Entities.Project, Models.Project>();

        CreateMap<Domain.Entities.ProjectRequestHeader, Models.RequestHeader>();

        CreateMap<Domain.Entities.RefreshOptions, Models.RefreshOptions>();
        CreateMap<Domain.Enums.RefreshStrategy, Models.RefreshStrategy>();

        CreateMap<Domain.Entities.Schedule, Models.Schedule>();
        CreateMap<Domain.Enums.ScheduleTypes, Models.ScheduleTypes>();

        CreateMap<Domain.Entities.ItemPropertyColumnMapping, Models.ItemPropertyColumnMapping>();
    }
}
