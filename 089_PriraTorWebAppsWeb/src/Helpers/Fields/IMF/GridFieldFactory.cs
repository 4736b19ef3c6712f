// Written for the build: ItemMetadataFieldFactory asks for the factory of each field's own type; none was shipped for
// this one.
using System.Linq;
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.Util.Filter;
using PriraTor.WebApps.Web.Models.Shared.Fields;

namespace PriraTor.WebApps.Web.Helpers.Fields.IMF
{
    /// <summary>
    /// Builds a grid whose enabled columns are each built by the general field factory, with the grid's row limits and
    /// display settings (the grid view reads them).
    /// </summary>
    internal class GridFieldFactory : IItemMetadataFieldFactory<GridField>
    {
        private readonly VueHelper _vueHelper;
        private readonly ItemMetadataFieldFactory _imfFactory;

        public GridFieldFactory(VueHelper vueHelper, ItemMetadataFieldFactory imfFactory)
        {
            _vueHelper = vueHelper;
            _imfFactory = imfFactory;
        }

        public ItemMetaDataField Create(GridField field, IFilterContext filterContext = null)
        {
            return new ItemMetaDataField
            {
                CanEdit = !field.ReadOnly,
                FieldType = FieldTypes.GridView,
                ShowInSummary = field.ShowInSummary,
                CustomCss = field.CustomCss,
                Columns = field.Columns.Where(y => !y.Disabled).Select(f => _imfFactory.Create(f, filterContext)).ToList(),
                MinRows = field.MinRows,
                MaxRows = field.MaxRows,
                HideGridHeaders = field.HideGridHeaders,
                HideCloneButton = field.HideCloneButton,
                LabelHidden = field.LabelHidden,
                GridDisplay = field.GridDisplay,
                GridPosition = field.GridPosition,
                Vue = _vueHelper.For(field)
            };
        }
    }
}
