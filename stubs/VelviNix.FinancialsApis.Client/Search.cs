// Stand-in for the VelviNix Financials client library's search elements (not served): a condition on one field and
// AND / OR groups of elements, over the search fields of one record type (119's ISearchElement<TField>).
namespace VelviNix.FinancialsApis.Search
{
    public class SearchCondition<TField> : ISearchElement<TField>
    {
        public TField Field { get; set; } = default!;

        public SearchOperators Operator { get; set; }

        public string? Value { get; set; }
    }

    public abstract class SearchGrouping<TField>(IEnumerable<ISearchElement<TField>> elements) : ISearchElement<TField>
    {
        public IReadOnlyList<ISearchElement<TField>> Elements { get; } = elements.ToArray();
    }

    public class AndSearchGrouping<TField>(params ISearchElement<TField>[] elements) : SearchGrouping<TField>(elements);

    public class OrSearchGrouping<TField>(params ISearchElement<TField>[] elements) : SearchGrouping<TField>(elements);
}

// 096's supplier search mapper imports this namespace with no type of it used (its operators are SearchOperators'). A
// namespace with no type is not written to the assembly, so it holds an internal marker.
namespace VelviNix.FinancialsApis.Search.Standard.Operators { internal static class NamespaceMarker { } }

// 096's selection code search imports this namespace with no type of it used.
namespace VelviNix.FinancialsApis.Models.Base { internal static class NamespaceMarker { } }
