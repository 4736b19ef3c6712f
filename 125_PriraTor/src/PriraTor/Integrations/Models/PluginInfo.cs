/*
 * Records a plugin's identity, implementation type name and which handler kinds it exposes, as
 * filled in by PluginAssembly.GenerateManifest.
 */
using System;

namespace PriraTor.Integrations.Models
{
    [Serializable]
    public class PluginInfo
    {
        public required string Id { get; init; }

        public required string DisplayName { get; set; }

        public required string TypeName { get; init; }

        public bool SupportsJobImport { get; init; }

        public bool SupportsJobOutput { get; init; }

        public bool SupportsKfiBrowse { get; init; }

        public bool SupportsUpload { get; init; }

        /// <summary>
        /// A shallow copy is a full copy here because every property is a string or bool.
        /// </summary>
        public PluginInfo DeepClone()
        {
            return MemberwiseClone() as PluginInfo;
        }
    }
}
