/*
 * Declares the AutoMapper rules that turn imported models back into domain entities for
 * ImportFromJson. Besides copying members, several maps use AfterMap to fill foreign keys that the
 * models do not carry. A project puts its own Id on its authentication profile, jobs, project
 * headers and schedules. A job puts its Id on its column mappings, headers and query parameters. A
 * parent's AfterMap runs after its child collections have been mapped, so the parent's Id is the
 * value that remains on each child.
 */
using AutoMapper;

namespace PriraTor.RestSync.ImportExport;

internal class ModelToEntityProfile : Profile
{
    public ModelToEntityProfile()
    {
        CreateMap<Models.Project, Domain.Entities.Project>()
            .AfterMap((source, destination) =>
            {
                destination.Authentication.ProjectId = source.Id;

                foreach (var job in destination.Jobs)
                    job.ProjectId = source.Id;

                foreach (var requestHeader in destination.RequestHeaders)
                    requestHeader.ProjectId = source.Id;

                foreach (var schedule in destination.Schedules)
                    schedule.ProjectId = source.Id;
            });

        CreateMap<Models.AuthenticationProfile, Domain.Entities.AuthenticationProfile>()
            .IncludeAllDerived();

        CreateMap<Models.NoneAuthenticationProfile, Domain.Entities.NoneAuthenticationProfile>();
        CreateMap<Models.BasicAuthenticationProfile, Domain.Entities.BasicAuthenticationProfile>();
        CreateMap<Models.OAuthAuthenticationProfile, Domain.Entities.OAuthAuthenticationProfile>();
        CreateMap<Models.JobPacAuthenticationProfile, Domain.Entities.JobPacAuthenticationProfile>();
        CreateMap<Models.AuthenticationTypes, Domain.Enums.AuthenticationTypes>();

        CreateMap<Models.Job, Domain.Entities.Job>()
            .AfterMap((source, destination) =>
            {
                foreach (var itemPropertyColumnMapping in destination.ItemPropertyColumnMappings)
                    itemPropertyColumnMapping.JobId = source.Id;
                
                foreach (var requestHeader in destination.RequestHeaders)
                    requestHeader.JobId = source.Id;
                
                foreach (var queryParameter in destination.QueryParameters)
                    queryParameter.JobId = source.Id;
            });
        CreateMap<Models.JobSourceTypes, Domain.Enums.JobSourceTypes>();

        // Used on its own, this map sets JobId to the parameter's own Id. Inside a Job mapping,
        // the Job's AfterMap runs later and replaces that value with the job's Id. The same holds
        // for job headers and column mappings.
        CreateMap<Models.QueryParameter, Domain.Entities.JobQueryParameter>()
            .AfterMap((source, destination) => { destination.JobId = source.Id; });
        CreateMap<Models.RequestHeader, Domain.Entities.JobRequestHeader>()
            .AfterMap((source, destination) => { destination.JobId = source.Id; });

        CreateMap<Models.OAuthGrantTypes, Domain.Enums.OAuthGrantTypes>();
        CreateMap<Models.OAuthClientAuthenticationTypes, Domain.Enums.OAuthClientAuthenticationTypes>();

        CreateMap<Models.PagingStrategies, Domain.Enums.PagingStrategies>();

        // RequestHeader has two entity maps. The type of the destination property picks this map
        // for project headers and JobRequestHeader for job headers.
        CreateMap<Models.RequestHeader, Domain.Entities.ProjectRequestHeader>()
            .AfterMap((source, destination) => { destination.ProjectId = source.Id; });

        CreateMap<Models.RefreshOptions, Domain.Entities.RefreshOptions>();
        CreateMap<Models.RefreshStrategy, Domain.Enums.RefreshStrategy>();

        CreateMap<Models.Schedule, Domain.Entities.Schedule>()
            .AfterMap((source, destination) => { destination.ProjectId = source.Id; });
        CreateMap<Models.ScheduleTypes, Domain.Enums.ScheduleTypes>();

        CreateMap<Models.ItemPropertyColumnMapping, Domain.Entities.ItemPropertyColumnMapping>()
            .AfterMap((source, destination) => { destination.JobId = source.Id; });
    }
}
