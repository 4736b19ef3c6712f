/*
 * Turns a classification info field into an item metadata entry, copying its type, summary flag
 * and custom CSS and attaching the Vue model produced by the helper.
 */
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.Util.Filter;
using PriraTor.WebApps.Util.Filter.Runtime;
using PriraTor.WebApps.Web.Models.Shared.Fields;
using NodaTime.Text;

namespace PriraTor.WebApps.Web.Helpers.Fields.IMF
{
    public class ClassificationInfoFieldFactory : IItemMetadataFieldFactory<ClassificationInfoField>
    {
        private readonly VueHelper _vueHelper;
        private readonly IFilterFacade _filterFacade;

        public ClassificationInfoFieldFactory(
            VueHelper vueHelper,
            IFilterFacade filterFacade)
        {
            _vueHelper = vueHelper;
            _filterFacade = filterFacade;
        }

        public ItemMetaDataField Create(ClassificationInfoField field, IFilterContext filterContext = null)
        {
            var imf = new ItemMetaDataField
            {
                FieldType = field.FieldType,
                CanEdit = !field.ReadOnly && !field.Hidden,
                ShowInSummary = field.ShowInSummary,
                CustomCss = field.CustomCss,
                Vue = _vueHelper.For(field)
            };

            // Hidden entries cannot be edited, so their SelectedValue is set from the entry's own
            // DefaultValue.
            if (field.Hidden)
            {
                imf.SelectedValue = imf.DefaultValue;
            }

            return imf;
        }
    }
}
