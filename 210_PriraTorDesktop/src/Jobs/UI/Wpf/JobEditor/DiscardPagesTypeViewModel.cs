/*
 * Pairs a DiscardPagesType with its display name; DiscardsPages is true for every value except the
 * enum's default.
 */
namespace PriraTor.Desktop.Jobs.UI.Wpf.JobEditor;
using PriraTor.Configuration.Models;

internal sealed class DiscardPagesTypeViewModel
{
    public DiscardPagesTypeViewModel(DiscardPagesType discard_pages_type, string name)
    {
        DiscardPagesType = discard_pages_type;
        Name = name;
    }

    public DiscardPagesType DiscardPagesType {  get; }

    public string Name { get; }

    public bool DiscardsPages => DiscardPagesType != default;
}
