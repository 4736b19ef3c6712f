/*
 * Passes stamp text to ChangeStampTextCommand and returns edited text or a cancel flag.
 */
namespace PriraTor.Desktop.UI.Wpf.Controls;

internal class ChangeStampTextCommandArgs
{
	public required string StampText { get; set; }

	public bool Cancel { get;set; }
}
