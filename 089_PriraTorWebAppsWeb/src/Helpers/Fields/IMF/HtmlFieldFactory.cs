// Written for the build: ItemMetadataFieldFactory asks for the factory of each field's own type; none was shipped for
// this one.
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.Util.Filter;
using PriraTor.WebApps.Web.Models.Shared.Fields;

namespace PriraTor.WebApps.Web.Helpers.Fields.IMF
{
    /// <summary>
    /// Builds the screen model for a help field, which only shows its text (HTML where the field says so).
    /// </summary>
    internal class HtmlFieldFactory : IItemMetadataFieldFactory<HtmlField>
    {
        private readonly VueHelper _vueHelper;

        public HtmlFieldFactory(VueHelper vueHelper)
        {
            _vueHelper = vueHelper;
        }

        public ItemMetaDataField Create(HtmlField field, IFilterContext filterContext = null)
        {
            return new ItemMetaDataField
            {
                FieldType = FieldTypes.HtmlHelp,
                HelpText = field.Value,
                IsHtml = field.IsHtml,
                ShowInSummary = field.ShowInSummary,
                CustomCss = field.CustomCss,
                Vue = _vueHelper.For(field)
            };
        }
    }
}
