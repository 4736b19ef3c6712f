/*
 * Holds the size and version details read from a plugin assembly file together with its
 * PluginInfo. DeepClone gives the copy its own PluginInfo, so renaming the clone's DisplayName
 * leaves the original untouched.
 */
using System;

namespace PriraTor.Integrations.Models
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

        public PluginInfo Plugin { get; set; }

        public PluginManifest DeepClone()
        {
            var clone = MemberwiseClone() as PluginManifest;
            // Requires Plugin to be set; GenerateManifest always sets it before returning a
            // manifest.
            clone.Plugin = Plugin.DeepClone();
            return clone;
        }
    }
}
