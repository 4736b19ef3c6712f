/*
 * Describes an action button's icon and colour, both held as strings.
 */
namespace PriraTor.WebApps.Administration.Pages.Indexing
{
    public interface IActionButton
    {
        string Icon { get; }
        string Colour { get; }
    }
}
