namespace PriraTor.Desktop.Kfis.UI.Wpf.KfiPanel;

/// <summary>
/// The selected part of a field's text (start index and length), as the KFI panel presenter sets it on a field's
/// view model; a new instance replaces the old one on each change.
/// </summary>
internal sealed class TextSelectionRangeViewModel
{
    public TextSelectionRangeViewModel(int start, int length)
    {
        Start = start;
        Length = length;
    }

    public int Start { get; }

    public int Length { get; }
}
