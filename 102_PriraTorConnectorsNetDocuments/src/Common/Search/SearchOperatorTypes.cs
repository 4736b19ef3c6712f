/*
 * Comparison operators for search statements, each mapped to a text token such as eq or contains.
 */
namespace PriraTor.Connectors.NetDocuments.Common.Search
{
    public enum SearchOperatorTypes
    {
        Equals,
        NotEquals,
        LessThan,
        LessThanOrEquals,
        GreatherThan,
        GreatherThanOrEquals,
        Contains,
        StartsWith,
        EndsWith
    }
}
