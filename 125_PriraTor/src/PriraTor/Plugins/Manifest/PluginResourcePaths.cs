/*
 * Derives a plugin's side files from its assembly path by swapping the extension: plugins/Foo.dll
 * gives plugins/Foo.config and plugins/Foo.manifest.json.
 */
namespace PriraTor.Plugins.Manifest
{
    public sealed class PluginResourcePaths
    {
        public required string ConfigurationFile { get; init; }
        public required string ManifestFile { get; init; }

        public static PluginResourcePaths FromAssemblyPath(string assembly_path)
        {
            return new PluginResourcePaths()
            {
                ConfigurationFile = Path.ChangeExtension(assembly_path, ".config"),
                ManifestFile = Path.ChangeExtension(assembly_path, ".manifest.json"),
            };
        }
    }
}
