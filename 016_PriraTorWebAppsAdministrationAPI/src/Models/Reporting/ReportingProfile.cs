/*
 * AutoMapper profile that maps report configuration models to their entities and back, together
 * with notification settings, email body types and every constraint type. The base configuration
 * map is declared first so that each subclass map can include it, and each constraint model maps
 * both ways to its entity.
 */
using AutoMapper;
using PriraTor.WebApps.Administration.API.Models.Reporting.Configuration;
using PriraTor.WebApps.Administration.API.Models.Reporting.Configuration.Contraints;
using PriraTor.WebApps.Administration.API.Models.Shared.Templates;
using PriraTor.WebApps.Administration.Infrastructure.Models.Reporting;
using PriraTor.WebApps.Administration.Infrastructure.Models.Reporting.Contraints;
using PriraTor.WebApps.Administration.Pages.Shared;

namespace PriraTor.WebApps.Administration.API.Models.Reporting
{
    internal class ReportingProfile : Profile
    {
        public ReportingProfile()
        {
            MapReportConfigurations();
        }

        private void MapReportConfigurations()
        {
            // Base map in both directions; the subclass maps below include its entity-to-model
            // form by type.
            CreateMap<ReportConfiguration, ReportConfigurationModel>()
                .ReverseMap();

            // Builds model to entity, reverses to entity to model, declares that map includes the
            // ReportConfiguration base map so base members are configured for the subclass, then
            // reverses once more to return to the model-to-entity direction.
            CreateMap<FormsReportConfigurationModel, FormsReportConfiguration>()
                .ReverseMap()
                .IncludeBase<ReportConfiguration, ReportConfigurationModel>()
                .ReverseMap();

            // Same chain as the forms map, for the indexing configuration.
            CreateMap<IndexingReportConfigurationModel, IndexingReportConfiguration>()
                .ReverseMap()
                .IncludeBase<ReportConfiguration, ReportConfigurationModel>()
                .ReverseMap();
            
            // Body type enum mapped both ways.
            CreateMap<EmailBodyTypeModel, EmailBodyType>().ReverseMap();

            CreateMap<NotificationConfigurationModel, NotificationConfiguration>().ReverseMap();  

            // Each constraint model gets its own two-way map; subclasses of
            // ItemDateConstraintModel are listed one by one rather than through the base map.
            CreateMap<CreatedConstraintModel, CreatedConstraint>().ReverseMap();

            CreateMap<LastModifiedConstraintModel, LastModifiedConstraint>().ReverseMap();
                       
            CreateMap<ItemConstraintModel, ItemConstraint>().ReverseMap();

            CreateMap<ItemDateConstraintModel, ItemDateConstraint>().ReverseMap();

            CreateMap<ActionConstraintModel, ActionConstraint>().ReverseMap();

            CreateMap<MetadataConstraintModel, MetadataConstraint>().ReverseMap();

            CreateMap<LastActionUserConstraintModel, LastActionUserConstraint>().ReverseMap();

            CreateMap<InQueueSinceConstraintModel, InQueueSinceConstraint>().ReverseMap();
        }
    }
}
