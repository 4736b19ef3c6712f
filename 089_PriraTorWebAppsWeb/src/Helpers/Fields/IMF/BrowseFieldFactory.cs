/*
 * Builds the item metadata entry for a browse field: it is always editable, typed as Browse, and
 * takes its summary flag from the field and its Vue model from the helper.
 */
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.Administration.Fields.Integration;
using PriraTor.WebApps.Util.Filter;
using PriraTor.WebApps.Web.Models.Shared.Fields;

namespace PriraTor.WebApps.Web.Helpers.Fields.IMF
{
    internal class BrowseFieldFactory : IItemMetadataFieldFactory<BrowseField>
    {
        /// <summary>
        /// Supplies the Vue model that Create places on the entry.
        /// </summary>
        private readonly VueHelper _vueHelper;

        public BrowseFieldFactory(VueHelper vueHelper)
        {
            _vueHelper = vueHelper;
        }

        public ItemMetaDataField Create(BrowseField field, IFilterContext filterContext = null)
        {
            return new ItemMetaDataField
            {
                CanEdit = true,
                FieldType = FieldTypes.Browse,
                ShowInSummary = field.ShowInSummary,
                Vue = _vueHelper.For(field)
            };
        }
    }
}
