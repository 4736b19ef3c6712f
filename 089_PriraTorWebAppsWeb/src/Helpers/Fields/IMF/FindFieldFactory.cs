/*
 * Builds the item metadata entry for an integration find field, resolving filters against the
 * given context first. The helper's Vue model is cast to the find-field model. Its default value,
 * default display value and filter-bearing search condition values are then passed through the
 * filter facade. The model is wrapped in an always-editable entry.
 */
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.Administration.Fields.Integration;
using PriraTor.WebApps.Util.Filter;
using PriraTor.WebApps.Util.Filter.Runtime;
using PriraTor.WebApps.Web.Models.Shared.Fields;
using PriraTor.WebApps.Web.Models.Shared.Fields.Vue;

namespace PriraTor.WebApps.Web.Helpers.Fields.IMF
{
    internal class FindFieldFactory : IItemMetadataFieldFactory<IntegrationFindField>
    {
        private readonly VueHelper _vueHelper; 
        private readonly IFilterFacade _filterFacade;

        public FindFieldFactory(
            VueHelper vueHelper,
            IFilterFacade filterFacade)
        {
            _vueHelper = vueHelper;
            _filterFacade = filterFacade;
        }

        public ItemMetaDataField Create(IntegrationFindField field, IFilterContext filterContext = null)
        {
            // The explicit cast throws if the helper returns a different Vue model type for this
            // field.
            var vueField = (VueIntegrationFindFieldModel)_vueHelper.For(field);

            // The asynchronous filter call is waited on synchronously and its result cast to
            // string; the display value below is handled the same way.
            vueField.DefaultValue = (string)_filterFacade.Process(filterContext, field.DefaultValue)
                .ConfigureAwait(false)
                .GetAwaiter()
                .GetResult();

            vueField.DefaultDisplayValue = (string)_filterFacade.Process(filterContext, field.DefaultDisplayValue)
                .ConfigureAwait(false)
                .GetAwaiter()
                .GetResult();

            updateSearchConditions(vueField, filterContext);

            var imf = new ItemMetaDataField
            {
                CanEdit = true,
                FieldType = FieldTypes.IntegrationFind,
                ShowInSummary = field.ShowInSummary,
                Vue = vueField
            };

            return imf;
        }

        /// <summary>
        /// Runs any filters on the search conditions
        /// </summary>
        /// <param name="vueField"></param>
        /// <param name="filterContext"></param>
        private void updateSearchConditions(
            VueIntegrationFindFieldModel vueField,
            IFilterContext filterContext)
        {
            // When the model has no search settings or no filter context was passed, the
            // conditions keep their raw values.
            if (vueField.Search == null || filterContext == null)
            {
                return;
            }

            foreach (var condition in vueField.Search.DefaultConstraints.Conditions)
            {
                // Only values that contain filters are sent to the facade; plain values stay
                // unchanged.
                if (FilterHelper.ContainsFilters(condition.Value))
                {
                    condition.Value = (string)_filterFacade.Process(filterContext, condition.Value)
                        .ConfigureAwait(false)
                        .GetAwaiter()
                        .GetResult();
                }
            }
        }
    }
}
