/*
 * Contract for search filters that render themselves as a search query string.
 */
namespace PriraTor.Connectors.Laserfiche.Library.Search
{
    internal interface ILFSearchFilter
    {
        string ToSearchString();
    }
}
