/*
 * Empty common base that lets statements and nested expressions share one child type.
 */
namespace PriraTor.Connectors.Microsoft.Office365.Outlook.ApiLibrary.Search
{
    public abstract class SearchObject
    {
    }
}
