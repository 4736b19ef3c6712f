/*
 * Provides a shared filter that returns its input unchanged. The private constructor leaves
 * Instance as the only object of this type.
 */
namespace PriraTor.Discovery.OutputTextFilters;

public class NullOutputTextFilter : IOutputTextFilter
{
    private NullOutputTextFilter()
    {
    }
    
    public string Filter(string input)
    {
        return input;
    }

    public static NullOutputTextFilter Instance { get; } = new NullOutputTextFilter();
}
