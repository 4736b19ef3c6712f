namespace VelviNix.FinancialsApis.Search
{
    /// <summary>
    /// Missing from the shipped part: one element of a search expression over the fields of one record type
    /// (a condition on a field, or a group of elements).
    /// </summary>
    public interface ISearchElement<TField>
    {
    }
}
