/*
 * Carries a filter's output text and where it came from; each factory sets the source to Automatic
 * or Internal along with the text.
 */
namespace PriraTor.Core.Kfis.InputTextFilters
{
	public class InputTextFilterResult
	{
		public string NewText { get; set; } = string.Empty;
		
		public InputTextSourceTypes TextSource { get; set; }
		
		public static InputTextFilterResult AutomaticValue(string text) => new() { TextSource = InputTextSourceTypes.Automatic, NewText = text };
		public static InputTextFilterResult InternalValue(string text) => new() { TextSource = InputTextSourceTypes.Internal, NewText = text };
	}
}
