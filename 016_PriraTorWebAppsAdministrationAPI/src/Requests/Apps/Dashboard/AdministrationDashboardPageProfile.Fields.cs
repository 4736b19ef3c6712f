// Written for the build: the field maps of AdministrationDashboardPageProfile (its mapFields part, which the constructor calls and
// which was not shipped). Page fields go both ways between the stored fields and the API field models
// through FieldMapper, the profile's FieldModelProfile mapper, as the page maps above expect.
using AutoMapper;

namespace PriraTor.WebApps.Administration.API.Requests.Apps.Dashboard
{
    internal partial class AdministrationDashboardPageProfile
    {
        private void mapFields()
        {
            CreateMap<PriraTor.WebApps.Administration.Fields.Field, PriraTor.WebApps.Administration.API.Models.Shared.Fields.Models.Field>()
                .ConvertUsing((field, _, _) => FieldMapper.Map<PriraTor.WebApps.Administration.API.Models.Shared.Fields.Models.Field>(field));
            CreateMap<PriraTor.WebApps.Administration.API.Models.Shared.Fields.Models.Field, PriraTor.WebApps.Administration.Fields.Field>()
                .ConvertUsing((field, _, _) => FieldMapper.Map<PriraTor.WebApps.Administration.Fields.Field>(field));
        }
    }
}

namespace PriraTor.WebApps.Administration.API.Requests.Apps.Dashboard
{
    // The data panel maps (mapDataPanels, called by the constructor and not shipped): page panels go
    // both ways through DataPanelMapper, the profile's DataPanelProfile mapper.
    internal partial class AdministrationDashboardPageProfile
    {
        private void mapDataPanels()
        {
            CreateMap<PriraTor.WebApps.Administration.Pages.Dashboard.DataPanels.DataPanel, PriraTor.WebApps.Administration.API.Models.Apps.Dashboard.DataPanels.DataPanel>()
                .ConvertUsing((panel, _, _) => DataPanelMapper.Map<PriraTor.WebApps.Administration.API.Models.Apps.Dashboard.DataPanels.DataPanel>(panel));
            CreateMap<PriraTor.WebApps.Administration.API.Models.Apps.Dashboard.DataPanels.DataPanel, PriraTor.WebApps.Administration.Pages.Dashboard.DataPanels.DataPanel>()
                .ConvertUsing((panel, _, _) => DataPanelMapper.Map<PriraTor.WebApps.Administration.Pages.Dashboard.DataPanels.DataPanel>(panel));
        }
    }
}
