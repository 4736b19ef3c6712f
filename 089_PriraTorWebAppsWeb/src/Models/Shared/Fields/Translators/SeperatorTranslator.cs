/*
 * Page separators yield no result: the override ignores any posted values and returns null.
 */
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.Web.Models.Shared.Fields.Results;

namespace PriraTor.WebApps.Web.Models.Shared.Fields.Translators
{
    public class SeperatorTranslator : MvcFieldValueTranslator<PageSeperator>
    {
        protected override IFieldResult<PageSeperator> Translate(string[] values, PageSeperator field)
        {
            return null;
        }
    }
}
