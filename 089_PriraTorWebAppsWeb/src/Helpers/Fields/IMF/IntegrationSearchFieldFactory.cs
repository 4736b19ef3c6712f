/*
 * Builds an always-editable connector search entry that carries only the field type and summary
 * flag; unlike the other factories it takes no helper, sets no Vue model and ignores the filter
 * context.
 */
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.Administration.Fields.Integration;
using PriraTor.WebApps.Util.Filter;
using PriraTor.WebApps.Web.Models.Shared.Fields;

namespace PriraTor.WebApps.Web.Helpers.Fields.IMF
{
    internal class IntegrationSearchFieldFactory
        : IItemMetadataFieldFactory<ConnectorSearchField>
    {
        public ItemMetaDataField Create(ConnectorSearchField field, IFilterContext filterContext = null)
        {
            var imf = new ItemMetaDataField
            {
                CanEdit = true,
                FieldType = FieldTypes.ConnectorSearch,
                ShowInSummary = field.ShowInSummary
            };


            return imf;
        }
    }
}
