/*
 * Declares a string-to-string transform applied to found text before it is returned.
 */
namespace PriraTor.Discovery.OutputTextFilters;

public interface IOutputTextFilter
{
    string Filter(string input);
}
