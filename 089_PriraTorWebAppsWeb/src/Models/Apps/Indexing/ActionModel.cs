/*
 * Shared base for action models: an identifier, a display name and a disabled flag.
 */
namespace PriraTor.WebApps.Web.Models.Apps.Indexing
{
    public abstract class ActionModel
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public bool Disabled { get; set; }
    }
}
