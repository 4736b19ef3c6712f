// Written for the build: ItemMetadataFieldFactory asks for the factory of each field's own type; none was shipped for
// this one.
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.Util.Filter;
using PriraTor.WebApps.Util.Filter.Runtime;
using PriraTor.WebApps.Web.Models.Shared.Fields;

namespace PriraTor.WebApps.Web.Helpers.Fields.IMF
{
    /// <summary>
    /// Builds the screen model for a date field (its default a fixed date as dd/MM/yyyy). The Vue model works out the
    /// default of its default type itself.
    /// </summary>
    internal class DateFieldFactory : DefaultValueFieldFactory<DateField>
    {
        public DateFieldFactory(VueHelper vueHelper, IFilterFacade filterFacade) : base(vueHelper, filterFacade)
        {
        }

        public override ItemMetaDataField Create(DateField field, IFilterContext filterContext = null) =>
            Create(field, field.FieldType, field.FieldValue, field.DefaultValue, false, filterContext);
    }
}
