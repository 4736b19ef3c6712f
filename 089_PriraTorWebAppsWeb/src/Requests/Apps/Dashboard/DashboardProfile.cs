/*
 * Sets up AutoMapper maps that turn configured dashboard panels into the tile models sent to the
 * client. Each connection panel kind maps to a DataTileConnection whose Type is a fixed string
 * ("single", "table", "tableExport", "chart"). Spacer panels map to a plain DataTile marked
 * "spacer".
 */
using AutoMapper;
using PriraTor.WebApps.Administration.Pages.Dashboard;
using PriraTor.WebApps.Administration.Pages.Dashboard.DataPanels;
using PriraTor.WebApps.Web.Authentication;
using PriraTor.WebApps.Web.Models;
using PriraTor.WebApps.Web.Models.Apps.Dashboard;
using PriraTor.WebApps.Web.Requests.Apps.Dashboard.Models;
using PriraTor.WebApps.Web.Requests.Apps.Dashboard.Notifications;
using MediatR;

namespace PriraTor.WebApps.Web.Requests.Apps.Dashboard;

internal class DashboardProfile : Profile
    {
        public DashboardProfile()
        {
            // The base map gives a DataPanel a DataTile without setting Type explicitly.
            CreateMap<DataPanel, DataTile> ();
            
            CreateMap<DataPanelSingleItem, DataTileConnection>()
                .ForMember(prop => prop.Type, field => field.MapFrom(map => "single"));

            CreateMap<DataPanelTable, DataTileConnection>()
                .ForMember(prop => prop.Type, field => field.MapFrom(map => "table"));

            CreateMap<DataPanelTableExport, DataTileConnection>()
                .ForMember(prop => prop.Type, field => field.MapFrom(map => "tableExport"));

            CreateMap<DataPanelChart, DataTileConnection>()
                .ForMember(prop => prop.Type, field => field.MapFrom(map => "chart"));
            
            CreateMap<DataPanelSpacer, DataTile>()
                .ForMember(prop => prop.Type, field => field.MapFrom(map => "spacer"));

        }
    }
