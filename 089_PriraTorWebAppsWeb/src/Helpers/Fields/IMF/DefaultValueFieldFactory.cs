// Written for the build: what the factories written for the custom, date, lookup, numeric and viewer selector fields share.
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.Util.Filter;
using PriraTor.WebApps.Util.Filter.Runtime;
using PriraTor.WebApps.Web.Models.Shared.Fields;

namespace PriraTor.WebApps.Web.Helpers.Fields.IMF
{
    /// <summary>
    /// Builds the screen model for a field with a default value. The default is resolved through the filter facade
    /// (where a filter context is given); a read-only or hidden field (or one the caller says takes its default) takes
    /// that default as its selected value.
    /// </summary>
    internal abstract class DefaultValueFieldFactory<TField> : IItemMetadataFieldFactory<TField> where TField : Field
    {
        private readonly VueHelper _vueHelper;
        private readonly IFilterFacade _filterFacade;

        protected DefaultValueFieldFactory(VueHelper vueHelper, IFilterFacade filterFacade)
        {
            _vueHelper = vueHelper;
            _filterFacade = filterFacade;
        }

        public abstract ItemMetaDataField Create(TField field, IFilterContext filterContext = null);

        protected ItemMetaDataField Create(TField field, FieldTypes fieldType, string fieldValue, string defaultValue,
            bool takesDefault, IFilterContext filterContext)
        {
            var imf = new ItemMetaDataField
            {
                FieldType = fieldType,
                FieldValue = fieldValue,
                CanEdit = !field.ReadOnly && !field.Hidden,
                ShowInSummary = field.ShowInSummary,
                CustomCss = field.CustomCss,
                // With no filter context (the forms review page's reject comments) the default stands as it is.
                DefaultValue = filterContext == null
                    ? defaultValue
                    : (string)_filterFacade.Process(filterContext, defaultValue).ConfigureAwait(false).GetAwaiter().GetResult(),
                Vue = _vueHelper.For(field)
            };
            if (field.ReadOnly || field.Hidden || takesDefault)
            {
                imf.SelectedValue = imf.DefaultValue;
            }

            return imf;
        }
    }
}
