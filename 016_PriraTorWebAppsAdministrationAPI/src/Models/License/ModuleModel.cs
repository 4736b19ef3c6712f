/*
 * Describes a module and its license; all setters except CreatePageUrl's are internal, so only
 * this assembly fills them.
 */
namespace PriraTor.WebApps.Administration.API.Models.License
{
    public class ModuleModel
    {
        public string? Description { get; internal set; }

        public string? Id { get; internal set; }

        public string? Alias { get; internal set; }

        public string? FullName { get; internal set; }

        public ModuleLicenceModel? License { get; internal set; }

        public string? CreatePageUrl { get; set; }
    }
}
