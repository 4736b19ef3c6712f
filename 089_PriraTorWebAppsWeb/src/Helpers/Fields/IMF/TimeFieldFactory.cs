/*
 * Maps a time field definition to an ItemMetaDataField, copying its value, CSS and summary
 * settings and attaching the Vue model built by VueHelper.
 */
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.Util.Filter;
using PriraTor.WebApps.Util.Filter.Runtime;
using PriraTor.WebApps.Web.Models.BulkUpdate.IMFTemplate;
using PriraTor.WebApps.Web.Models.Shared.Fields;

namespace PriraTor.WebApps.Web.Helpers.Fields.IMF
{
    public class TimeFieldFactory : IItemMetadataFieldFactory<TimeField>
    {
        private readonly VueHelper _vueHelper;
        private readonly IFilterFacade _filterFacade;

        public TimeFieldFactory(VueHelper vueHelper, IFilterFacade filterFacade)
        {
            _vueHelper = vueHelper;
            _filterFacade = filterFacade;
        }

        public ItemMetaDataField Create(TimeField field, IFilterContext filterContext = null)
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
            // Only hiding seeds SelectedValue from DefaultValue. The default is not resolved in
            // this method, so it is whatever the new ItemMetaDataField holds.
            if (field.Hidden)
            {
                imf.SelectedValue = imf.DefaultValue;
            }

            return imf;
        }
    }
}
