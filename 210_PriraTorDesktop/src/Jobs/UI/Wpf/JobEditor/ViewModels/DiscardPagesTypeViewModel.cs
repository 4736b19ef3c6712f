using PriraTor.Configuration.Models;

namespace PriraTor.Desktop.Jobs.UI.Wpf.JobEditor.ViewModels;

/// <summary>
///     Wrapper pairing a discard pages type with its display name.
/// </summary>
internal sealed class DiscardPagesTypeViewModel
{
    public DiscardPagesTypeViewModel(DiscardPagesType discard_pages_type, string name)
    {
        DiscardPagesType = discard_pages_type;
        Name = name;
    }

    public DiscardPagesType DiscardPagesType { get; }

    public string Name { get; }

    /// <summary>
    /// True for every discard type except None, so None is the only choice that keeps all pages.
    /// </summary>
    public bool DiscardsPages => DiscardPagesType != DiscardPagesType.None;
}
