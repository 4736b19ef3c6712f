/*
 * Base for action frontends; each subclass supplies its own Type discriminator string.
 */
namespace PriraTor.WebApps.Web.Models.Apps.Indexing
{
    public abstract class ActionFrontend
    {
        public abstract string Type { get; }
    }
}
