/*
 * Holds the page settings shared by all pages: id, name, description, and the enabled and hidden
 * flags.
 */
namespace PriraTor.WebApps.Administration.Pages
{
    public interface IPage
    {
        string Id { get; }
        string Name { get; }
        string Description { get; }
        bool Enabled { get; }
        bool Hidden { get; }
    }
}
