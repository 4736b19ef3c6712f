// Written for the build: ItemMetadataFieldFactory asks for the factory of each field's own type; none was shipped for
// this one.
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.Util.Filter;
using PriraTor.WebApps.Web.Models.Shared.Fields;

namespace PriraTor.WebApps.Web.Helpers.Fields.IMF
{
    /// <summary>
    /// Builds the screen model for an upload field; the forms handlers add its download address.
    /// </summary>
    internal class UploadFieldFactory : IItemMetadataFieldFactory<UploadField>
    {
        private readonly VueHelper _vueHelper;

        public UploadFieldFactory(VueHelper vueHelper)
        {
            _vueHelper = vueHelper;
        }

        public ItemMetaDataField Create(UploadField field, IFilterContext filterContext = null)
        {
            return new ItemMetaDataField
            {
                FieldType = FieldTypes.Upload,
                CanEdit = !field.ReadOnly && !field.Hidden,
                ShowInSummary = field.ShowInSummary,
                CustomCss = field.CustomCss,
                Vue = _vueHelper.For(field)
            };
        }
    }
}
