/*
 * One labelled row of About information; both Name and Value must be given at creation.
 */
namespace PriraTor.Desktop.UI.Wpf.HelpAbout;

internal class HelpDetail
{
    public required string Name { get; init; }
    public required string Value { get; init; }
}
