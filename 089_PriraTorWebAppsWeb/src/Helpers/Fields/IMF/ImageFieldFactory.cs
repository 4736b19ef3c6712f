// Written for the build: ItemMetadataFieldFactory asks for the factory of each field's own type; none was shipped for
// this one.
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.Util.Filter;
using PriraTor.WebApps.Web.Models.Shared.Fields;

namespace PriraTor.WebApps.Web.Helpers.Fields.IMF
{
    /// <summary>
    /// Builds the screen model for an image field, which only shows its image.
    /// </summary>
    internal class ImageFieldFactory : IItemMetadataFieldFactory<ImageField>
    {
        private readonly VueHelper _vueHelper;

        public ImageFieldFactory(VueHelper vueHelper)
        {
            _vueHelper = vueHelper;
        }

        public ItemMetaDataField Create(ImageField field, IFilterContext filterContext = null)
        {
            return new ItemMetaDataField
            {
                FieldType = FieldTypes.Image,
                ImageId = field.ImageId,
                AltText = field.AltText,
                ShowInSummary = field.ShowInSummary,
                CustomCss = field.CustomCss,
                Vue = _vueHelper.For(field)
            };
        }
    }
}
