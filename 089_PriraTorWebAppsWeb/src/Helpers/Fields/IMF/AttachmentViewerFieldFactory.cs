// Written for the build: ItemMetadataFieldFactory asks for the factory of each field's own type; none was shipped for
// this one.
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.Util.Filter;
using PriraTor.WebApps.Web.Models.Shared.Fields;

namespace PriraTor.WebApps.Web.Helpers.Fields.IMF
{
    /// <summary>
    /// Builds the screen model for an attachment viewer, which only shows the session's attachments.
    /// </summary>
    internal class AttachmentViewerFieldFactory : IItemMetadataFieldFactory<AttachmentViewerField>
    {
        private readonly VueHelper _vueHelper;

        public AttachmentViewerFieldFactory(VueHelper vueHelper)
        {
            _vueHelper = vueHelper;
        }

        public ItemMetaDataField Create(AttachmentViewerField field, IFilterContext filterContext = null)
        {
            return new ItemMetaDataField
            {
                FieldType = field.FieldType,
                ShowInSummary = field.ShowInSummary,
                CustomCss = field.CustomCss,
                Vue = _vueHelper.For(field)
            };
        }
    }
}
