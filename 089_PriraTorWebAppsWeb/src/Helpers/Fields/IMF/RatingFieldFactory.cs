/*
 * Builds a rating ItemMetaDataField whose default is resolved through the filter facade against
 * the supplied filter context. That default then becomes the selection when the field is locked or
 * set to overwrite.
 */
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.Util.Filter;
using PriraTor.WebApps.Util.Filter.Runtime;
using PriraTor.WebApps.Web.Models.BulkUpdate.IMFTemplate;
using PriraTor.WebApps.Web.Models.Shared.Fields;

namespace PriraTor.WebApps.Web.Helpers.Fields.IMF
{
    internal class RatingFieldFactory : IItemMetadataFieldFactory<RatingField>
    {
        private readonly VueHelper _vueHelper;
        private readonly IFilterFacade _filterFacade;

        public RatingFieldFactory(VueHelper vueHelper, IFilterFacade filterFacade)
        {
            _vueHelper = vueHelper;
            _filterFacade = filterFacade;
        }

        public ItemMetaDataField Create(RatingField field, IFilterContext filterContext = null)
        {
            var imf = new ItemMetaDataField
            {
                FieldType = field.FieldType,
                FieldValue = field.FieldValue,
                ShowInSummary = field.ShowInSummary,
                CustomCss = field.CustomCss,
                DefaultValue = (string)_filterFacade.Process(filterContext, field.DefaultValue).ConfigureAwait(false).GetAwaiter().GetResult(),
                Vue = _vueHelper.For(field)
            };
            // OverwriteExistingWithDefault forces the resolved default onto the selection, even
            // for a field that is neither read-only nor hidden.
            if (field.ReadOnly || field.Hidden || field.OverwriteExistingWithDefault)
            {
                imf.SelectedValue = imf.DefaultValue;
            }

            return imf;
        }
    }
}
