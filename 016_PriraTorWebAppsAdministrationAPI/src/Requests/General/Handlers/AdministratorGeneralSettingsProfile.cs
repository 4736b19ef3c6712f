/*
 * Configures AutoMapper conversions for the administration settings API. Global placeholders map
 * both ways by matching member names. The general settings entity maps to and from the admin
 * settings model through two explicit one-way maps. Handlers build their mapper from this profile,
 * so a new settings member must be handled in both general settings maps to travel in each
 * direction.
 */
using AutoMapper;

using PriraTor.WebApps.Administration.API.Models.GlobalPlaceholders;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Administration.Infrastructure.Models.GlobalPlaceholders;

namespace PriraTor.WebApps.Administration.API.Requests.General.Handlers
{
    public class AdministratorGeneralSettingsProfile : Profile
    {
        public AdministratorGeneralSettingsProfile()
        {
            // ReverseMap registers the opposite direction from the same configuration, so
            // placeholder members are matched by name both ways with no per-member rules.
            CreateMap<GlobalPlaceholder, GlobalPlaceholderModel>()
                .ReverseMap();

            // In each ForMember call the first lambda picks the destination member and the MapFrom
            // lambda reads the source object, whatever the parameter names say. AdminPassword and
            // OtherAdminUsers are ignored, so a mapped model keeps whatever values those members
            // start with, and configuration validation does not report them as unmapped.
            CreateMap<GeneralSettings, Models.GeneralAdminSettings>()
                .ForMember(source => source.AdminPassword, map => map.Ignore())
                .ForMember(source => source.ShowRiaSearchBox,
                    map => map.MapFrom(target => target.ShowRiaSearchBox))
                .ForMember(source => source.EnableFrontEndFieldEditing,
                    map => map.MapFrom(target => target.EnableFrontEndFieldEditing))
                .ForMember(source => source.RiaSearchAllOnDefault,
                    map => map.MapFrom(target => target.RiaSearchAllOnDefault))
                .ForMember(source => source.HomePageSettings,
                    map => map.MapFrom(target => target.HomePageSettings))
                .ForMember(source => source.NavMenuSettings,
                    map => map.MapFrom(target => target.NavMenuSettings))
                .ForMember(source => source.QueueScannerInterval,
                    map => map.MapFrom(target => target.QueueScannerInterval))
                .ForMember(source => source.LoginHelpTextHtml,
                    map => map.MapFrom(target => target.LoginHelpTextHtml))
                .ForMember(source => source.InMaintenanceMode,
                    map => map.MapFrom(target => target.InMaintenanceMode))
                .ForMember(source => source.OtherAdminUsers, map => map.Ignore());

            // Mirrors the map above for writing back to the entity and ignores the same two
            // members. A model coming in therefore never overwrites the stored AdminPassword or
            // OtherAdminUsers through this mapping.
            CreateMap<Models.GeneralAdminSettings, GeneralSettings>()
                .ForMember(source => source.AdminPassword, map => map.Ignore())
                .ForMember(source => source.ShowRiaSearchBox,
                    map => map.MapFrom(target => target.ShowRiaSearchBox))
                .ForMember(source => source.RiaSearchAllOnDefault,
                    map => map.MapFrom(target => target.RiaSearchAllOnDefault))
                .ForMember(source => source.HomePageSettings,
                    map => map.MapFrom(target => target.HomePageSettings))
                .ForMember(source => source.NavMenuSettings,
                    map => map.MapFrom(target => target.NavMenuSettings))
                .ForMember(source => source.QueueScannerInterval,
                    map => map.MapFrom(target => target.QueueScannerInterval))
                .ForMember(source => source.LoginHelpTextHtml,
                    map => map.MapFrom(target => target.LoginHelpTextHtml))
                .ForMember(source => source.InMaintenanceMode,
                    map => map.MapFrom(target => target.InMaintenanceMode))
                .ForMember(source => source.EnableFrontEndFieldEditing,
                    map => map.MapFrom(target => target.EnableFrontEndFieldEditing))
                .ForMember(source => source.OtherAdminUsers, map => map.Ignore());
        }
    }
}
