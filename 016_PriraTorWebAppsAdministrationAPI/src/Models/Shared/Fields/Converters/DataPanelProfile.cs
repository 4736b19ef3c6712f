// Written for the build: the dashboard data panel maps that AdministrationDashboardPageProfile's
// DataPanelMapper loads; not shipped. Each panel kind maps both ways between 015's stored panels and the
// API panels, single items and spacers through their converters beside this file, and the base types
// dispatch to the kind at hand.
using AutoMapper;
using Api = PriraTor.WebApps.Administration.API.Models.Apps.Dashboard.DataPanels;
using Stored = PriraTor.WebApps.Administration.Pages.Dashboard.DataPanels;

namespace PriraTor.WebApps.Administration.API.Models.Shared.Fields.Converters
{
    public class DataPanelProfile : Profile
    {
        public DataPanelProfile()
        {
            CreateMap<Stored.DataPanel, Api.DataPanel>()
                .Include<Stored.DataPanelSingleItem, Api.DataPanelSingleItem>()
                .Include<Stored.DataPanelSpacer, Api.DataPanelSpacer>()
                .Include<Stored.DataPanelTable, Api.DataPanelTable>()
                .Include<Stored.DataPanelChart, Api.DataPanelChart>();
            CreateMap<Api.DataPanel, Stored.DataPanel>()
                .Include<Api.DataPanelSingleItem, Stored.DataPanelSingleItem>()
                .Include<Api.DataPanelSpacer, Stored.DataPanelSpacer>()
                .Include<Api.DataPanelTable, Stored.DataPanelTable>()
                .Include<Api.DataPanelChart, Stored.DataPanelChart>();

            CreateMap<Stored.DataPanelSingleItem, Api.DataPanelSingleItem>().ConvertUsing<DataPanelSingleItemConverter>();
            CreateMap<Api.DataPanelSingleItem, Stored.DataPanelSingleItem>().ConvertUsing<DataPanelSingleItemConverter>();
            CreateMap<Stored.DataPanelSpacer, Api.DataPanelSpacer>().ConvertUsing<DataPanelSpacerConverter>();
            CreateMap<Api.DataPanelSpacer, Stored.DataPanelSpacer>().ConvertUsing<DataPanelSpacerConverter>();

            CreateMap<Stored.DataPanelTable, Api.DataPanelTable>()
                .ForMember(panel => panel.Type, cfg => cfg.MapFrom(_ => "table"));
            CreateMap<Api.DataPanelTable, Stored.DataPanelTable>();
            CreateMap<Stored.DataPanelChart, Api.DataPanelChart>()
                .ForMember(panel => panel.Type, cfg => cfg.MapFrom(_ => "chart"));
            CreateMap<Api.DataPanelChart, Stored.DataPanelChart>();
        }
    }
}
