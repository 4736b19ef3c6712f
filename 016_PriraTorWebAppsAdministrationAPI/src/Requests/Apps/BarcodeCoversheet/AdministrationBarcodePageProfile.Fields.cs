// Written for the build: the field maps of AdministrationBarcodePageProfile (its mapFields part, which the constructor calls and
// which was not shipped). Page fields go both ways between the stored fields and the API field models
// through FieldMapper, the profile's FieldModelProfile mapper, as the page maps above expect.
using AutoMapper;

namespace PriraTor.WebApps.Administration.API.Requests.Apps.BarcodeCoversheet
{
    internal partial class AdministrationBarcodePageProfile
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
