/*
 * Chains output filters so that each one receives the previous filter's result, in list order. An
 * empty list returns the input unchanged. For example, prepending "A" and then appending "B" turns
 * "x" into "AxB".
 */
using PriraTor.Configuration.Models;
using PriraTor.Placeholders;


namespace PriraTor.Discovery.OutputTextFilters;

public class OutputTextFilterCollection : IOutputTextFilter
{
    private readonly IReadOnlyList<IOutputTextFilter> _collection;

    public OutputTextFilterCollection(IReadOnlyList<IOutputTextFilter> collection)
    {
        _collection = collection;
    }

    public string Filter(string input)
    {
        var filteredText = input;

        foreach (var filter in _collection)
        {
            filteredText = filter.Filter(filteredText);
        }

        return filteredText;
    }
}
