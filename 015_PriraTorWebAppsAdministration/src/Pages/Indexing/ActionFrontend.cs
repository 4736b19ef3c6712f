/*
 * Declares an empty internal class that carries no data or behaviour.
 */
namespace PriraTor.WebApps.Administration.Pages.Indexing
{
    internal class ActionFrontend
    {
    }
}
