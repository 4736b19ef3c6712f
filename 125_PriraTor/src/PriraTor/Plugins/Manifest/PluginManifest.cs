/*
 * Describes a plugin assembly's file metadata together with its PluginInfo, as produced by
 * PluginAssembly.GenerateManifest.
 */
namespace PriraTor.Plugins.Manifest
{
    [Serializable]
    public class PluginManifest
    {
        public required string CompanyName { get; init; }
        public required string ProductName { get; init; }
        public required string LegalCopyright { get; init; }
        public required string AssemblyVersion { get; init; }
        public required string FileVersion { get; init; }
        public required long FileSize { get; init; }
        public required string TargetFramework { get; init; }
        public PluginInfo Plugin { get; set; }

        public PluginManifest DeepClone()
        {
            PluginManifest copy = (PluginManifest)MemberwiseClone();
            // Requires Plugin to be set. It is cloned too, so copy and original never share the
            // PluginInfo, whose DisplayName is settable.
            copy.Plugin = Plugin.DeepClone();
            return copy;
        }
    }
}
