// Written for the build: ItemMetadataFieldFactory asks for the factory of each field's own type; none was shipped for
// this one. The forms page hands each section's separator to the mapper for the section's own field model.
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.Util.Filter;
using PriraTor.WebApps.Web.Models.Shared.Fields;

namespace PriraTor.WebApps.Web.Helpers.Fields.IMF
{
    /// <summary>
    /// Builds the model of a page separator (a forms section), which has no Vue model; its fields are built on their
    /// own.
    /// </summary>
    internal class PageSeperatorFieldFactory : IItemMetadataFieldFactory<PageSeperator>
    {
        public ItemMetaDataField Create(PageSeperator field, IFilterContext filterContext = null)
        {
            return new ItemMetaDataField
            {
                ShowInSummary = field.ShowInSummary,
                CustomCss = field.CustomCss,
                HelpText = field.HelpText
            };
        }
    }
}
