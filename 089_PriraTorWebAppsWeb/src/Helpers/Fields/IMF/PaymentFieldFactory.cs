/*
 * Maps a payment field to an ItemMetaDataField of type PaymentField, keeping its label visibility,
 * CSS and Vue model.
 */
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.Util.Filter;
using PriraTor.WebApps.Web.Models.BulkUpdate.IMFTemplate;
using PriraTor.WebApps.Web.Models.Shared.Fields;

namespace PriraTor.WebApps.Web.Helpers.Fields.IMF
{
    internal class PaymentFieldFactory : IItemMetadataFieldFactory<PaymentField>
    {
        private readonly VueHelper _vueHelper;

        public PaymentFieldFactory(VueHelper vueHelper)
        {
            _vueHelper = vueHelper;
        }

        /// <summary>
        /// CanEdit is set to true whatever the field's other settings are. No summary flag, value
        /// or default is carried over.
        /// </summary>
        public ItemMetaDataField Create(PaymentField field, IFilterContext filterContext = null)
        {
            return new ItemMetaDataField
            {
                CanEdit = true,
                FieldType = FieldTypes.PaymentField,
                LabelHidden = field.LabelHidden,
                CustomCss = field.CustomCss,
                Vue = _vueHelper.For(field)
            };
        }
    }
}
