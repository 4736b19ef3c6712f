/*
 * Builds the ItemMetaDataField for a Likert field from its type, summary flag, CSS and Vue model.
 * No FieldValue or CanEdit is copied from the field.
 */
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.Util.Filter;
using PriraTor.WebApps.Util.Filter.Runtime;
using PriraTor.WebApps.Web.Models.BulkUpdate.IMFTemplate;
using PriraTor.WebApps.Web.Models.Shared.Fields;
using Field = PriraTor.WebApps.Administration.Fields.Field;

namespace PriraTor.WebApps.Web.Helpers.Fields.IMF
{
    internal class LikertFieldFactory : IItemMetadataFieldFactory<LikertField>
    {
        private readonly VueHelper _vueHelper;
        private readonly IFilterFacade _filterFacade;

        public LikertFieldFactory(VueHelper vueHelper, IFilterFacade filterFacade)
        {
            _vueHelper = vueHelper;
            _filterFacade = filterFacade;
        }

        public ItemMetaDataField Create(LikertField field, IFilterContext filterContext = null)
        {
            var imf = new ItemMetaDataField
            {
                FieldType = field.FieldType,
                ShowInSummary = field.ShowInSummary,
                CustomCss = field.CustomCss,
                Vue = _vueHelper.For(field)
            };
            // Read-only and hidden fields both take their selection from DefaultValue. That value
            // is not assigned in the initializer, so it is whatever a new ItemMetaDataField starts
            // with.
            if (field.ReadOnly || field.Hidden)
            {
                imf.SelectedValue = imf.DefaultValue;
            }

            return imf;
        }
    }
}
