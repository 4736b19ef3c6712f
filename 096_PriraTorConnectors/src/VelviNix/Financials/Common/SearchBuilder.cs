/*
 * Reduces an array of search elements to null, to the single element itself, or to one AND or OR
 * grouping.
 */
using VelviNix.FinancialsApis.Search;

namespace PriraTor.Connectors.VelviNix.Financials.Common;

internal static class SearchBuilder
{
    public static ISearchElement<TField>? Reduce<TField>(LogicalOperators logical_operator, params ISearchElement<TField>[] elements)
    {
        if (elements.Length == 0)
        {
            return null;
        }

        if (elements.Length == 1)
        {
            return elements[0];
        }

        // Any operator other than Or builds an AND grouping.
        if (logical_operator == LogicalOperators.Or)
        {
            return new OrSearchGrouping<TField>(elements);
        }

        return new AndSearchGrouping<TField>(elements);
    }
}
