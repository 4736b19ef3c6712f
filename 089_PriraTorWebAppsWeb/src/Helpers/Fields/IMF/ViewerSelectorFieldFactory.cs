// Written for the build: ItemMetadataFieldFactory asks for the factory of each field's own type; none was shipped for
// this one.
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.Util.Filter;
using PriraTor.WebApps.Util.Filter.Runtime;
using PriraTor.WebApps.Web.Models.Shared.Fields;

namespace PriraTor.WebApps.Web.Helpers.Fields.IMF
{
    /// <summary>
    /// Builds the screen model for a viewer selector field.
    /// </summary>
    internal class ViewerSelectorFieldFactory : DefaultValueFieldFactory<ViewerSelectorField>
    {
        public ViewerSelectorFieldFactory(VueHelper vueHelper, IFilterFacade filterFacade) : base(vueHelper, filterFacade)
        {
        }

        public override ItemMetaDataField Create(ViewerSelectorField field, IFilterContext filterContext = null) =>
            Create(field, field.FieldType, field.FieldValue, field.DefaultValue, false, filterContext);
    }
}
