/*
 * Builds a lookup-grid ItemMetaDataField whose Columns are themselves ItemMetaDataFields, one for
 * each enabled column definition. Each column goes through the shared ItemMetadataFieldFactory
 * with the same filter context. For lookup, custom, date and numeric columns, convertField then
 * copies the computed DefaultValue into the column's Vue model.
 */
using System.Linq;
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.Util.Filter;
using PriraTor.WebApps.Web.Models.BulkUpdate.IMFTemplate;
using PriraTor.WebApps.Web.Models.Shared.Fields;
using PriraTor.WebApps.Web.Models.Shared.Fields.Vue;

namespace PriraTor.WebApps.Web.Helpers.Fields.IMF
{
    internal class LookupGridItemMetadataFactory : IItemMetadataFieldFactory<LookupGridField>
    {
        private readonly VueHelper _vueHelper;
        private readonly ItemMetadataFieldFactory _imfFactory;

        public LookupGridItemMetadataFactory(VueHelper vueHelper, ItemMetadataFieldFactory imfFactory)
        {
            _vueHelper = vueHelper;
            _imfFactory = imfFactory;
        }

        public ItemMetaDataField Create(LookupGridField field, IFilterContext filterContext = null)
        {
            return new ItemMetaDataField
            {
                CanEdit = !field.ReadOnly,
                FieldType = FieldTypes.LookupGrid,
                ShowInSummary = field.ShowInSummary,
                CustomCss = field.CustomCss,
                Columns = field.Columns.Where(y => !y.Disabled).Select(f => convertField(f, filterContext)).ToList(),
                LabelHidden = field.LabelHidden,
                GridDisplay = field.GridDisplay,
                GridPosition = field.GridPosition,
                Vue = _vueHelper.For(field)
            };
        }

        private ItemMetaDataField convertField(Field field, IFilterContext metadata)
        {
            // Create must run first, because the DefaultValue copied below comes from its result.
            // Each cast expects the Vue model for that field kind to be the matching
            // Vue*FieldModel. Any other field kind is returned as Create built it.
            var item = _imfFactory.Create(field, metadata);
            if (field is LookupField)
            {
                ((VueLookupFieldModel)item.Vue).DefaultValue = item.DefaultValue;
            } else if (field is CustomField)
            {
                ((VueCustomFieldModel)item.Vue).DefaultValue = item.DefaultValue;
            } else if (field is DateField)
            {
                ((VueDateFieldModel)item.Vue).DefaultValue = item.DefaultValue;
            } else if (field is NumericField)
            {
                ((VueNumericFieldModel)item.Vue).DefaultValue = item.DefaultValue;
            }

            return item;
        }
    }
}
