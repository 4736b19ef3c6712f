// Written for the build (not shipped): the input/output text filter contract the filters here implement.
namespace PriraTor.Core.Kfis.InputTextFilters;

public interface IInputTextFilter
{
    string Name { get; }

    InputTextFilterResult Filter(string input_text, IInputTextFilterContext context);
}

public interface IInputTextFilterContext
{
    string ReplacePlaceholders(string input_text);
}
