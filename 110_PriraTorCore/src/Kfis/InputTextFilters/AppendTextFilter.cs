/*
 * Appends a fixed suffix to the input text after expanding placeholders in the suffix through the
 * context on each call; a null suffix becomes empty.
 */
namespace PriraTor.Core.Kfis.InputTextFilters
{
	public class AppendTextFilter : IInputTextFilter
	{
        public string Name => "AppendText";
        public string SuffixText { get; }

        public AppendTextFilter(string suffix_text)
        {
	        SuffixText = suffix_text ?? string.Empty;
        }

        public InputTextFilterResult Filter(string input_text, IInputTextFilterContext context)
        {
	        return InputTextFilterResult.InternalValue(input_text + context.ReplacePlaceholders(SuffixText));
        }
	}
}
