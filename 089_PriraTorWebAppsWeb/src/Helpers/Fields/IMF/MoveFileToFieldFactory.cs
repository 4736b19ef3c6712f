// Written for the build: ItemMetadataFieldFactory asks for the factory of each field's own type; none was shipped for
// this one.
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.Util.Filter;
using PriraTor.WebApps.Web.Models.Shared.Fields;

namespace PriraTor.WebApps.Web.Helpers.Fields.IMF
{
    /// <summary>
    /// Builds the screen model for a move-file-to field, which has no Vue model.
    /// </summary>
    internal class MoveFileToFieldFactory : IItemMetadataFieldFactory<MoveFileToField>
    {
        private readonly VueHelper _vueHelper;

        public MoveFileToFieldFactory(VueHelper vueHelper)
        {
            _vueHelper = vueHelper;
        }

        public ItemMetaDataField Create(MoveFileToField field, IFilterContext filterContext = null)
        {
            return new ItemMetaDataField
            {
                FieldType = FieldTypes.MoveFileTo,
                CanEdit = !field.ReadOnly && !field.Hidden,
                ShowInSummary = field.ShowInSummary,
                CustomCss = field.CustomCss,
                Vue = _vueHelper.For(field)
            };
        }
    }
}
