/*
 * Maps a counter field definition to an ItemMetaDataField whose type is fixed to IdCounter, with
 * its Vue model from VueHelper.
 */
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.Util.Filter;
using PriraTor.WebApps.Web.Models.BulkUpdate.IMFTemplate;
using PriraTor.WebApps.Web.Models.Shared.Fields;

namespace PriraTor.WebApps.Web.Helpers.Fields.IMF
{
    internal class IDCounterFieldFactory : IItemMetadataFieldFactory<IDCounterField>
    {
        private readonly VueHelper _vueHelper;

        public IDCounterFieldFactory(VueHelper vueHelper)
        {
            _vueHelper = vueHelper;
        }

        /// <summary>
        /// No CanEdit, CustomCss or SelectedValue is set here, so those keep the ItemMetaDataField
        /// defaults. The type comes from FieldTypes.IdCounter rather than from the field's own
        /// FieldType.
        /// </summary>
        public ItemMetaDataField Create(IDCounterField field, IFilterContext filterContext = null)
        {
            return new ItemMetaDataField
            {
                ShowInSummary = field.ShowInSummary,
                DisplayName = field.DisplayName,
                FieldName = field.FieldName,
                FieldType = FieldTypes.IdCounter,
                FieldValue = field.FieldValue,
                Vue = _vueHelper.For(field)
            };
        }
    }
}
