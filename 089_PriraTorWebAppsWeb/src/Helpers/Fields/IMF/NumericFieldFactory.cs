// Written for the build: ItemMetadataFieldFactory asks for the factory of each field's own type; none was shipped for
// this one.
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.Util.Filter;
using PriraTor.WebApps.Util.Filter.Runtime;
using PriraTor.WebApps.Web.Models.Shared.Fields;

namespace PriraTor.WebApps.Web.Helpers.Fields.IMF
{
    /// <summary>
    /// Builds the screen model for a numeric field. Its default is resolved through the filter facade (where a filter
    /// context is given); a read-only or hidden field takes that default as its selected value.
    /// </summary>
    internal class NumericFieldFactory : IItemMetadataFieldFactory<NumericField>
    {
        private readonly VueHelper _vueHelper;
        private readonly IFilterFacade _filterFacade;

        public NumericFieldFactory(VueHelper vueHelper, IFilterFacade filterFacade)
        {
            _vueHelper = vueHelper;
            _filterFacade = filterFacade;
        }

        public ItemMetaDataField Create(NumericField field, IFilterContext filterContext = null)
        {
            var imf = new ItemMetaDataField
            {
                FieldType = field.FieldType,
                FieldValue = field.FieldValue,
                CanEdit = !field.ReadOnly && !field.Hidden,
                ShowInSummary = field.ShowInSummary,
                CustomCss = field.CustomCss,
                // With no filter context (the forms review page's reject comments) the default stands as it is.
                DefaultValue = filterContext == null
                    ? field.DefaultValue
                    : (string)_filterFacade.Process(filterContext, field.DefaultValue).ConfigureAwait(false).GetAwaiter().GetResult(),
                Vue = _vueHelper.For(field)
            };
            if (field.ReadOnly || field.Hidden)
            {
                imf.SelectedValue = imf.DefaultValue;
            }

            return imf;
        }
    }
}
