/*
 * Defines the AutoMapper maps between the API's settings and placeholder models and the stored
 * settings models, so the settings handlers can convert in both directions. Placeholders map both
 * ways through ReverseMap. The two general-settings maps are written out as mirror images: the
 * same members are copied and the same two are skipped. Members not listed are left to
 * AutoMapper's match-by-name convention.
 */
using AutoMapper;
using PriraTor.WebApps.Administration.API.Models;
using PriraTor.WebApps.Administration.API.Models.GlobalPlaceholders;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Administration.Infrastructure.Models.GlobalPlaceholders;

namespace PriraTor.WebApps.Administration.API.Requests.Handlers
{
    public class AdministratorGeneralSettingsProfile : Profile
    {
        public AdministratorGeneralSettingsProfile()
        {
            // ReverseMap registers GlobalPlaceholderModel to GlobalPlaceholder as well, using the
            // same member matching.
            CreateMap<GlobalPlaceholder,GlobalPlaceholderModel>().ReverseMap();
            // In each ForMember, the first lambda picks the destination member and the MapFrom
            // lambda reads the source object, whatever the parameter names say. AdminPassword and
            // OtherAdminUsers are ignored, so they come out at their defaults and callers must set
            // them by hand.
            CreateMap<GeneralSettings, GeneralAdminSettings>()
                .ForMember(source => source.AdminPassword, map => map.Ignore())
                .ForMember(source => source.ShowRiaSearchBox, map => map.MapFrom(target => target.ShowRiaSearchBox))
                .ForMember(source => source.RiaSearchAllOnDefault, map => map.MapFrom(target => target.RiaSearchAllOnDefault))
                .ForMember(source => source.HomePageSettings, map => map.MapFrom(target => target.HomePageSettings))
                .ForMember(source => source.NavMenuSettings, map => map.MapFrom(target => target.NavMenuSettings))
                .ForMember(source => source.QueueScannerInterval, map => map.MapFrom(target => target.QueueScannerInterval))
                .ForMember(source => source.LoginHelpTextHtml, map => map.MapFrom(target => target.LoginHelpTextHtml))
                .ForMember(source => source.InMaintenanceMode, map => map.MapFrom(target => target.InMaintenanceMode))
                .ForMember(source => source.OtherAdminUsers, map => map.Ignore());
            // Reverse direction, used when a request is saved; the same two members are ignored
            // here too.
            CreateMap<GeneralAdminSettings, GeneralSettings>()
                .ForMember(source => source.AdminPassword, map => map.Ignore())
                .ForMember(source => source.ShowRiaSearchBox, map => map.MapFrom(target => target.ShowRiaSearchBox))
                .ForMember(source => source.RiaSearchAllOnDefault, map => map.MapFrom(target => target.RiaSearchAllOnDefault))
                .ForMember(source => source.HomePageSettings, map => map.MapFrom(target => target.HomePageSettings))
                .ForMember(source => source.NavMenuSettings, map => map.MapFrom(target => target.NavMenuSettings))
                .ForMember(source => source.QueueScannerInterval, map => map.MapFrom(target => target.QueueScannerInterval))
                .ForMember(source => source.LoginHelpTextHtml, map => map.MapFrom(target => target.LoginHelpTextHtml))
                .ForMember(source => source.InMaintenanceMode, map => map.MapFrom(target => target.InMaintenanceMode))
                .ForMember(source => source.OtherAdminUsers, map => map.Ignore());
        }
    }
}
