// Written for the build: ItemMetadataFieldFactory asks for the factory of each field's own type; none was shipped for
// this one.
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.Administration.Fields.Integration;
using PriraTor.WebApps.Util.Filter;
using PriraTor.WebApps.Web.Models.Shared.Fields;

namespace PriraTor.WebApps.Web.Helpers.Fields.IMF
{
    /// <summary>
    /// Builds the screen model for a connector lookup; its existing value comes from the item's metadata.
    /// </summary>
    internal class ConnectorLookupFieldFactory : IItemMetadataFieldFactory<ConnectorLookupField>
    {
        private readonly VueHelper _vueHelper;

        public ConnectorLookupFieldFactory(VueHelper vueHelper)
        {
            _vueHelper = vueHelper;
        }

        public ItemMetaDataField Create(ConnectorLookupField field, IFilterContext filterContext = null)
        {
            return new ItemMetaDataField
            {
                FieldType = FieldTypes.ConnectorLookupDropDown,
                CanEdit = !field.ReadOnly && !field.Hidden,
                ShowInSummary = field.ShowInSummary,
                CustomCss = field.CustomCss,
                Vue = _vueHelper.For(field)
            };
        }
    }
}
