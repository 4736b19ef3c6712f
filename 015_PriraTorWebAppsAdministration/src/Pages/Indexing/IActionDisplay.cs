/*
 * Describes how an action's button appears: its icon, colour, outline style and name.
 */
namespace PriraTor.WebApps.Administration.Pages.Indexing;

public interface IActionDisplay
{
    string Icon { get; }
    string Colour { get; }
    bool Outline { get; }
    string Name { get; }
}
