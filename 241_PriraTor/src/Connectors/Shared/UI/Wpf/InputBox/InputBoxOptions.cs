/*
 * Holds the caption, prompt and initial text for the input box.
 */
namespace PriraTor.Connectors.Shared.UI.Wpf.InputBox
{
	internal sealed class InputBoxOptions
	{
		public required string Title { get; init; }
		public required string Prompt { get; init; }
		public required string DefaultInputText { get; init; }
	}
}
