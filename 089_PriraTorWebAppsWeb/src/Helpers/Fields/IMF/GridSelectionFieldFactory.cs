/*
 * Turns a grid-selection field definition into an ItemMetaDataField for the bulk-update template.
 * It copies the field's value and display settings and attaches the Vue model that VueHelper
 * builds.
 */
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.Util.Filter;
using PriraTor.WebApps.Util.Filter.Runtime;
using PriraTor.WebApps.Web.Models.BulkUpdate.IMFTemplate;
using PriraTor.WebApps.Web.Models.Shared.Fields;

namespace PriraTor.WebApps.Web.Helpers.Fields.IMF
{
    public class GridSelectionFieldFactory : IItemMetadataFieldFactory<GridSelectionField>
    {
        private readonly VueHelper _vueHelper;
        private readonly IFilterFacade _filterFacade;

        public GridSelectionFieldFactory(VueHelper vueHelper, IFilterFacade filterFacade)
        {
            _vueHelper = vueHelper;
            _filterFacade = filterFacade;
        }

        /// <summary>
        /// CanEdit is true only when the field is neither read-only nor hidden. For example,
        /// ReadOnly=false and Hidden=true gives CanEdit=false.
        /// </summary>
        public ItemMetaDataField Create(GridSelectionField field, IFilterContext filterContext = null)
        {
            var imf = new ItemMetaDataField
            {
                FieldType = field.FieldType,
                FieldValue = field.FieldValue,
                CanEdit = !field.ReadOnly && !field.Hidden,
                ShowInSummary = field.ShowInSummary,
                CustomCss = field.CustomCss,
                Vue = _vueHelper.For(field)
            };
            // A hidden field gets its selection seeded from the metadata's DefaultValue, which
            // this method never assigns itself.
            if (field.Hidden)
            {
                imf.SelectedValue = imf.DefaultValue;
            }

            return imf;
        }
    }
}
